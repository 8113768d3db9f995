/*
 * Drains oxygen from the map cells a hull breach can see. At start it registers itself in
 * OxygenManager.hullBreaches, and it leaves that list when powered down. AbsorbOxygen computes a
 * field of view from the breach's cell once, then on each call lowers the oxygen of every visible
 * cell by an amount that shrinks with distance. A breach always starts damaged. Once fixedBreach
 * is set, AbsorbOxygen does nothing. FixedUpdate scales maxOxygenAbsorbCapacity by condition.
 */
using System;
using System.Collections.Generic;
using tk2dRuntime.TileMap;
using UnityEngine;

namespace RL
{
    public class HullBreach : StationEquipment
    {
        [SerializeField]
        private float reach = 20.0f;

        [SerializeField]
        private int maxOxygenAbsorbCapacity = 10;

        [SerializeField]
        private ParticleSystem particleSystem;

        private int absorbValue;

        private URLK.ShadowFOV fov_solver;

        /// <summary>
        /// Filled on the first AbsorbOxygen call and reused on later calls; OnStart sets it to null
        /// so it is computed afresh.
        /// </summary>
        private float[,] fov;

        private float defaultAbsorbValue;

        private string defaultDescription;

        private int defaultMaxOxygenAbsorbCapacity;

        /// <summary>
        /// Optional map position. When null, AbsorbOxygen uses the transform's x and z, truncated
        /// to ints.
        /// </summary>
        public ProD.Address address;

        public bool fixedBreach;

        protected override void OnPoweredUp()
        {
            particleSystem.gameObject.SetActive(true);
        }

        protected override void OnPoweredDown()
        {
            Singleton<OxygenManager>.Instance.hullBreaches.Remove(this);
            particleSystem.gameObject.SetActive(false);
        }

        protected override void OnStart()
        {
            fov_solver = new URLK.ShadowFOV();
            fixedBreach = false;
            defaultMaxOxygenAbsorbCapacity = maxOxygenAbsorbCapacity;
            // The emission rate set in the inspector is kept as the default and, truncated to an
            // int, becomes absorbValue below.
            defaultAbsorbValue = particleSystem.emissionRate;
            defaultDescription = Description;

            Singleton<TurnManager>.Instance.OnTakeTurn += OnTakeTurn;

            // Integer range 2 to 4, so a breach starts as Broken, BadlyBroken or HorriblyBroken.
            ConditionAsWeight = UnityEngine.Random.Range(2, 5);

            Singleton<OxygenManager>.Instance.hullBreaches.Add(this);
            
            fov = null;
            absorbValue = (int)(this.defaultAbsorbValue);

            if (particleSystem != null)
            {
                particleSystem.gameObject.SetActive(false);
                particleSystem.emissionRate = absorbValue;
                particleSystem.gameObject.SetActive(true);
            }

            UpdateDescription();
        }

        private void OnTakeTurn()
        {
        }

        void FixedUpdate()
        {
            // With a default of 10 this gives 1 for MinorDefects, 2 for Broken, 5 for BadlyBroken
            // and 10 otherwise, since integer division truncates.
            if (Condition == ConditionType.MinorDefects)
            {
                maxOxygenAbsorbCapacity = defaultMaxOxygenAbsorbCapacity / 8;
            }
            else if (Condition == ConditionType.Broken)
            {
                maxOxygenAbsorbCapacity = defaultMaxOxygenAbsorbCapacity / 4;
            }
            else if (Condition == ConditionType.BadlyBroken)
            {
                maxOxygenAbsorbCapacity = defaultMaxOxygenAbsorbCapacity / 2;
            }
            else if (Condition == ConditionType.HorriblyBroken)
            {
                maxOxygenAbsorbCapacity = defaultMaxOxygenAbsorbCapacity;
            }
            else
            {
                maxOxygenAbsorbCapacity = defaultMaxOxygenAbsorbCapacity;
            }
        }

        public void AbsorbOxygen()
        {
            if (fixedBreach)
                return;

            var map = Singleton<ProD.Manager>.Instance.playerController.CurrentMap;
            var center = address ?? new ProD.Address((int)transform.position.x, (int)transform.position.z);
            var cell = map.GetCell(center.x, center.y);
            if (cell == null)
                return;

            // Indexed [x, y] and computed only when still null, so every later call works from
            // this same field.
            if (fov == null)
                fov = fov_solver.calculateFOV(map.cellsOnMapAsResistance, cell.x, cell.y, reach);
            for (int y = 0; y < map.size_Y; y++)
            {
                for (int x = 0; x < map.size_X; x++)
                {
                    // Only cells with visibility above 0.2 lose oxygen.
                    if (fov[x, y] > 0.2f)
                    {
                        ProD.Cell other_cell = map.cellsOnMap[x, y];
                        float distance = Vector2.Distance(new Vector2(cell.x, cell.y), new Vector2(other_cell.x, other_cell.y));

                        // The drain is reach minus half the distance, clamped so it never goes
                        // negative. With reach 20, a cell 10 away loses 15 and a cell 40 or more
                        // away loses 0. Convert.ToInt32 rounds halves to even, so at distance 3
                        // the value 18.5 drains 18.
                        var sum = Convert.ToInt32(reach - Mathf.Clamp(Mathf.Abs(distance / 2), 0, reach));
                        other_cell.oxygen -= sum;

                        if (other_cell.oxygen < 0) other_cell.oxygen = 0;
                    }
                }
            }
        }

        private void UpdateDescription()
        {
        }
    }
}
