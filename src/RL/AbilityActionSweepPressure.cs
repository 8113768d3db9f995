/*
 * Pressure sweep menu entry. CanExecute and IsValid return false and OnExecute has an empty body,
 * so it can't be run and does nothing if called.
 */
using ProD;
using URLK;
using UnityEngine;

namespace RL
{
    public class AbilityActionSweepPressure : AbilityAction
    {
        private AbilitySweep    ability;

        public AbilityActionSweepPressure(Station station, Player player, AbilitySweep ability) : base(station, player)
        {
            this.ability = ability;
        }

        public override string Description()
        {
            return "Sweep for pressure";
        }

        public override void OnExecute()
        {
        }

        public override bool CanExecute()
        {
            return false;
        }

        public override bool IsValid()
        {
            return false;
        }
    }
} // Namespace.
