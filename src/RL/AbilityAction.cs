/*
 * Base for the menu actions an ability offers. Each action holds the station and player it acts on
 * and supplies a description, an execute step and validity checks.
 */
using URLK;
using ProD;
using UnityEngine;

namespace RL
{
    public abstract class AbilityAction
    {
        protected Station    station;
        protected Player player;

        public AbilityAction(Station station, Player player)
        {
            this.player = player;
            this.station = station;
        }

        public abstract string Description();

        public abstract void OnExecute();

        public abstract bool IsValid();

        public abstract bool CanExecute();
        
    }
} // namespace.
