/*
 * Menu action that spends the sweep ability's power and shows the map's oxygen overlay in blue. It
 * also logs the average oxygen of the Path cells around the player as a coloured percentage. The
 * constructor subscribes to the turn event, so the overlay is hidden again on the next turn,
 * guarded by isVisualized.
 */
using System;
using ProD;
using URLK;
using UnityEngine;

namespace RL
{
    public class AbilityActionSweepOxygen : AbilityAction
    {
        private AbilitySweep    ability;
        /// <summary>
        /// Set when the overlay is drawn, so the turn handler hides it only once per sweep.
        /// </summary>
        private bool isVisualized = false;

        public AbilityActionSweepOxygen(Station station, Player player, AbilitySweep ability) : base(station, player)
        {
            this.ability = ability;
            Singleton<TurnManager>.Instance.OnTakeTurn += OnTakeTurn;
        }

        public override string Description()
        {
            return "Sweep for oxygen";
        }

        public override void OnExecute()
        {
             // Power is not clamped here. CanExecute requires power strictly above the cost, and
             // Station clamps negatives in its post-turn tick.
             station.Power -= ability.powerCost;
             MasterAudio.PlaySound("Process");

            ProD.Map map = player.playerController.CurrentMap;
            map.VisualizeSweepData(Map.SweepDataType.Oxygen, Color.blue);
            isVisualized = true;
            ProD.Address currentAddress = player.playerController.CurrentAddress;
            var allCells = MethodLibrary.FindNeighbourCells(map, currentAddress.x, currentAddress.y, true, true);
            
            int valueAverage = 0;
            int valueAverageCellCount = 0;

            foreach (var cell in allCells)
            {
                // Only Path cells are summed and counted. For example, 3 Path cells totalling 150
                // oxygen with MaxOxygenInCell 100 give 0.5, shown as 50% in amber.
                if (cell.type == "Path")
                {
                    valueAverage += cell.oxygen;
                    valueAverageCellCount++;
                }
            }

            // With no Path cell around there is no oxygen to average: 0%.
            float percentage = valueAverageCellCount == 0 ? 0f : (float)valueAverage / (float)valueAverageCellCount / (float)map.MaxOxygenInCell;
            // Convert.ToInt32 rounds to the nearest integer, so 0.456 becomes 45.6 and then 46.
            int valueInt = Convert.ToInt32(percentage * 100f);
            // Starts as the low-level colour code. Averages above 0.35 switch to the amber code
            // and above 0.75 to the green code, and [FFFFFF] restores the text colour afterwards.
            string colorCode = "[FF0000]";

            if (percentage > 0.75f)
                colorCode = "[00FF00]";
            else if (percentage > 0.35f)
                colorCode = "[FFC43C]";
            
            Singleton<LogUI>.Instance.log("I sweep the station for oxygen levels. My surroundings show an average of " + colorCode + valueInt.ToString() + "%[FFFFFF] oxygen.");
        }

        public override bool IsValid()
        {
            return true;
        }

        public override bool CanExecute()
        {
            // The sound plays only when the cost exceeds power. Cost equal to power still returns
            // false from the strict comparison below, but silently.
            if (ability.powerCost > station.Power)
            {
                MasterAudio.PlaySound("Error");
            }
            return (ability.powerCost < station.Power);
        }

        void OnTakeTurn()
        {
            // Hides the overlay at the first turn after the sweep and clears the flag.
            if (isVisualized)
            {
                isVisualized = false;
                player.playerController.CurrentMap.HideSweepData();
            }
        }
    }
} // Namespace.
