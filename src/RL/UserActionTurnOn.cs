/*
 * Turns on a machine that is off and either working or slightly damaged. When
 * RequiresEnoughPowerToTurnOn is set, the cost must also be zero or strictly below station power.
 * A working machine always starts and one with minor defects does so on 39 of 100 rolls; a turn
 * passes in both cases.
 */
using System;
using R2D;

namespace RL
{
    public class UserActionTurnOn : UserAction
    {
        public UserActionTurnOn(Station station, Player player, StationEquipment equipment)
            : base(station, player, equipment){
        }

        public override bool IsValid() 
        {
            // The power test is strict: a cost of 5 with exactly 5 power fails, while 6 power
            // passes.
            return (equipment.Condition == StationEquipment.ConditionType.Working || equipment.Condition == StationEquipment.ConditionType.MinorDefects) && !equipment.IsPoweredUp && (equipment.RequiresEnoughPowerToTurnOn ? (equipment.PowerRequirement == 0 || equipment.PowerRequirement < station.Power) : true);
	    }

        public override string Description()
        {
            return "Turn it ON.";
        }

        public override void OnExecute()
        {
            if(equipment.Condition == StationEquipment.ConditionType.Working)
            {
                // Powering up before the turn lets the machine act in that same turn, as the suit
                // machines and the beacon do.
                equipment.PowerUp();
                Singleton<TurnManager>.Instance.TakeTurn();
            }
            else if(equipment.Condition == StationEquipment.ConditionType.MinorDefects)
            {
                if(UnityEngine.Random.Range(0, 100) > 60)
                {
                    equipment.PowerUp();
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
