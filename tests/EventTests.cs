/*
 * Exercises the game events: hull breaches, invaders, event scheduling and the rescue beacon.
 * Events are started directly through OnExecute or by key presses, and one EngineHost.Step lets
 * the objects they spawn start before the test looks them up. The scheduling tests capture the
 * turns the game writes to the log through a temporary log listener. They move the turn counter by
 * reflection to see how many events get scheduled, and how far ahead, at different stages of the
 * game.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Example;
using ProD;
using RL;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class EventTests
    {
        [Fact]
        public void AHullBreachAppearsInARoomAndDrainsOxygenEachTurnUntilRepaired()
        {
            GameScene scene = Play.Begin();

            // The event is built for the current turn and executed at once instead of being waited
            // for.
            new HullBreachGameEvent(Play.Turn).OnExecute();

            // The room name is matched by .*; the brackets in the colour markup are escaped so the
            // regex takes them literally.
            Assert.Matches("My Station Control Unit is flashing red: \\[FF0000\\]'HULL BREACH IN THE .*'\\[FFFFFF\\]!", Play.LastLog(scene));
            Assert.True(CameraShake.Instance.Shaking);
            Assert.Contains("HullBreach", MasterAudio.SoundsPlayed);
            EngineHost.Step();
            // After one step the breach object exists, and the room holding its address is found
            // from it.
            var breach = UnityEngine.Object.FindObjectOfType<HullBreach>();
            Room room = MethodLibrary.GetRoomAt(Play.Map, breach.address);
            Assert.All(room.cellsInRoom, c => Assert.True(c.illuminated));
            int total = Play.TotalOxygen();
            Play.Wait();
            // The total falls by more than the 2 the player breathes, and the breach's own cell is
            // emptied.
            Assert.True(Play.TotalOxygen() < total - 2);
            Assert.Equal(0, Play.Cell(breach.address.x, breach.address.y).oxygen);
            Play.Wait();
            // The camera shake has stopped by the end of the second turn.
            Assert.False(CameraShake.Instance.Shaking);

            // One RepairKit is picked up per unit of ConditionAsWeight before the repair runs as a
            // user action on the breach.
            for (int i = 0; i < breach.ConditionAsWeight; i++)
                scene.PlayerController.PickupItem("RepairKit", Play.Here);
            new UserActionRepair(scene.Station, scene.Player, breach).OnExecute();
            // The repaired breach is deactivated; with oxygen reset, the next turn loses only the
            // player's 2.
            Assert.False(breach.gameObject.activeSelf);
            Play.SetOxygen(Map.StartOxygenInCell);
            total = Play.TotalOxygen();
            Play.Wait();
            Assert.Equal(total - 2, Play.TotalOxygen());
        }

        [Fact]
        public void AHullBreachDialogShowsNoPowerLine()
        {
            GameScene scene = Play.Begin();
            Play.MoveToOpenFloor();
            var generator = Play.Place<PowerGenerator>("StationEquipment", "PowerGenerator", Play.Beside(1, 0));
            var breach = Play.Place<HullBreach>("GameEvents", "HullBreach", Play.Beside(-1, 0));
            // Bumping the generator first shows a non-empty power line, so the empty line for the
            // breach is not just an unfilled label.
            GameScene.Key(KeyCode.RightArrow);
            Assert.NotEqual("", Play.Text(scene, "EquipmentPower"));

            GameScene.Key(KeyCode.LeftArrow);

            Assert.Equal("Hull Breach", Play.Text(scene, "EquipmentTitle"));
            Assert.Equal("", Play.Text(scene, "EquipmentPower"));
        }

        [Fact]
        public void InvadersAppearMoveTowardsThePlayerDrainOxygenAndBite()
        {
            GameScene scene = Play.Begin();
            new InvadersGameEvent(Play.Turn).OnExecute();
            Assert.Contains("'INVADERS REGISTERED IN THE ", Play.LastLog(scene));
            Assert.Contains("Invaders", MasterAudio.SoundsPlayed);
            EngineHost.Step();
            Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<Invader>());

            // A fresh scene with an invader placed by hand tests its movement and bites apart from
            // where the event spawned invaders.
            scene = Play.Begin();
            Play.MoveToOpenFloor(2);
            scene.Player.SetArmorType(Armor.ArmorType.Combatsuit); // It survives the first bite
            Cell cell = Play.Beside(2, 0);
            var invader = Play.Place<Invader>("GameEvents", "Invader1", cell);
            invader.currentCell = cell;
            Play.SetOxygen(Map.StartOxygenInCell);
            int total = Play.TotalOxygen();

            Play.Wait();

            // In one turn the invader steps from two cells away to beside the player.
            Assert.Equal(Play.Beside(1, 0).address, invader.address);
            // The turn removes 2 + 4 + 8 * 2 = 22 units from the total, and the same drop repeats
            // on the next turn.
            Assert.Equal(total - 2 - 4 - 8 * 2, Play.TotalOxygen());
            Assert.True(scene.Player.Alive);
            total = Play.TotalOxygen();
            Play.Wait();
            // Beside the player it bites and drains once a turn.
            Assert.Single(MasterAudio.SoundsPlayed, sound => sound == "MonsterAttack");
            Assert.Equal(total - 2 - 4 - 8 * 2, Play.TotalOxygen());
            Assert.True(scene.Player.Alive);
            Play.Wait();
            // The third turn's bite kills despite the combat suit, and the game-over label shows.
            Assert.False(scene.Player.Alive);
            Assert.Contains("The sucker takes a bite of me!", Play.Text(scene, "Log"));
            Assert.True(Play.Shown(scene, "GameOver"));
        }

        [Fact]
        public void BumpingAnInvaderKillsItAndItsCorpseCanBeSearched()
        {
            GameScene scene = Play.Begin();
            Play.MoveToOpenFloor();
            var invader = Play.Place<Invader>("GameEvents", "Invader1", Play.Beside(1, 0));

            GameScene.Key(KeyCode.RightArrow);

            // One bump kills the invader and switches its animation to the Dead clip. The next
            // bump searches the corpse, and the one after reports it already searched.
            Assert.False(invader.Alive);
            Assert.Equal("[00FF00]I punch the sucker as hard as I can! It drops like a sack of... green, dead goo![FFFFFF]", Play.LastLog(scene));
            Assert.Equal("Dead", invader.GetComponent<tk2dSpriteAnimator>().ClipPlaying);
            GameScene.Key(KeyCode.RightArrow);
            Assert.Contains("I search the invader corpse", Play.Text(scene, "Log"));
            GameScene.Key(KeyCode.RightArrow);
            Assert.Contains("I have already searched this invader corpse.", Play.Text(scene, "Log"));
        }

        /// <summary>
        /// Collects the turn number of every log line matching "event to start on turn N" while
        /// play runs, in the order they are logged. The finally block clears the listener even when
        /// play throws, so later tests do not keep adding to this list.
        /// </summary>
        private static List<long> Scheduled(System.Action play)
        {
            var turns = new List<long>();
            EngineHost.LogListener = line =>
            {
                Match match = Regex.Match(line, "event to start on turn (\\d+)");
                if (match.Success)
                    turns.Add(long.Parse(match.Groups[1].Value));
            };
            try
            {
                play();
            }
            finally
            {
                EngineHost.LogListener = null;
            }
            return turns;
        }

        /// <summary>Runs the turn after turnBefore with no events left, so that new ones are scheduled.</summary>
        private static List<long> ScheduledAfter(long turnBefore)
        {
            // GetField returns null if the private _turn field is absent, and SetValue then
            // throws. The expected windows in the test start at turnBefore + 1, the turn that
            // TakeTurn runs.
            typeof(TurnManager).GetField("_turn", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(TurnManager.Instance, turnBefore);
            ((List<GameEvent>)GameScene.Get(GameEventManager.Instance, "gameEvents")).Clear();
            return Scheduled(() => TurnManager.Instance.TakeTurn());
        }

        [Fact]
        public void EventsAreScheduledDenserLaterInTheGame()
        {
            List<long> atStart = Scheduled(() => Play.Begin());
            // At the start three events are scheduled, each 20 to 400 turns ahead.
            Assert.Equal(3, atStart.Count);
            Assert.All(atStart, turn => Assert.InRange(turn, 20, 400));

            List<long> early = ScheduledAfter(100);
            Assert.Equal(3, early.Count);
            Assert.All(early, turn => Assert.InRange(turn, 101 + 20, 101 + 400));
            List<long> later = ScheduledAfter(900);
            // By turn 901 the count doubles to six and the window narrows to 10 to 200 turns
            // ahead; by turn 1701 it doubles again to twelve, in the same window.
            Assert.Equal(6, later.Count);
            Assert.All(later, turn => Assert.InRange(turn, 901 + 10, 901 + 200));
            List<long> late = ScheduledAfter(1700);
            Assert.Equal(12, late.Count);
            Assert.All(late, turn => Assert.InRange(turn, 1701 + 10, 1701 + 200));
        }

        [Fact]
        public void TheRescueBeaconCountsDownAndRescueArrivesAtTheDockingArea()
        {
            GameScene scene = Play.Begin();
            Play.MoveToOpenFloor();
            var beacon = Play.PlaceWorking<RescueBeacon>("StationEquipment", "RescueBeacon", Play.Beside(1, 0));
            Assert.False(Play.Shown(scene, "RescueCountdown"));

            // Bumping the beacon opens its dialog, and option 1 starts the countdown, which at
            // once shows one less than CountdownToRescue.
            GameScene.Key(KeyCode.RightArrow);
            GameScene.Key(KeyCode.Alpha1);

            Assert.True(Play.Shown(scene, "RescueCountdown"));
            Assert.Equal((GameScene.CountdownToRescue - 1).ToString(), Play.Text(scene, "RescueCountdown"));
            Play.Wait();
            Assert.Equal((GameScene.CountdownToRescue - 2).ToString(), Play.Text(scene, "RescueCountdown"));

            // Setting the countdown to 1 makes the next turn reach 0 and open the docking gates.
            scene.Station.CountdownToRescue = 1;
            Play.Wait();
            Assert.Equal("0", Play.Text(scene, "RescueCountdown"));
            Assert.Equal("I hear the sound of the docking area gates opening. Has someone come to rescue me?", Play.LastLog(scene));
            Assert.False(Play.Shown(scene, "Rescued"));

            // First throws if the docking area has no free cell. Moving there through the game's
            // own move ends the game as rescued.
            Cell dock = Play.Map.Rooms.First(r => r.Category == Room.RoomCategory.DockingArea).GetCellsInRoom(Play.Map).First(Play.IsFree);
            scene.PlayerController.MoveToCell(dock);

            Assert.True(Play.Shown(scene, "Rescued"));
            Assert.True(GUIManager.Instance.IsGameOver);
            long turn = Play.Turn;
            GameScene.Key(KeyCode.X);
            // After rescue the wait key no longer advances the turn.
            Assert.Equal(turn, Play.Turn);
        }
    }
}
