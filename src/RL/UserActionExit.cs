/*
 * Dialog action that is always valid and labelled Exit; executing it only plays the bump sound and
 * takes no turn.
 */
using R2D;

namespace RL
{
    public class UserActionExit : UserAction
    {
        public UserActionExit(Station station, Player player, StationEquipment equipment)
            : base(station, player, equipment)
        {
        }

        public override bool IsValid()
        {
            return true;
	    }

        public override string Description()
        {
            return "Exit";
        }

        public override void OnExecute()
        {
            MasterAudio.PlaySound("EquipmentBump");
        }
    }
}
