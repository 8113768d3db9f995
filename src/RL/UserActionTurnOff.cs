/*
 * Turns off a machine that is on and either working or slightly damaged. A working machine always
 * powers down; one with minor defects does so on 39 of 100 rolls, and a turn passes either way.
 */
using System;
using R2D;

namespace RL
{
    public class UserActionTurnOff : UserAction
    {
        public UserActionTurnOff(Station station, Player player, StationEquipment equipment)
            : base(station, player, equipment)
        {
        }

        public override bool IsValid()
        {
            return (equipment.Condition == StationEquipment.ConditionType.Working || equipment.Condition == StationEquipment.ConditionType.MinorDefects) && equipment.IsPoweredUp;
	    }

        public override string Description()
        {
            return "Turn it [ff0000]OFF[ffffff].";
        }

        public override void OnExecute()
        {
            if (equipment.Condition == StationEquipment.ConditionType.Working) 
            {
                // Powering down before the turn means that turn runs with the machine already off.
                equipment.PowerDown();
                Singleton<TurnManager>.Instance.TakeTurn();
            }
            else if(equipment.Condition == StationEquipment.ConditionType.MinorDefects)
            {
                // Range(0, 100) yields 0 to 99, so 61 to 99 succeed: 39 in 100.
                if(UnityEngine.Random.Range(0, 100) > 60)
                {
                    equipment.PowerDown();
                }
                else
                {
                    Singleton<LogUI>.Instance.log("[FFC43C]" + "I fiddle with the controls, but something's not right with this machine! Maybe if I try again..." + "[FFFFFF]");
                }
				Singleton<TurnManager>.Instance.TakeTurn();
            }
        }
    }
}
