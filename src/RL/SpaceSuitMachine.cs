/*
 * Switches the player's suit after a powered delay, the same way the combat suit machine does.
 * Once powered up, it plays "Cloning" for numTurnsToShift turns, then powers itself off and swaps
 * the armor: Cloth or Combatsuit becomes Spacesuit, and Spacesuit goes back to Cloth. While on,
 * each turn takes PowerRequirement from the station, and the machine pauses when the pool runs
 * short. Damage raises that cost in FixedUpdate.
 */
using System;
using R2D;
using tk2dRuntime.TileMap;
using UnityEngine;

namespace RL
{
    [RequireComponent(typeof(Bumpable))]
    public class SpaceSuitMachine : StationEquipment
    {
        [SerializeField]
        private tk2dSpriteAnimator animator;

        private bool paused;

        private long startTurn;

        [SerializeField]
        private int numTurnsToShift = 1;

        protected override void OnPoweredUp()
        {
            Singleton<LogUI>.Instance.log("I power up the space suit machine.");

            animator.Play("On");

            startTurn = Singleton<TurnManager>.Instance.turn;
            Singleton<TurnManager>.Instance.OnTakeTurn += OnTakeTurn;
        }
        
        protected override void OnPoweredDown()
        {
            Singleton<LogUI>.Instance.log("The space suit machine shuts off.");

            animator.Play("Off");

            startTurn = 0;
            Singleton<TurnManager>.Instance.OnTakeTurn -= OnTakeTurn;
        }

        protected override void OnStart()
        {
            // Integer range 0 to 2: Working, MinorDefects or Broken.
            ConditionAsWeight = UnityEngine.Random.Range(0, 3);
            paused = false;
            animator.Play("Off");
        }

        private void OnTakeTurn()
        {
            // UserActionTurnOn powers up before taking a turn, so with the default numTurnsToShift
            // of 1 the suit swaps on that same turn: elapsed is 1, which is not less than 1. A
            // paused machine keeps cloning instead of switching.
            if (IsPoweredUp && (paused || (Singleton<TurnManager>.Instance.turn - startTurn) < numTurnsToShift))
            {
                animator.Play("Cloning");
            }
            else
            {
                PowerDown();

                var player = Singleton<ProD.Manager>.Instance.player;

                if(player.ArmorType == Armor.ArmorType.Cloth || player.ArmorType == Armor.ArmorType.Combatsuit)
                {
                    player.SetArmorType(Armor.ArmorType.Spacesuit);
                }
                else
                {
                    player.SetArmorType(Armor.ArmorType.Cloth);
                }
            }

            if (IsPoweredUp)
            {
                if (paused && station.Power >= PowerRequirement)
                {
                    paused = false;
                }

                if (!paused)
                    station.Power -= PowerRequirement;

                if (station.Power < PowerRequirement)
                {
                    paused = true;
                }
            }
        }

        void FixedUpdate()
        {
            if (Condition == ConditionType.Working)
            {
                PowerRequirement = defaultPowerRequirement;
            }
            else
            {
                PowerRequirement = defaultPowerRequirement + (defaultPowerRequirement / 4);
            }
        }
    }
}
