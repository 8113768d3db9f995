/*
 * Base class for station machines, holding power cost, power state and a damage condition, with
 * hooks for start, power-up and power-down. The condition doubles as a repair-kit cost through
 * ConditionAsWeight. Every change to the condition moves that cost out of and back into
 * Materializer.maxRepairKits, so the total follows the damage in play. Bumping opens a dialog of
 * UserAction objects, which call PowerUp and PowerDown or set Condition. The power hooks run only
 * on a real change of state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using tk2dRuntime.TileMap;
using R2D;

namespace RL
{
    public abstract class StationEquipment : MonoBehaviour
    {
        public enum ConditionType
        {
            BeyondRepair, // Needs a lot of repairing... Too much to matter..
            HorriblyBroken, // 4 ad hoc repair kits
            BadlyBroken,  // 3 ad hoc repair kits
            Broken, // 2 ad hoc repair kits
            MinorDefects, // 1 ad hoc repair kit
            Working // No repairing needed!
        }

        public string Name;

        public string Description;

        /// <summary>
        /// Per-turn cost for consumers and per-turn output for the generator. Start copies the
        /// inspector value into defaultPowerRequirement, and several subclasses overwrite this
        /// field from that copy in FixedUpdate.
        /// </summary>
        public int PowerRequirement;

        /// <summary>
        /// Read by UserActionTurnOn: when set, the machine can be turned on only if its cost is
        /// zero or below the station's current power.
        /// </summary>
        public bool RequiresEnoughPowerToTurnOn = false;

        public bool IsPoweredUp;

        /// <summary>
        /// Game events get no turn-on or turn-off action, and a repair on them leaves Condition as
        /// it is.
        /// </summary>
        public bool IsGameEvent;

        /// <summary>
        /// Starts as Working, whose weight is 0, so the first Condition change only adds the new
        /// weight.
        /// </summary>
        private ConditionType condition = ConditionType.Working;

        protected Station station;

        protected int defaultPowerRequirement;

        public ConditionType Condition
        {
            get
            {
                return condition;
            }
            set
            {
                // The old weight is removed before the change and the new one added after. Working
                // to Broken adds 2, and Broken to Working takes 2 away. BeyondRepair, at -1, is
                // never counted.
                int oldWeight = ConditionAsWeight;

                if(oldWeight > 0)
                    Singleton<Materializer>.Instance.maxRepairKits -= oldWeight; // Remove weight

                condition = value;

                int weightValue = ConditionAsWeight;

                if (weightValue > 0)
                    Singleton<Materializer>.Instance.maxRepairKits += weightValue; // Add weight
            }
        }

        public string ConditionAsString
        {
            get 
            {
                switch(Condition)
                {
                    case ConditionType.BadlyBroken:
                        return "Badly broken";
                    case ConditionType.BeyondRepair:
                        return "Beyond repair";
                    case ConditionType.Broken:
                        return "Broken";
                    case ConditionType.HorriblyBroken:
                        return "Horribly broken";
                    case ConditionType.MinorDefects:
                        return "Minor defects";
                    case ConditionType.Working:
                        return "Working";
                }

                // Reached only for values outside the enum.
                return "Unrecognizable";
            }
        }

        /// <summary>
        /// Repair-kit cost of the current condition: 0 for Working, 1 to 4 for damage, and -1 for
        /// BeyondRepair, which UserActionRepair treats as not repairable.
        /// </summary>
        public int ConditionAsWeight
        {
            get 
            {
                switch (Condition)
                {
                    case ConditionType.BeyondRepair:
                        return -1;
                    case ConditionType.HorriblyBroken:
                        return 4;
                    case ConditionType.BadlyBroken:
                        return 3;
                    case ConditionType.Broken:
                        return 2;
                    case ConditionType.MinorDefects:
                        return 1;
                    case ConditionType.Working:
                        return 0;
                }

                return -1;
            }
            set 
            {
                // Every int maps to a condition: negatives to BeyondRepair and anything above 3 to
                // HorriblyBroken.
                if(value < 0)
                {
                    Condition = ConditionType.BeyondRepair;
                }
                else if(value == 0)
                {
                    Condition = ConditionType.Working;
                }
                else if(value == 1)
                {
                    Condition = ConditionType.MinorDefects;
                }
                else if(value == 2)
                {
                    Condition = ConditionType.Broken;
                }
                else if(value == 3)
                {
                    Condition = ConditionType.BadlyBroken;    
                }
                else if(value > 3)
                {
                    Condition = ConditionType.HorriblyBroken;    
                }
            }
        }

        /// <summary>
        /// The default cost is captured before OnStart because subclasses read
        /// defaultPowerRequirement there and in FixedUpdate.
        /// </summary>
        private void Start()
        {
            // The first Station found in the scene serves as the shared power pool.
            station = UnityEngine.Object.FindObjectOfType<Station>();

            defaultPowerRequirement = PowerRequirement;

            IsPoweredUp = false;

            OnStart();
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnPoweredUp()
        {
        }

        protected virtual void OnPoweredDown()
        {
        }

        public void OnBump()
        {
            MasterAudio.PlaySound("EquipmentBump");

            var player = Singleton<ProD.Manager>.Instance.player;

            var actions = new List<UserAction>();

            // Repair is offered for every machine; turning on and off only for non-event ones.
            if (!IsGameEvent)
            {
                actions.Add(new UserActionTurnOn(station, player, this));
                actions.Add(new UserActionTurnOff(station, player, this));
            }

            actions.Add(new UserActionRepair(station, player, this));
            Singleton<GUIManager>.Instance.StationEquipmentUi.StartDialog(station, this, actions);

            OnInternalBump();
        }

        /// <summary>
        /// Each hit worsens the condition by one step, and each step moves repair-kit weight
        /// through the Condition setter. HorriblyBroken and BeyondRepair stay as they are.
        /// </summary>
        void OnHit()
        {
                     
            switch(Condition)
            {
            case ConditionType.Working:
                Condition = ConditionType.MinorDefects;
                break;
            case ConditionType.MinorDefects:
                Condition = ConditionType.Broken;
                break;
            case ConditionType.Broken:
                Condition = ConditionType.BadlyBroken;
                break;
            case ConditionType.BadlyBroken:
                Condition = ConditionType.HorriblyBroken;
                break;
            }
            
        }

        protected virtual void OnInternalBump()
        {

        }

        public void OnBumpLeave()
        {
            Singleton<GUIManager>.Instance.StationEquipmentUi.EndDialog();
        }

        /// <summary>
        /// The guard keeps repeated calls from re-running the hook. IsPoweredUp is set first, so
        /// OnPoweredUp already sees the machine as on.
        /// </summary>
        public void PowerUp()
        {
            if (!IsPoweredUp)
            {
                IsPoweredUp = true;
                MasterAudio.PlaySound("EquipmentTurnOn");
                OnPoweredUp();
            }
        }

        /// <summary>
        /// Unlike PowerUp, this plays no sound. The suit machines call it from their own turn
        /// handlers to switch themselves off.
        /// </summary>
        public void PowerDown()
        {
            if (IsPoweredUp)
            {
                IsPoweredUp = false;
                OnPoweredDown();
            }
        }
    }
 
}
