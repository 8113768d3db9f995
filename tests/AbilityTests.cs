/*
 * Drives the player's abilities end to end through simulated key presses. Each test builds a scene
 * with Play.Begin, moves the player onto free floor and places prefabs around it. It then presses
 * R to look, Q to sweep, W to transport or E to shoot, and checks the labels, log, station power
 * and reticle that result. The reticle is looked up with FindObjectOfType on every call, because
 * it exists only while an ability is open.
 */
using System;
using System.Linq;
using Example;
using ProD;
using RL;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AbilityTests
    {
        [Fact]
        public void LookNamesWhatIsUnderTheReticleAndEscapeOrRCloseIt()
        {
            GameScene scene = Play.Begin();
            // Below a straight wall, with a cell beyond it that was never seen.
            Cell byWall = Play.Map.cellsOnMap.Cast<Cell>().First(c => Play.IsFree(c)
                && new[] { -1, 0, 1 }.All(dx => Play.Cell(c.x + dx, c.y + 1).type == "Wall")
                && Play.Cell(c.x, c.y + 2) != null && !Play.Cell(c.x, c.y + 2).memorized);
            scene.PlayerController.MoveToCell(byWall);

            GameScene.Key(KeyCode.R);
            Assert.True(Play.Shown(scene, "LookAt"));
            // While the look reticle is open, player input is off, so the arrow keys below move
            // the reticle and not the player.
            Assert.False(scene.PlayerController.InputActive);
            GameScene.Key(KeyCode.UpArrow);
            Assert.Equal("Wall", Play.Text(scene, "LookAt"));
            GameScene.Key(KeyCode.UpArrow);
            // The second step reaches y+2, a cell never memorized, which the look text reports as
            // Unknown.
            Assert.Equal("Unknown", Play.Text(scene, "LookAt"));
            GameScene.Key(KeyCode.Escape);
            Assert.False(Play.Shown(scene, "LookAt"));
            // After Escape the player's address is still byWall, showing that the arrows never
            // moved it.
            Assert.Equal(byWall.address, Play.Here);

            // Reach 2 asks for a 5x5 block of free floor, so the three objects placed one step
            // away land on free cells and the reticle can step two cells right onto plain floor.
            Play.MoveToOpenFloor(2);
            Play.Place("StationEquipment", "PowerGenerator", Play.Beside(1, 0));
            Play.Place("GameEvents", "Invader1", Play.Beside(-1, 0));
            Play.Place("Door", "Door", Play.Beside(0, 1));
            GameScene.Key(KeyCode.R);
            // Select is lazy: the keys are pressed only when ToArray enumerates at the assertion,
            // one per element and in order. From the player, Right reaches the generator at (1,0)
            // and Right again plain floor at (2,0). Two Lefts return through the generator to the
            // player, Up reaches the door at (0,1), and B gives the invader's name.
            var seen = new[] { KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.UpArrow, KeyCode.B }
                .Select(key => { GameScene.Key(key); return Play.Text(scene, "LookAt"); });
            Assert.Equal(new[] { "Power Generator", "Floor", "Power Generator", "Player", "Door", "Invader" }, seen.ToArray());
            // Pressing R a second time closes the reticle as Escape did, and player input comes
            // back on.
            GameScene.Key(KeyCode.R);
            Assert.False(Play.Shown(scene, "LookAt"));
            Assert.True(scene.PlayerController.InputActive);
        }

        [Fact]
        public void SweepSpendsPowerShowsTheOxygenUntilTheNextTurnAndLogsTheAverage()
        {
            GameScene scene = Play.Begin();
            Cell here = Play.MoveToOpenFloor();
            // Power is read before the sweep so that its cost can be checked as a difference.
            int power = scene.Station.Power;

            GameScene.Key(KeyCode.Q);

            Assert.Equal("Sweep", Play.Text(scene, "AbilityTitle"));
            // Only the oxygen option carries the green [00ff00] markup; pressure and heat are grey
            // [808080].
            Assert.Equal(new[] { "[00ff00]1. Sweep for oxygen[ffffff]", "[808080]2. Sweep for pressure[ffffff]", "[808080]3. Sweep for heat[ffffff]" }, Play.Options("AbilityOptions"));
            Assert.EndsWith("Power requirement is [00FF00]10 Units of Power[FFFFFF].", Play.Text(scene, "AbilityDescription"));
            // Choosing the greyed option 2 does nothing, so the station power is unchanged.
            GameScene.Key(KeyCode.Alpha2);
            Assert.Equal(power, scene.Station.Power);

            GameScene.Key(KeyCode.Alpha1);

            var around = MethodLibrary.FindNeighbourCells(Play.Map, here.x, here.y, true, true);
            // The expected percentage is the mean oxygen of the Path neighbours over
            // MaxOxygenInCell, times 100, computed in float and rounded by Convert.ToInt32 to the
            // nearest integer, ties to even. MoveToOpenFloor made every neighbour free Path, so
            // the count is not zero. For example, eight cells summing to 440 with a maximum of 100
            // give 100 * 440 / 8 / 100 = 55.
            int average = Convert.ToInt32(100f * around.Where(c => c.type == "Path").Sum(c => c.oxygen) / around.Count(c => c.type == "Path") / Play.Map.MaxOxygenInCell);
            Assert.Equal("I sweep the station for oxygen levels. My surroundings show an average of [FF0000]" + average + "%[FFFFFF] oxygen.", Play.LastLog(scene));
            Assert.Equal(power - GameScene.SweepPowerCost, scene.Station.Power);
            // The true argument includes inactive children, so the overlay is found under the
            // player's tile and the reference stays usable after it is hidden.
            Sweep overlay = Materializer.prefabsMap[here.x, here.y].GetComponentInChildren<Sweep>(true);
            Assert.True(overlay.gameObject.activeSelf);
            // The overlay's alpha is the player's cell oxygen as a fraction of the cell maximum,
            // compared to three decimal places; 50 of 100 gives 0.5.
            Assert.Equal((float)here.oxygen / Play.Map.MaxOxygenInCell, overlay.Color.a, 3);

            // Passing one turn hides the overlay and closes the ability dialog.
            Play.Wait();
            Assert.False(overlay.gameObject.activeSelf);
            Assert.False(Play.Shown(scene, "AbilityTitle"));
        }

        [Fact]
        public void TransportMovesThePlayerToASeenFreeFloorCellForItsCost()
        {
            GameScene scene = Play.Begin();
            Cell start = Play.MoveToOpenFloor(2);
            int power = scene.Station.Power;
            // The delegate looks the reticle up anew on each call; after the jump none is left,
            // which the last assertion checks with null.
            var reticle = new Func<TransportReticle>(UnityEngine.Object.FindObjectOfType<TransportReticle>);

            GameScene.Key(KeyCode.W);
            // The reticle starts on the player and DownArrow lowers y. One step down is not a
            // valid target; two steps down, at (0,-2), is.
            GameScene.Key(KeyCode.DownArrow);
            Assert.False(reticle().Valid);
            GameScene.Key(KeyCode.DownArrow);
            Assert.True(reticle().Valid);
            // The table goes where two Right presses will take the reticle, (2,-2), and makes that
            // cell invalid. Four Left presses then reach free floor at (-2,-2).
            Play.Place("Armory", "Table", Play.Beside(2, -2));
            GameScene.Key(KeyCode.RightArrow);
            GameScene.Key(KeyCode.RightArrow);
            Assert.False(reticle().Valid);
            foreach (int step in Enumerable.Range(0, 4))
                GameScene.Key(KeyCode.LeftArrow);
            Assert.True(reticle().Valid);
            int cost = scene.Player.GetComponent<AbilityTransport>().powerCost;
            Assert.Equal(100, cost);
            // With the station holding exactly the cost of 100, the target is invalid, so the jump
            // needs more power than it costs.
            scene.Station.Power = cost;
            // Nudging right and back re-checks the same cell under the changed power. Power is
            // restored and the nudge repeated before confirming.
            GameScene.Key(KeyCode.RightArrow);
            GameScene.Key(KeyCode.LeftArrow);
            Assert.False(reticle().Valid);
            scene.Station.Power = power;
            GameScene.Key(KeyCode.RightArrow);
            GameScene.Key(KeyCode.LeftArrow);

            GameScene.Key(KeyCode.Alpha1);

            // The player lands at (-2,-2) from where it started, and the station pays exactly the
            // cost.
            Assert.Equal(new Address(start.x - 2, start.y - 2), Play.Here);
            Assert.Equal(power - cost, scene.Station.Power);
            Assert.Null(reticle());
        }

        [Fact]
        public void AReticleMovedOffTheMapIsInvalid()
        {
            GameScene scene = Play.Begin();
            // The rifle makes E open the shoot ability.
            scene.PlayerController.PickupItem("BlasterRifle", Play.Here);
            // Shoot and transport both use a TransportReticle, so one lookup serves both parts of
            // the test.
            var reticle = new Func<TransportReticle>(UnityEngine.Object.FindObjectOfType<TransportReticle>);

            GameScene.Key(KeyCode.E);
            // The reticle is set to column 0 directly, so one Left press moves it to x = -1, off
            // the map.
            scene.Player.GetComponent<AbilityShoot>().reticleAddress = new Address(0, Play.Here.y);
            GameScene.Key(KeyCode.LeftArrow);
            Assert.False(reticle().Valid);
            GameScene.Key(KeyCode.Escape);

            GameScene.Key(KeyCode.W);
            scene.Player.GetComponent<AbilityTransport>().reticleAddress = new Address(0, Play.Here.y);
            GameScene.Key(KeyCode.LeftArrow);
            Assert.False(reticle().Valid);
            // The engine host logged no errors while either reticle sat off the map.
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void ShootingKillsAnInvaderInSightAndDamagesAMachineOneStep()
        {
            GameScene scene = Play.Begin();
            Play.MoveToOpenFloor(2);
            scene.PlayerController.PickupItem("BlasterRifle", Play.Here);
            Cell invaderCell = Play.Beside(0, 2);
            var invader = Play.Place<Invader>("GameEvents", "Invader1", invaderCell);
            // The invader goes two cells up and a working generator two to the right. The test
            // sets the invader's currentCell itself after placing it.
            invader.currentCell = invaderCell;
            var generator = Play.PlaceWorking<PowerGenerator>("StationEquipment", "PowerGenerator", Play.Beside(2, 0));
            int power = scene.Station.Power;

            GameScene.Key(KeyCode.E);
            Assert.Equal("Shoot", Play.Text(scene, "AbilityTitle"));
            // Two Up presses put the reticle on the invader.
            GameScene.Key(KeyCode.UpArrow);
            GameScene.Key(KeyCode.UpArrow);
            GameScene.Key(KeyCode.Alpha1);

            Assert.False(invader.Alive);
            Assert.Contains("[00FF00]My shot hits the damn thing", Play.Text(scene, "Log"));
            Assert.Contains("Shoot", MasterAudio.SoundsPlayed);
            Assert.Equal(power - scene.Player.GetComponent<AbilityShoot>().powerCostPerShot, scene.Station.Power);

            GameScene.Key(KeyCode.E);
            // The second shot aims two cells right at the generator. PlaceWorking set it to
            // Working, so one hit lowers it exactly one step, to MinorDefects.
            GameScene.Key(KeyCode.RightArrow);
            GameScene.Key(KeyCode.RightArrow);
            GameScene.Key(KeyCode.Alpha1);

            Assert.Equal(StationEquipment.ConditionType.MinorDefects, generator.Condition);
        }
    }
}
