/*
 * Checks how oxygen moves on the station: machines are placed and powered, turns are passed with
 * X, and the map's per-cell levels and sums are compared before and after. Play.SetOxygen first
 * sets every walkable cell to a known level, so a turn's change in Play.TotalOxygen can be
 * computed exactly. In these sums the player's breathing takes 2 units a turn. Suffocation and
 * death, the space and combat suits, and the split of a generator's oxygen among powered vents are
 * covered too.
 */
using System.Linq;
using Example;
using ProD;
using RL;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AirTests
    {
        [Fact]
        public void AnAirGeneratorAndAVentFillTheCellsAroundTheVentAndPropagationSpreadsIt()
        {
            Play.Begin();
            Play.MoveToOpenFloor(2);
            var air = Play.PlaceWorking<AirGenerator>("StationEquipment", "AirGenerator", Play.Beside(2, 0));
            var vent = Play.PlaceWorking<AirVent>("EngineRoom", "Grill1", Play.Beside(-2, 0));
            Cell ventCell = Play.Beside(-2, 0);
            // These are the cells the vent's output is counted over; walls among them are left
            // out.
            var around = MethodLibrary.FindNeighbourCells(Play.Map, ventCell.x, ventCell.y, false).Where(c => c.type == "Path").ToList();
            Cell twoAway = Play.Beside(-2, 2);
            // Every walkable cell starts at the same level, so the total is known before the
            // machines run.
            Play.SetOxygen(Map.StartOxygenInCell);
            int total = Play.TotalOxygen();

            air.PowerUp();
            vent.PowerUp();
            Play.Wait();

            // The player breathed 2; the vent gave each cell around it its cap of 10.
            Assert.Equal(total - 2 + 10 * around.Count, Play.TotalOxygen());
            Assert.All(around, c => Assert.True(c.oxygen > Map.StartOxygenInCell));
            // Two cells beyond the vent lies outside its own neighbourhood, so oxygen above the
            // start level there can only have spread from other cells.
            Assert.True(twoAway.oxygen > Map.StartOxygenInCell);
            // The vent's description reports the 10 units it emitted, in the green markup.
            Assert.Contains("emits [00FF00]10[FFFFFF] units of oxygen", vent.Description);
        }

        [Fact]
        public void ThePlayerBreathesFromTheCellAndDiesAfterTooManyAirlessTurns()
        {
            GameScene scene = Play.Begin();
            Play.MoveToOpenFloor();
            // With every cell at zero, two turns log both out-of-breath lines in order.
            Play.SetOxygen(0);
            Play.Wait(2);
            Assert.EndsWith("[FFC43C]I suddenly realize I'm out of breath.[FFFFFF]\n[FFC43C]I can't breathe![FFFFFF]", Play.Text(scene, "Log"));

            Play.SetOxygen(Map.StartOxygenInCell);
            Play.Wait();
            // Restoring oxygen for one turn logs the recovery line.
            Assert.Equal("[00FF00]Ah, I'm able to breathe again![FFFFFF]", Play.LastLog(scene));

            Play.SetOxygen(0);
            // Counting from the reset to zero, seven airless turns leave the player alive and the
            // eighth kills it.
            Play.Wait(7);
            Assert.True(scene.Player.Alive);
            Assert.False(Play.Shown(scene, "GameOver"));
            Play.Wait();

            Assert.False(scene.Player.Alive);
            Assert.Contains("the world around me starts to spin into eternal darkness", Play.Text(scene, "Log"));
            Assert.True(Play.Shown(scene, "GameOver"));
            Assert.Contains("Death", MasterAudio.SoundsPlayed);
            Address here = Play.Here;
            long turn = Play.Turn;
            // After death an arrow key neither moves the player nor advances the turn, which is
            // checked as one tuple.
            GameScene.Key(KeyCode.UpArrow);
            Assert.Equal((here, turn), (Play.Here, Play.Turn));
        }

        [Fact]
        public void TheSpaceSuitMachineGivesASuitWhoseTankThePlayerBreathesFrom()
        {
            GameScene scene = Play.Begin();
            Play.MoveToOpenFloor();
            var machine = Play.PlaceWorking<SpaceSuitMachine>("StationEquipment", "SpaceSuitMachine", Play.Beside(1, 0));

            machine.PowerUp();
            Play.Wait();

            Assert.Equal(Armor.ArmorType.Spacesuit, scene.Player.ArmorType);
            Assert.Equal(Armor.ArmorType.Spacesuit, scene.Player.Armor.Type);
            // The suit's tank starts full at 100.
            Assert.Equal(100, scene.Player.Armor.Oxygen);
            Play.SetOxygen(0);
            scene.Station.Power = 0; // The suit cannot refill its tank
            Play.Wait(3);

            // With no cell oxygen and no station power, the player breathes from the tank: 2 a
            // turn for three turns leaves 94, and the log never reports lack of breath.
            Assert.Equal(100 - 3 * 2, scene.Player.Armor.Oxygen);
            Assert.DoesNotContain("out of breath", Play.Text(scene, "Log"));

            // The machine shut off with the change, so it runs again and takes the suit off.
            Assert.False(machine.IsPoweredUp);
            scene.Station.Power = GameScene.StationPower;
            machine.PowerUp();
            Play.Wait();
            Assert.Equal(Armor.ArmorType.Cloth, scene.Player.ArmorType);

            // Short of power it draws none and keeps the suit until the power is back.
            GameScene.Set(machine, "numTurnsToShift", 2);
            scene.Station.Power = 15; // Enough for one turn at 10
            machine.PowerUp();
            Play.Wait(2);
            // The 15 covers the first turn's 10. The second turn finds 5, draws nothing, and the
            // switch does not happen.
            Assert.Equal(15 - 10, scene.Station.Power);
            Assert.Equal(Armor.ArmorType.Cloth, scene.Player.ArmorType);
            scene.Station.Power = GameScene.StationPower;
            // Two more turns at full power complete the switch back to the space suit.
            Play.Wait(2);
            Assert.Equal(Armor.ArmorType.Spacesuit, scene.Player.ArmorType);
        }

        [Fact]
        public void ASpaceSuitTankNeverHoldsMoreThanItsMaximum()
        {
            GameScene scene = Play.Begin();
            scene.Player.SetArmorType(Armor.ArmorType.Spacesuit);
            EngineHost.Step();

            Play.Wait(3);

            // After three turns the tank sits exactly at MaxOxygen, so any refill stops at the
            // maximum.
            Assert.Equal(scene.Player.Armor.MaxOxygen, scene.Player.Armor.Oxygen);
        }

        [Fact]
        public void TheCombatSuitMachineGivesASuitThatSurvivesTheFirstBite()
        {
            GameScene scene = Play.Begin();
            Play.MoveToOpenFloor(2);
            var machine = Play.PlaceWorking<CombatSuitMachine>("StationEquipment", "CombatSuitMachine", Play.Beside(-1, 0));
            machine.PowerUp();
            Play.Wait();
            Assert.Equal(Armor.ArmorType.Combatsuit, scene.Player.ArmorType);

            // Diagonal to the player, the invader bites once and steps beside it.
            Cell cell = Play.Beside(1, 1);
            var invader = Play.Place<Invader>("GameEvents", "Invader1", cell);
            invader.currentCell = cell;
            Play.Wait();

            // The attack sound plays on the first turn, yet the suited player lives; the second
            // turn's bite kills.
            Assert.Contains("MonsterAttack", MasterAudio.SoundsPlayed);
            Assert.True(scene.Player.Alive);
            Play.Wait();
            Assert.False(scene.Player.Alive);
            Assert.Contains("The sucker takes a bite of me!", Play.Text(scene, "Log"));
        }

        [Fact]
        public void OxygenGoesInEqualSharesToThePoweredVentsEachCappedPerCell()
        {
            Play.Begin();
            Play.MoveToOpenFloor(2);
            var air = Play.PlaceWorking<AirGenerator>("StationEquipment", "AirGenerator", Play.Beside(0, 2));
            // The vents sit at three diagonal corners around the player; the third one is never
            // powered up.
            var vents = new[] { Play.Beside(-1, -1), Play.Beside(1, -1), Play.Beside(1, 1) }
                .Select(c => Play.PlaceWorking<AirVent>("EngineRoom", "Grill2", c)).ToArray();
            air.PowerUp();
            vents[0].PowerUp();
            vents[1].PowerUp();
            Play.Wait();

            // 100 over two powered vents is 50 each; four cells around each get 12.5, capped at 10,
            // and each vent hands 2.5, rounded to 2, back to the generator.
            Assert.Contains("emits [00FF00]10[FFFFFF]", vents[0].Description);
            Assert.Contains("emits [00FF00]10[FFFFFF]", vents[1].Description);
            // The unpowered vent emits 0, shown in red.
            Assert.Contains("emits [FF0000]0[FFFFFF]", vents[2].Description);
            Assert.Equal(2 + 2, air.Oxygen);
        }
    }
}
