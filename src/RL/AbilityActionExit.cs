/*
 * Menu action that closes the ability menu it was built for by calling that ability's
 * OnDeactivated. It is always valid and always executable.
 */
using UnityEngine;

namespace RL
{
    public class AbilityActionExit : AbilityAction
    {
        private AbilityTransport ability;
        private AbilityShoot ability2;
        private AbilityLook ability3;
        private TransportReticle reticle;
        
        public AbilityActionExit(Station station, Player player, AbilityTransport ability) : base(station, player)
        {
            this.ability = ability;
        }

        public AbilityActionExit(Station station, Player player, AbilityShoot ability) : base(station, player)
        {
            this.ability2 = ability;
        }

        public AbilityActionExit(Station station, Player player, AbilityLook ability) : base(station, player)
        {
            this.ability3 = ability;
        }

        public override string Description()
        {
            return "Exit menu.";
        }

        /// <summary>
        /// Each constructor sets just one of the three ability fields. The chain checks them in
        /// order and calls the first non-null one, so it does nothing when all three are null.
        /// </summary>
        public override void OnExecute()
        {
            if (ability != null)
            {
                ability.OnDeactivated();
            }
            else if (ability2 != null)
            {
                ability2.OnDeactivated();
            }
            else if (ability3 != null)
            {
                ability3.OnDeactivated();
            }
        }

        public override bool IsValid()
        {
            return true;
        }

        public override bool CanExecute()
        {
            return true;
        }
    }
} // Namespace.
