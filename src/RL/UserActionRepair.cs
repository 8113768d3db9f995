/*
 * Repairs equipment at a cost of as many repair kits as its condition's weight. A repair uses up a
 * turn, logs one of five randomly chosen messages and then restores the machine. Non-event
 * equipment returns to Working, while an event hull breach is marked fixed and hidden instead.
 */
using System;
using R2D;

namespace RL
{
    public class UserActionRepair : UserAction
    {
        public UserActionRepair(Station station, Player player, StationEquipment equipment)
            : base(station, player, equipment)
        {
        }

        public override bool IsValid()
        {
            // The weight must be positive, which rules out Working and BeyondRepair, and no larger
            // than the kits held. A BadlyBroken machine needs 3, so holding 2 kits fails.
            return (equipment.ConditionAsWeight) > 0 && !(equipment.ConditionAsWeight > player.Inventory.RepairKits.Count);
	    }

        public override string Description()
        {
            if (equipment.Condition == StationEquipment.ConditionType.Working)
                return "Nothing to fix here... It's working perfectly!";
            else if(equipment.Condition == StationEquipment.ConditionType.BeyondRepair)
                return "This equipment is beyond repair!";
            else
                return "Repair using " + equipment.ConditionAsWeight + (equipment.ConditionAsWeight > 1 ? " Repair Kits." : " Repair Kit.");
        }

        public override void OnExecute()
        {
            if(!IsValid())
                return;

            MasterAudio.PlaySound("EquipmentRepair");
            // The turn passes before kits are taken and before the condition changes. That turn's
            // listeners therefore still see the damaged machine, and ConditionAsWeight below still
            // gives the old cost.
            Singleton<TurnManager>.Instance.TakeTurn();
            player.Inventory.RemoveRepairKits(equipment.ConditionAsWeight);

            // Rolls 0 to 99: 76–99 picks the first message, 66–75 the second, 51–65 the third,
            // 26–50 the fourth and 0–25 the last.
            var randomRepairText = UnityEngine.Random.Range(0, 100);

            if(randomRepairText > 75) 
            {
                Singleton<LogUI>.Instance.log("I apply " + equipment.ConditionAsWeight + (equipment.ConditionAsWeight > 1 ? " repair kits" : " repair kit") + " to the " + equipment.Name + ". That should do it.");
            }
            else if (randomRepairText > 65)
            {
                Singleton<LogUI>.Instance.log("I apply " + equipment.ConditionAsWeight + (equipment.ConditionAsWeight > 1 ? " repair kits" : " repair kit") + " to the " + equipment.Name + ". I'm surprised, but I know how to do this really well!");
            }
            else if(randomRepairText > 50) 
            {
                Singleton<LogUI>.Instance.log("I apply " + equipment.ConditionAsWeight + (equipment.ConditionAsWeight > 1 ? " repair kits" : " repair kit") + " to the " + equipment.Name + ". I feel like I've done this a million times before!");
            }
            else if(randomRepairText > 25) 
            {
                Singleton<LogUI>.Instance.log("I apply " + equipment.ConditionAsWeight + (equipment.ConditionAsWeight > 1 ? " repair kits" : " repair kit") + " to the " + equipment.Name + ".");
            }
            else 
            {
                Singleton<LogUI>.Instance.log("I apply " + equipment.ConditionAsWeight + (equipment.ConditionAsWeight > 1 ? " repair kits" : " repair kit") + " to the " + equipment.Name + ". There, that should do it.");

            }
            
            if (!equipment.IsGameEvent)
            {
                // Setting Working goes through the Condition setter, which takes this machine's
                // weight out of maxRepairKits.
                equipment.Condition = StationEquipment.ConditionType.Working;
            }
            else
            {
                var hullBreach = equipment as HullBreach;

                if(hullBreach != null)
                {
                    hullBreach.fixedBreach = true;
                    hullBreach.gameObject.SetActive(false);
                }
            }
        }
    }
}
