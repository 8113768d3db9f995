/*
 * Produces power instead of consuming it. While the generator is on, each turn adds
 * PowerRequirement to station.Power, and station.MaxPower is raised for as long as it runs. Damage
 * halves the output through FixedUpdate.
 */
using System;
using R2D;
using tk2dRuntime.TileMap;
using UnityEngine;

namespace RL
{
    public class PowerGenerator : StationEquipment
    {
        private int addedMaxPower;

        protected override void OnPoweredUp()
        {
            Singleton<LogUI>.Instance.log("I turn on the power generator. Can never have enough power!");

            // MaxPower rises by five times the current PowerRequirement, which FixedUpdate halves
            // while damaged. Powering down takes away what was added, whatever the condition then.
            addedMaxPower = PowerRequirement*5;
            station.MaxPower += addedMaxPower;
        }

        protected override void OnPoweredDown()
        {
            Singleton<LogUI>.Instance.log("I turn off the power generator.");

            station.MaxPower -= addedMaxPower;
        }

        protected override void OnStart()
        {
            Singleton<TurnManager>.Instance.OnTakeTurn += OnTakeTurn;
            // Integer range 0 to 4, so a generator starts anywhere from Working to HorriblyBroken
            // but never beyond repair.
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
                // With a default of 10, a damaged generator adds 5 per turn. Odd defaults lose the
                // remainder, so 5 becomes 2.
                PowerRequirement = defaultPowerRequirement / 2;
            }
        }
    }
}
