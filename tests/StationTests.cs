/*
 * Checks equipment and objects placed beside the player on a fresh station. Each fact puts a door,
 * item, crate or machine next to open floor and bumps it with the arrow keys. It then reads turns,
 * logs, labels, inventory, dialog options and station power. Crates are placed through PlaceCrate
 * with fixed find chances, and repair-kit counts are set on Materializer.Instance before the bump.
 */
using Example;
using ProD;
using RL;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StationTests
    {
        [Fact]
        public void ABumpedDoorOpensTakingATurnAndClosesOnItsFourthTurnOpen()
        {
            Play.Begin();
            Cell start = Play.MoveToOpenFloor();
            Cell cell = Play.Beside(1, 0);
            Door door = Play.Place<Door>("Door", "Door", cell);
            // A closed door has resistance 1.
            Assert.Equal(1f, cell.resistance);
            long turn = Play.Turn;

            GameScene.Key(KeyCode.RightArrow);

            // The bump opens the door without moving the player, takes one turn and plays the Door
            // sound.
            Assert.Equal(start.address, Play.Here);
            Assert.Equal(turn + 1, Play.Turn);
            Assert.Contains("Door", MasterAudio.SoundsPlayed);
            Assert.Equal(0f, cell.resistance);
            Play.Wait();
            Assert.True(door.IsOpen);
            GameScene.Key(KeyCode.RightArrow);
            Assert.Equal(cell.address, Play.Here);
            // Counting turns after the bump: the wait, the step into the doorway and this wait
            // leave it open; the next wait closes it and resistance returns to 1.
            Play.Wait();
            Assert.True(door.IsOpen);
            Play.Wait();
            Assert.False(door.IsOpen);
            Assert.Equal(1f, cell.resistance);
        }

        [Fact]
        public void WalkingOntoItemsPicksThemUpAndARifleAddsShoot()
        {
            GameScene scene = Play.Begin();
            Play.MoveToOpenFloor(2);
            Play.Place("Items", "RepairKit", Play.Beside(1, 0));
            Play.Place("Items", "BlasterRifle", Play.Beside(2, 0));

            GameScene.Key(KeyCode.RightArrow);

            Assert.Equal("I pick up the repair kit", Play.LastLog(scene));
            Assert.Equal("Repair Kits: 1", Play.Text(scene, "RepairKits"));
            Assert.Single(scene.Player.Inventory.RepairKits);

            GameScene.Key(KeyCode.RightArrow);

            Assert.Equal("I pick up the blaster rifle", Play.LastLog(scene));
            Assert.Equal("Blaster Rifles: 1", Play.Text(scene, "BlasterRifles"));
            // Picking up the rifle appends the Shoot line to the abilities text.
            Assert.EndsWith("\nE. Shoot", Play.Text(scene, "ScuBaseAbilities"));
            Assert.True(scene.Player.GetComponent<AbilityShoot>().hasBlasterRifle);
        }

        /// <summary>
        /// Places a crate from the StorageRoom group and sets the find chances to 100 and 0, so a
        /// search always yields a repair kit unless the kit cap stops it.
        /// </summary>
        private static Searchable PlaceCrate(Cell cell)
        {
            var crate = Materializer.Instance.PlacePrefab(Play.Map, cell.address, "Crate", "Oryx Theme", "StorageRoom").GetComponent<Searchable>();
            crate.findRepairKitChance = 100;
            crate.findBlasterRifleChance = 0;
            return crate;
        }

        [Fact]
        public void AContainerIsSearchedOnceAndItsFindPickedUp()
        {
            GameScene scene = Play.Begin();
            Play.MoveToOpenFloor();
            // Zero kits counted, so the cap cannot block the find.
            Materializer.Instance.numRepairKits = 0;
            PlaceCrate(Play.Beside(1, 0));
            // Lets the new crate pass through an engine step before it is bumped.
            EngineHost.Step();
            long turn = Play.Turn;

            GameScene.Key(KeyCode.RightArrow);

            // One bump opens the crate, finds the kit and picks it up, all in a single turn.
            Assert.Contains("I open the crate. Wait, there's a [00FF00]repair kit[FFFFFF] here!\nI pick up the repair kit", Play.Text(scene, "Log"));
            Assert.Equal("Repair Kits: 1", Play.Text(scene, "RepairKits"));
            Assert.Equal(turn + 1, Play.Turn);

            GameScene.Key(KeyCode.RightArrow);

            Assert.Equal("I have already opened this crate.", Play.LastLog(scene));
            // Bumping an opened crate only logs and takes no turn.
            Assert.Equal(turn + 1, Play.Turn);
        }

        [Fact]
        public void AContainerFindsNothingOnceTheRepairKitCapIsReached()
        {
            GameScene scene = Play.Begin();
            Play.MoveToOpenFloor();
            // Setting the count to the cap makes the forced 100% find come up empty.
            Materializer.Instance.numRepairKits = Materializer.Instance.maxRepairKits;
            PlaceCrate(Play.Beside(1, 0));
            EngineHost.Step();

            GameScene.Key(KeyCode.RightArrow);

            Assert.Contains("I open the crate, but there's nothing useful to be found.", Play.Text(scene, "Log"));
            Assert.Equal(Materializer.Instance.maxRepairKits, Materializer.Instance.numRepairKits);
        }

        [Fact]
        public void TheEquipmentDialogTurnsAMachineOnAndOffAndRepairsItWithKits()
        {
            GameScene scene = Play.Begin();
            Play.MoveToOpenFloor();
            var generator = Play.PlaceWorking<PowerGenerator>("StationEquipment", "PowerGenerator", Play.Beside(1, 0));

            // Bumping the machine opens its dialog instead of moving the player.
            GameScene.Key(KeyCode.RightArrow);

            Assert.True(Play.Shown(scene, "EquipmentTitle"));
            Assert.Equal("Power Generator", Play.Text(scene, "EquipmentTitle"));
            Assert.Equal(generator.Description, Play.Text(scene, "EquipmentDescription"));
            Assert.Equal("Condition: [00FF00]Working[FFFFFF]", Play.Text(scene, "EquipmentCondition"));
            Assert.Equal("Power production is [FF0000]0 Units of Power[FFFFFF], it is turned [FF0000]OFF[FFFFFF].", Play.Text(scene, "EquipmentPower"));
            Assert.Equal(new[] { "[00ff00]1. Turn it ON.[ffffff]" }, Play.Options("EquipmentOptions"));

            // Alpha1 picks the first option and closes the dialog.
            GameScene.Key(KeyCode.Alpha1);

            Assert.True(generator.IsPoweredUp);
            Assert.False(Play.Shown(scene, "EquipmentTitle"));
            GameScene.Key(KeyCode.RightArrow);
            Assert.Equal(new[] { "[00ff00]1. Turn it [ff0000]OFF[ffffff].[ffffff]" }, Play.Options("EquipmentOptions"));
            GameScene.Key(KeyCode.Alpha1);
            Assert.False(generator.IsPoweredUp);

            generator.Condition = StationEquipment.ConditionType.Broken;
            scene.PlayerController.PickupItem("RepairKit", Play.Here);
            scene.PlayerController.PickupItem("RepairKit", Play.Here);
            GameScene.Key(KeyCode.RightArrow);
            // A broken machine with two kits held offers repair as its only option.
            Assert.Equal(new[] { "[00ff00]1. Repair using 2 Repair Kits.[ffffff]" }, Play.Options("EquipmentOptions"));
            GameScene.Key(KeyCode.Alpha1);

            Assert.Equal(StationEquipment.ConditionType.Working, generator.Condition);
            // The repair restores Working and uses up both kits.
            Assert.Empty(scene.Player.Inventory.RepairKits);
            Assert.Equal("Repair Kits: 0", Play.Text(scene, "RepairKits"));

            GameScene.Key(KeyCode.RightArrow);
            Assert.True(Play.Shown(scene, "EquipmentTitle"));
            // The left arrow closes the dialog.
            GameScene.Key(KeyCode.LeftArrow);
            Assert.False(Play.Shown(scene, "EquipmentTitle"));
        }

        [Fact]
        public void PowerGeneratorsAddAndMachinesDrawPowerHeldWithinZeroAndTheMaximum()
        {
            GameScene scene = Play.Begin();
            Play.MoveToOpenFloor();
            var generator = Play.PlaceWorking<PowerGenerator>("StationEquipment", "PowerGenerator", Play.Beside(1, 0));
            var air = Play.PlaceWorking<AirGenerator>("StationEquipment", "AirGenerator", Play.Beside(-1, 0));
            Station station = scene.Station;
            int before = station.Power;

            generator.PowerUp();
            air.PowerUp();
            // A powered generator raises the ceiling by five times its own PowerRequirement.
            Assert.Equal(GameScene.StationPower + 5 * generator.PowerRequirement, station.MaxPower);
            Play.Wait();

            // After one turn the generator adds its requirement and the air generator draws its
            // own.
            Assert.Equal(before + generator.PowerRequirement - air.PowerRequirement, station.Power);
            Assert.Equal(station.Power.ToString(), Play.Text(scene, "Power"));

            station.Power = -50;
            Play.Wait();
            // A turn clamps -50 up to 0.
            Assert.Equal(0, station.Power);
            station.Power = station.MaxPower * 2;
            Play.Wait();
            // Twice the maximum is clamped down to MaxPower, and the label shows it.
            Assert.Equal(station.MaxPower, station.Power);
            Assert.Equal(station.MaxPower.ToString(), Play.Text(scene, "Power"));

            // Damaged while on, the generator takes away on power-down what it added.
            generator.Condition = StationEquipment.ConditionType.Broken;
            // Lets the condition change pass through an engine step before the power-down.
            EngineHost.Step();
            generator.PowerDown();
            Assert.Equal(GameScene.StationPower, station.MaxPower);
        }
    }
}
