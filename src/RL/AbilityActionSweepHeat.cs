/*
 * Heat sweep menu entry. IsValid and CanExecute both return false and OnExecute has an empty body,
 * so choosing it changes nothing.
 */
using ProD;
using URLK;
using UnityEngine;

namespace RL
{
    public class AbilityActionSweepHeat : AbilityAction
    {
        private AbilitySweep    ability;

        public AbilityActionSweepHeat(Station station, Player player, AbilitySweep ability) : base(station, player)
        {
            this.ability = ability;
        }

        public override string Description()
        {
            return "Sweep for heat";
        }

        public override void OnExecute()
        {
        }

        public override bool IsValid()
        {
            return false;
        }

        public override bool CanExecute()
        {
            return false;
        }
    }
} // Namespace.
