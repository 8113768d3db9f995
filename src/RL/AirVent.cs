/*
 * Station equipment that releases oxygen into the Path cells next to it when EmitOxygen is called.
 * It caps each cell's share at maxOxygenEmitCapacity and reports the per-cell excess through rest.
 * Powering up or down registers it in OxygenManager's vent list, logs a message and toggles its
 * particle effect. Each emission sets the particle emission rate and rebuilds Description with the
 * amount, coloured by how close it is to capacity. FixedUpdate halves the capacity whenever the
 * vent isn't in working condition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProD;

namespace RL
{
    public class AirVent : StationEquipment
    {
        [SerializeField] private ParticleSystem particleSystem;
        [SerializeField] private int maxOxygenEmitCapacity = 10;
        private int emitValue = 0;
        /// <summary>
        /// Map address of the vent. When it is null, EmitOxygen falls back to the transform's world
        /// x and z.
        /// </summary>
        public Address address;
        /// <summary>
        /// Base text captured once in OnStart. Every rebuild appends to it rather than to the
        /// current Description.
        /// </summary>
        private string defaultDescription;
        private int defaultMaxOxygenEmitCapacity = 0;

        protected override void OnPoweredUp()
        {
            Singleton<LogUI>.Instance.log("I open the air ventilation. It makes a squeeking noise.");

            if (Singleton<OxygenManager>.Instance.totalOxygenGenerated > 0)
            {
                Singleton<LogUI>.Instance.log("[3CAEFF]A current of air pleasantly hits my face.[FFFFFF]");
            }

            Singleton<OxygenManager>.Instance.airVents.Add(this);

            if (particleSystem != null)
            {
                particleSystem.gameObject.SetActive(true);
            }
        }

        protected override void OnPoweredDown()
        {
            Singleton<LogUI>.Instance.log("I close the air ventilation. Sqeeeeeek it protests.");
            Singleton<OxygenManager>.Instance.airVents.Remove(this);

            if (particleSystem != null)
            {
                particleSystem.gameObject.SetActive(false);
            }
        }

        protected override void OnStart()
        {
            defaultMaxOxygenEmitCapacity = maxOxygenEmitCapacity;
            defaultDescription = Description;
            Description = defaultDescription + "\nThe LED panel is turned off.";
            Singleton<TurnManager>.Instance.OnTakeTurn += OnTakeTurn;
            ConditionAsWeight = UnityEngine.Random.Range(-1, 5); // Range will never result in 5.
            emitValue = 0;

            if (particleSystem != null)
            {
                particleSystem.gameObject.SetActive(false);
                // The emission rate starts at 0, so no particles flow until the first emission.
                particleSystem.emissionRate = emitValue;
                particleSystem.gameObject.SetActive(true);
            }

            // Replaces the LED-off text set above with a reading of 0 units.
            UpdateDescription();
        }

        void OnTakeTurn()
        {
        }

        private void FixedUpdate()
        {
            if (Condition == ConditionType.Working)
            {
                maxOxygenEmitCapacity = defaultMaxOxygenEmitCapacity;
            }
            else
            {
                maxOxygenEmitCapacity = defaultMaxOxygenEmitCapacity / 2;
            }
        }

        public void EmitOxygen(int amount, out int rest)
        {
            // Cells are taken from the player's current map.
            Map map = Singleton<ProD.Manager>.Instance.playerController.CurrentMap;
            Address currentAddress = address;

            if (address == null)
            {
                // The int casts truncate toward zero, so world position (3.7, 0, 5.2) gives
                // address (3, 5).
                currentAddress = new Address((int)transform.position.x, (int)transform.position.z);
            }

            List<Cell> neighborCells = MethodLibrary.FindNeighbourCells(map, currentAddress.x, currentAddress.y, false, false);
            List<Cell> pathCells = new List<Cell>();

            foreach (Cell cell in neighborCells)
            {
                if (cell.type == "Path")
                {
                    pathCells.Add(cell);
                }
            }

            // Splits the amount evenly over the Path neighbours, then caps each share. For 60 over
            // 4 cells, each share is 15. With a cap of 10 each cell gets 10 and rest is 5. Rest is
            // the excess per cell, not the total excess. With no Path neighbour nothing is emitted.
            int valuePerCell = pathCells.Count == 0 ? 0 : Convert.ToInt32((float)amount / pathCells.Count);
            emitValue = 0;

            // A share exactly equal to the cap takes the else branch, with rest 0.
            if (valuePerCell < maxOxygenEmitCapacity)
            {
                emitValue = valuePerCell;
                rest = 0;
            }
            else
            {
                emitValue = maxOxygenEmitCapacity;
                rest = valuePerCell - maxOxygenEmitCapacity;
            }

            foreach (Cell cell in pathCells)
            {
                // Each Path neighbour gets the same emitValue added; cell oxygen has no cap here.
                cell.oxygen += emitValue;
            }

            if (particleSystem != null)
            {
                particleSystem.gameObject.SetActive(false);
                particleSystem.emissionRate = emitValue;
                particleSystem.gameObject.SetActive(true);
            }

            UpdateDescription();
        }

        void UpdateDescription()
        {
            // For emitValue 6 of capacity 10, the ratio 0.6 is above 0.25 but not above 0.75, so
            // the amber code is used.
            float perc = (float)emitValue / (float)maxOxygenEmitCapacity;
            string colorCode = "[FF0000]";

            if (perc > 0.75f)
                colorCode = "[00FF00]";
            else if (perc > 0.25f)
                colorCode = "[FFC43C]";
            
            // [FFFFFF] after the number switches the text colour back for the rest of the line.
            Description = defaultDescription + "\nThe LED panel shows that this ventilation unit currently emits " + colorCode + emitValue + "[FFFFFF] units of oxygen.";
        }
    }
} // Namespace.
