/*
 * Switches the player's suit after a powered delay. Powering up records the current turn and
 * subscribes to turns; after numTurnsToShift turns the machine powers itself off and swaps the
 * armor between Cloth and Combatsuit, with Spacesuit also becoming Combatsuit. While it stays on,
 * each turn takes PowerRequirement from the shared station pool, and it pauses when that pool runs
 * short. FixedUpdate raises the per-turn cost while the machine is damaged.
 */
using System;
using R2D;
using tk2dRuntime.TileMap;
using UnityEngine;

namespace RL
{
    [RequireComponent(typeof(Bumpable))]
    public class CombatSuitMachine : StationEquipment
    {
        [SerializeField]
        private tk2dSpriteAnimator animator;

        private bool paused;

        private long startTurn;

        [SerializeField]
        private int numTurnsToShift = 1;

        protected override void OnPoweredUp()
        {
            Singleton<LogUI>.Instance.log("I power up the combat suit machine.");

            animator.Play("On");

            // The elapsed count in OnTakeTurn is measured from this turn.
            startTurn = Singleton<TurnManager>.Instance.turn;
            Singleton<TurnManager>.Instance.OnTakeTurn += OnTakeTurn;
        }

        protected override void OnPoweredDown()
        {
            Singleton<LogUI>.Instance.log("The combat suit machine shuts off.");

            animator.Play("Off");

            startTurn = 0;
            Singleton<TurnManager>.Instance.OnTakeTurn -= OnTakeTurn;
        }

        protected override void OnStart()
        {
            // Integer Random.Range excludes its upper bound, so this gives -1 to 4: anything from
            // BeyondRepair through HorriblyBroken.
            ConditionAsWeight = UnityEngine.Random.Range(-1, 5);
            paused = false;
            animator.Play("Off");
        }

        private void OnTakeTurn()
        {
            // With numTurnsToShift 1, the first turn after power-up has turn - startTurn == 1, so
            // this branch is skipped and the suit changes on that turn. While paused for want of
            // power the suit does not change.
            if (IsPoweredUp && (paused || (Singleton<TurnManager>.Instance.turn - startTurn) < numTurnsToShift))
            {
                animator.Play("Cloning");
            }
            else
            {
                // The machine shuts off, so the power block below does not run this turn and it
                // can be powered up again.
                PowerDown();

                var player = Singleton<ProD.Manager>.Instance.player;

                // Cloth and Spacesuit both become Combatsuit; only a player already in a
                // Combatsuit goes back to Cloth.
                if(player.ArmorType == Armor.ArmorType.Cloth || player.ArmorType == Armor.ArmorType.Spacesuit)
                {
                    player.SetArmorType(Armor.ArmorType.Combatsuit);
                }
                else
                {
                    player.SetArmorType(Armor.ArmorType.Cloth);
                }
            }

            if(IsPoweredUp)
            {
                if(paused && station.Power >= PowerRequirement)
                {
                    paused = false;
                }

                // The pause is set after the deduction. With a requirement of 4 and 6 power, this
                // turn costs 4 and leaves 2, so the machine pauses. It then keeps cloning without
                // cost until the pool is back to 4.
                if (!paused)
                    station.Power -= PowerRequirement;

                if(station.Power < PowerRequirement)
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
                // Damaged machines cost a quarter more, using integer division: a default of 8
                // becomes 10, while a default of 3 stays 3 because 3 / 4 is 0.
                PowerRequirement = defaultPowerRequirement + (defaultPowerRequirement / 4);
            }
        }
    }
}
