using System;
using R2D;
using tk2dRuntime.TileMap;
using UnityEngine;

namespace RL
{
    /// <summary>
    /// While on, this raises station MaxPower and adds PowerRequirement to Power every turn.
    /// </summary>
    public class PowerGenerator : StationEquipment
    {
        protected override void OnPoweredUp()
        {
            Singleton<LogUI>.Instance.log("I turn on the power generator. Can never have enough power!");

            // MaxPower rises by five times the current PowerRequirement, which FixedUpdate halves
            // while damaged. Powering down at a different condition subtracts a different amount
            // than was added.
            station.MaxPower += PowerRequirement*5;
        }

        protected override void OnPoweredDown()
        {
            Singleton<LogUI>.Instance.log("I turn off the power generator.");

            station.MaxPower -= PowerRequirement*5;
        }

        protected override void OnStart()
        {
            Singleton<TurnManager>.Instance.OnTakeTurn += OnTakeTurn;
            ConditionAsWeight = UnityEngine.Random.Range(0, 5);
            PowerRequirement = defaultPowerRequirement;
        }

        private void OnTakeTurn()
        {
            if(IsPoweredUp)
                station.Power += PowerRequirement;
        }

        void FixedUpdate()
        {
            if (Condition == ConditionType.Working)
            {
                PowerRequirement = defaultPowerRequirement;
            }
            else
            {
                // A damaged generator yields half, e.g. 5 becomes 2 because of integer division.
                PowerRequirement = defaultPowerRequirement / 2;
            }
        }
    }
}
