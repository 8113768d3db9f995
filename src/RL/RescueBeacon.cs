/*
 * Lets the player win by calling rescue. Powering up starts a countdown kept in
 * station.CountdownToRescue. Each turn the countdown runs unpaused, it draws PowerRequirement and
 * lowers that count. At zero rescue arrives; from then on every turn checks whether the player is
 * in a docking-area room and, if so, calls gameWon. The beacon listens to every turn from OnStart,
 * whether or not it is powered.
 */
using System;
using R2D;
using tk2dRuntime.TileMap;
using UnityEngine;

namespace RL
{
    public class RescueBeacon : StationEquipment
    {
        private bool rescueCountdownStarted;

        private bool rescueCountdownPaused;

        private bool rescueHasArrived;

        private int defaultCountdownToRescueValue;

        protected override void OnPoweredUp()
        {
            // This is skipped when a countdown already runs or rescue has come. CountdownToRescue
            // is never reset, so turning the beacon off and on again resumes from the remaining
            // count.
            StartRescueCountdown();

            station.RescueCountdown.paneUI.gameObject.SetActive(true);
            station.RescueCountdown.baseTableUI.Reposition();

            // The count shown is the value before this turn's decrement. UserActionTurnOn powers
            // up and then takes a turn, which already lowers it by one.
            Singleton<LogUI>.Instance.log("I turn on the rescue beacon. Rescue should statistically be here in [00FF00]" + station.CountdownToRescue + "[FFFFFF] turns!");
        }

        protected override void OnPoweredDown()
        {
            // Clearing this stops both the power draw and the countdown in OnTakeTurn.
            // rescueHasArrived is left untouched, so the docking check continues.
            rescueCountdownStarted = false;

            Singleton<LogUI>.Instance.log("I turn the rescue beacon off.");
        }

        protected override void OnStart()
        {
            Singleton<TurnManager>.Instance.OnTakeTurn += OnTakeTurn;

            defaultCountdownToRescueValue = station.CountdownToRescue;
            // Integer range 0 to 4: anything from Working to HorriblyBroken, never beyond repair.
            ConditionAsWeight = UnityEngine.Random.Range(0, 5);

            rescueCountdownStarted = false;
            rescueCountdownPaused = false;
            rescueHasArrived = false;
        }

        private void OnTakeTurn()
        {
            if(rescueCountdownPaused && station.Power >= PowerRequirement)
            {
                rescueCountdownPaused = false;
            }

            if (rescueCountdownStarted && !rescueCountdownPaused)
            {
                // With a requirement of 4 and 6 power, this turn costs 4 and leaves 2. It still
                // counts down, then sets the pause. Later turns skip both the cost and the
                // countdown until power reaches 4.
                station.Power -= PowerRequirement;

                if(station.Power < PowerRequirement)
                {
                    rescueCountdownPaused = true;
                }

                if (!rescueHasArrived)
                {
                    station.CountdownToRescue--;

                    if (station.CountdownToRescue <= 0)
                    {
                        RescueArrived();
                    }
                }
            }
            
            // Once rescue has arrived, this check runs every turn regardless of power or pause.
            if(rescueHasArrived)
            {
                var room = ProD.MethodLibrary.GetRoomAt(Singleton<ProD.Manager>.Instance.playerController.CurrentMap, Singleton<ProD.Manager>.Instance.playerController.CurrentAddress);

                if (room != null && room.Category == ProD.Room.RoomCategory.DockingArea)
                {
                    EnteredDockingArea();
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
                // A damaged beacon costs a quarter more per turn, rounded down: 8 becomes 10.
                PowerRequirement = defaultPowerRequirement + (defaultPowerRequirement / 4);
            }
        }

        private void StartRescueCountdown()
        {
            if (rescueCountdownStarted || rescueHasArrived)
                return;

            Debug.Log("Rescue beacon started emitting an emergency signal out into space!");
            rescueCountdownStarted = true;

            MasterAudio.PlaySound("EquipmentTurnOn");
        }

        private void RescueArrived()
        {
            Debug.Log("Rescue has arrived!");
            Singleton<LogUI>.Instance.log("I hear the sound of the docking area gates opening. Has someone come to rescue me?");
            rescueHasArrived = true;
        }

        private void EnteredDockingArea()
        {
            Debug.Log("You have reached the rescue point! GAME WON!!!");
            Singleton<GUIManager>.Instance.gameWon();
        }
    }
}
