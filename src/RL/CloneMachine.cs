/*
 * Station equipment that plays a cloning animation during the first turns and draws power each
 * turn while powered up. OnTakeTurn picks the animation from the turn manager's turn count against
 * numTurnsToClone, then subtracts PowerRequirement from the station. FixedUpdate raises that
 * requirement by a quarter when the machine isn't working.
 */
using UnityEngine;

namespace RL
{
    [RequireComponent(typeof(Bumpable))]
    public class CloneMachine : StationEquipment
    {
        [SerializeField]
        private tk2dSpriteAnimator animator;

        private bool paused = false;
        [SerializeField] private int numTurnsToClone = 1;

        protected override void OnPoweredUp()
        {
            Singleton<LogUI>.Instance.log("I power up the cloning machine.");
            animator.Play("On");
        }

        protected override void OnPoweredDown()
        {
            Singleton<LogUI>.Instance.log("The cloning machine shuts off.");
            animator.Play("Off");
        }

        protected override void OnStart()
        {
            Singleton<TurnManager>.Instance.OnTakeTurn += OnTakeTurn;
            ConditionAsWeight = UnityEngine.Random.Range(-1, 5); // Range will never result in 5.
            paused = false;
            animator.Play("Cloning");
        }

        void OnTakeTurn()
        {
            // With numTurnsToClone 1, only turn 0 plays Cloning. From turn 1 on, each turn plays
            // Off, replacing the On animation started by OnPoweredUp.
            if (Singleton<TurnManager>.Instance.turn < numTurnsToClone)
            {
                animator.Play("Cloning");
            }
            else
            {
                animator.Play("Off");
            }

            if (IsPoweredUp)
            {
                if (paused)
                {
                    if (station.Power >= PowerRequirement)
                    {
                        paused = false;
                    }
                }

                // paused is tracked but doesn't stop the draw; power is taken on every powered
                // turn.
                station.Power -= PowerRequirement;

                if (station.Power < PowerRequirement)
                {
                    paused = true;
                }
            }
        }

        private void FixedUpdate()
        {
            if (Condition == ConditionType.Working)
            {
                PowerRequirement = defaultPowerRequirement;
            }
            else
            {
                // Integer division: a requirement of 20 becomes 25, and one of 3 stays 3.
                PowerRequirement = defaultPowerRequirement + (defaultPowerRequirement / 4);
            }
        }
    }
} // Namesapce.
