/*
 * Station equipment that, while powered up, draws its power requirement from the station each turn
 * and accumulates oxygen. Powering up or down adds it to or removes it from OxygenManager's
 * generator list and logs a message. FixedUpdate recomputes the per-turn draw and output from the
 * defaults captured in OnStart, according to condition.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RL
{
    public class AirGenerator : StationEquipment
    {
        private bool paused = false;
        [SerializeField] private int oxygenProducedPerTurn  = 100;
        /// <summary>
        /// Copy of the serialized output taken in OnStart. FixedUpdate derives the current output
        /// from it.
        /// </summary>
        private int     defaultOxygenProducedPerTurn        = 0;
        private int     oxygen                              = 0;
        
        public int Oxygen
        {
            get { return oxygen; }
            set { oxygen = value; }
        }

        protected override void OnPoweredUp()
        {
            Singleton<LogUI>.Instance.log("I power up the air generator. Now if I can only find some air vents to get air flowing into the room!");
            Singleton<OxygenManager>.Instance.airGenerators.Add(this);
        }

        protected override void OnPoweredDown()
        {
            Singleton<LogUI>.Instance.log("I power down the air generator, saving some power.");
            Singleton<OxygenManager>.Instance.airGenerators.Remove(this);
        }

        protected override void OnStart()
        {
            Singleton<TurnManager>.Instance.OnTakeTurn += OnTakeTurn;
            paused = false;
            oxygen = 0;
            defaultOxygenProducedPerTurn = oxygenProducedPerTurn;
            ConditionAsWeight = UnityEngine.Random.Range(-1, 5); // Range will never result in 5.
        }

        void OnTakeTurn()
        {
            if (IsPoweredUp)
            {
                if (paused)
                {
                    if (station.Power >= PowerRequirement)
                    {
                        paused = false;
                    }
                }

                // Power is drawn on every powered turn, even while paused. If what's left is below
                // the requirement, oxygen resets to 0 and nothing is added. For example, power 15
                // with requirement 10 leaves 5, which pauses the generator.
                station.Power -= PowerRequirement;

                if (station.Power < PowerRequirement)
                {
                    paused = true;
                    oxygen = 0;
                }
                else
                {
                    oxygen += oxygenProducedPerTurn;
                }
            }
        }

        private void FixedUpdate()
        {
            if (Condition == ConditionType.Working)
            {
                PowerRequirement = defaultPowerRequirement;
                oxygenProducedPerTurn = defaultOxygenProducedPerTurn;
            }
            else
            {
                // Outside working condition the draw rises by a quarter and the output halves,
                // using integer division. A requirement of 20 becomes 25, and an output of 100
                // becomes 50.
                PowerRequirement = defaultPowerRequirement + (defaultPowerRequirement / 4);
                oxygenProducedPerTurn = defaultOxygenProducedPerTurn / 2;
            }
        }
    }
} // Namesapce.
