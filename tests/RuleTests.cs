/*
 * Checks rules of the generated station and of the map, placement and equipment code beneath it.
 * Some facts build a seeded game with Play.Begin and then read the shared Play.Map,
 * Materializer.prefabsMap and Materializer.Instance. The others build a bare Map or call the
 * generator directly. Oxygen, neighbour and room facts trace small hand-built maps. Equipment
 * facts change condition, power or kits one at a time and assert the result after each change.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using ProD;
using RL;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The rules that the jobs rest on.</summary>
    public class RuleTests
    {
        [Fact]
        public void TheStationIsConnectedAndItsRoomsHoldWhatTheirScriptsPlace()
        {
            Play.Begin();
            Map map = Play.Map;
            // walkable[0] below presumes at least one walkable cell; an empty station would throw
            // there rather than fail an assertion.
            var walkable = map.cellsOnMap.Cast<Cell>().Where(Map.IsWalkable).ToList();
            var reached = new HashSet<Cell> { walkable[0] };
            var open = new Queue<Cell>(reached);
            // Breadth-first walk over straight neighbours only, since the false argument excludes
            // diagonals, as the neighbour fact below shows.
            while (open.Count > 0)
                foreach (Cell next in MethodLibrary.FindNeighbourCells(map, open.Peek().x, open.Dequeue().y, false).Where(Map.IsWalkable))
                    if (reached.Add(next))
                        open.Enqueue(next);
            // Equal counts mean every walkable cell is reachable from the first one without a
            // diagonal step.
            Assert.Equal(walkable.Count, reached.Count);

            // True when some cell of some room of the category has a tile with a T among its
            // children; with no such room it is false, so each assertion also demands the room
            // exists.
            bool Holds<T>(Room.RoomCategory category) where T : class
            {
                return map.Rooms.Where(r => r.Category == category).SelectMany(r => r.GetCellsInRoom(map))
                    .Any(c => Materializer.prefabsMap[c.x, c.y].GetComponentInChildren<T>() != null);
            }
            Assert.True(Holds<CloneMachine>(Room.RoomCategory.CloningRoom));
            Assert.True(Holds<RescueBeacon>(Room.RoomCategory.EmergencyCenter));
            Assert.True(Holds<PowerGenerator>(Room.RoomCategory.EngineRoom));
            Assert.True(Holds<AirGenerator>(Room.RoomCategory.EngineRoom));
            Assert.True(Holds<AirVent>(Room.RoomCategory.EngineRoom));
            // No tile holding an air generator may also carry a child whose name starts with Grill
            // or Pipe.
            Assert.DoesNotContain(map.cellsOnMap.Cast<Cell>(), c => Materializer.prefabsMap[c.x, c.y].GetComponentInChildren<AirGenerator>() != null
                && Materializer.prefabsMap[c.x, c.y].transform.Cast<Transform>().Any(t => t.name.StartsWith("Grill") || t.name.StartsWith("Pipe")));
            Assert.True(Holds<CombatSuitMachine>(Room.RoomCategory.Armory));
            Assert.True(Holds<SpaceSuitMachine>(Room.RoomCategory.DockingArea));
            // First cannot throw here, because the assertion above already found a docking area.
            Room dock = map.Rooms.First(r => r.Category == Room.RoomCategory.DockingArea);
            // The dock's cells include its wall border, and one of those walls carries a SpaceDoor
            // child.
            Assert.Contains(dock.GetCellsInRoom(map), c => c.type == "Wall"
                && Materializer.prefabsMap[c.x, c.y].transform.Cast<Transform>().Any(t => t.name == "SpaceDoor"));
        }

        [Fact]
        public void TheGeneratorMakesRoomsOfTheSizeItIsSetTo()
        {
            Generator.SetGenericProperties(40, 30, "Oryx Theme");
            // The assertion below takes these four size arguments as fixing every room at 5 by 6,
            // so each room must hold exactly 30 cells.
            Generator.SetSpecificProperties("Abyss", "Path", "Wall", 5, 5, 6, 6, 100, 200, true, 2, false, false);

            Map map = Generator.Generate();

            Assert.NotEmpty(map.Rooms);
            // Counts the cellsInRoom field directly, not GetCellsInRoom.
            Assert.All(map.Rooms, room => Assert.Equal(5 * 6, room.cellsInRoom.Count));
        }

        [Fact]
        public void NeighboursAreTheStraightOrAllEightAndNoneOutsideTheMap()
        {
            var map = new Map(5, 4);
            // (2,2) lies inside the 5 by 4 map, so it has 4 straight neighbours, or 8 with
            // diagonals.
            Assert.Equal(4, MethodLibrary.FindNeighbourCells(map, 2, 2, false).Count);
            Assert.Equal(8, MethodLibrary.FindNeighbourCells(map, 2, 2, true).Count);
            // The fourth argument adds the centre cell itself to the result.
            Assert.Contains(map.GetCell(2, 2), MethodLibrary.FindNeighbourCells(map, 2, 2, true, true));
            // Sequence equality checks order too: from corner (0,0) only (1,0) and then (0,1)
            // remain.
            Assert.Equal(new[] { map.GetCell(1, 0), map.GetCell(0, 1) }, MethodLibrary.FindNeighbourCells(map, 0, 0, false));
            // (4,3) is the far corner, since x runs 0 to 4 and y 0 to 3, so diagonals add only one
            // neighbour to the two straight ones.
            Assert.Equal(3, MethodLibrary.FindNeighbourCells(map, 4, 3, true).Count);
            // x = 5 is one past the width, and GetCell answers null rather than throwing.
            Assert.Null(map.GetCell(5, 0));
        }

        [Fact]
        public void ARoomHoldsItsWallBorderAndACorridorIsNoRoom()
        {
            var map = new Map(20, 20);
            // rooms[0] presumes at least one room fits in 20 by 20 with sizes 4 to 6.
            var rooms = MethodLibrary.CreateRooms(map, "Wall", "Path", 4, 6, 4, 6, 3, 200, false);
            Room room = rooms[0];
            List<Cell> cells = room.GetCellsInRoom(map);
            Assert.Contains(cells, c => c.type == "Wall");
            // Assert.Same demands the very same Room instance back for each of its cells, wall
            // border included.
            Assert.All(cells, c => Assert.Same(room, MethodLibrary.GetRoomAt(map, c.address)));
            Assert.Null(MethodLibrary.GetRoomAt(map, new Address(0, 0)));
            // Compares only the first room with the others: none of them shares a cell with it.
            Assert.All(rooms.Skip(1), other => Assert.DoesNotContain(other.GetCellsInRoom(map), cells.Contains));
        }

        [Fact]
        public void PropagationMovesOxygenToPoorerCellsKeepingTheTotalAndTheCap()
        {
            var map = new Map(5, 3);
            foreach (Cell cell in map.cellsOnMap)
                cell.type = "Path";
            map.GetCell(2, 1).oxygen = 95;
            map.GetCell(1, 1).oxygen = 90;
            // Cells (2,1) and (1,1) are walkable with 95 + 90 = 185 oxygen; the Wall cell's 50 is
            // outside the walkable sum.
            map.GetCell(0, 0).type = "Wall";
            map.GetCell(0, 0).oxygen = 50;

            for (int i = 0; i < 20; i++)
            {
                map.PropagateCellValues();
                // The walkable total must stay exactly 185 after every step, so oxygen only moves
                // between cells.
                Assert.Equal(185, map.cellsOnMap.Cast<Cell>().Where(Map.IsWalkable).Sum(c => c.oxygen));
                Assert.All(map.cellsOnMap.Cast<Cell>(), c => Assert.InRange(c.oxygen, 0, map.MaxOxygenInCell));
            }
            // (4,2) is the corner farthest from both sources and must receive some oxygen within
            // 20 steps.
            Assert.True(map.GetCell(4, 2).oxygen > 0);
            // The wall keeps exactly 50, so propagation neither draws from it nor feeds it.
            Assert.Equal(50, map.GetCell(0, 0).oxygen);
        }

        [Fact]
        public void APlacedPrefabSitsOnItsTileWithItsAddressAndReplacesItsNamesake()
        {
            Play.Begin();
            Cell cell = Play.MoveToOpenFloor();
            GameObject tile = Materializer.prefabsMap[cell.x, cell.y];

            GameObject first = Materializer.Instance.PlacePrefab(Play.Map, cell.address, "Door", "Oryx Theme", "Door");
            Assert.Equal("Door", first.name);
            Assert.Same(tile.transform, first.transform.parent);
            Assert.Equal(cell.address, first.GetComponent<Door>().address);

            // Placing a second object of the same name at the cell destroys the first.
            GameObject second = Materializer.Instance.PlacePrefab(Play.Map, cell.address, "Door", "Oryx Theme", "Door");
            // Unity's overloaded == treats a destroyed object as null, which Assert.Null would not
            // see.
            Assert.True(first == null);
            // With the trailing false argument the existing Door stays, so the tile ends with two
            // Door children.
            Materializer.Instance.PlacePrefab(Play.Map, cell.address, "Door", "Oryx Theme", "Door", false);
            Assert.Equal(2, tile.transform.Cast<Transform>().Count(t => t.name == "Door"));
            // Lookup by cell returns the tile, not an object placed on it.
            Assert.Same(tile, Materializer.Instance.GetGameObjectAt(cell));
        }

        [Fact]
        public void ConditionWeightsKeepTheRepairKitCapAndHitsWorsenOneStep()
        {
            Play.Begin();
            Play.MoveToOpenFloor();
            var generator = Play.PlaceWorking<PowerGenerator>("StationEquipment", "PowerGenerator", Play.Beside(1, 0));
            // Baseline cap, read after placing the working generator.
            int cap = Materializer.Instance.maxRepairKits;

            generator.ConditionAsWeight = 7;
            Assert.Equal(StationEquipment.ConditionType.HorriblyBroken, generator.Condition);
            // Weight 7 reads as HorriblyBroken and raises the cap by 4.
            Assert.Equal(cap + 4, Materializer.Instance.maxRepairKits);
            generator.ConditionAsWeight = 2;
            // Weight 2 gives cap + 2, not cap + 6, so the raise follows the current condition
            // instead of adding up.
            Assert.Equal(cap + 2, Materializer.Instance.maxRepairKits);
            generator.ConditionAsWeight = -3;
            Assert.Equal(StationEquipment.ConditionType.BeyondRepair, generator.Condition);
            // BeyondRepair adds nothing to the cap.
            Assert.Equal(cap, Materializer.Instance.maxRepairKits);

            generator.Condition = StationEquipment.ConditionType.BadlyBroken;
            // BroadcastMessage calls OnHit on the generator's object and its children.
            generator.BroadcastMessage("OnHit");
            Assert.Equal(StationEquipment.ConditionType.HorriblyBroken, generator.Condition);
            generator.BroadcastMessage("OnHit");
            // A second hit leaves HorriblyBroken unchanged, so hits never reach BeyondRepair.
            Assert.Equal(StationEquipment.ConditionType.HorriblyBroken, generator.Condition);
        }

        [Fact]
        public void UserActionsAreValidOnlyForTheRightConditionPowerAndKits()
        {
            GameScene scene = Play.Begin();
            Play.MoveToOpenFloor();
            var machine = Play.Place<CloneMachine>("StationEquipment", "CloneMachine", Play.Beside(1, 0));
            Station station = scene.Station;
            var turnOn = new UserActionTurnOn(station, scene.Player, machine);
            var turnOff = new UserActionTurnOff(station, scene.Player, machine);
            var repair = new UserActionRepair(station, scene.Player, machine);

            machine.Condition = StationEquipment.ConditionType.MinorDefects;
            Assert.True(turnOn.IsValid());
            Assert.False(turnOff.IsValid());
            // At this point the machine is off and the player holds no kits.
            Assert.False(repair.IsValid());
            // Station power equal to the machine's requirement is not enough to turn it on.
            station.Power = machine.PowerRequirement;
            Assert.False(turnOn.IsValid());
            station.Power = GameScene.StationPower;
            machine.PowerUp();
            Assert.False(turnOn.IsValid());
            Assert.True(turnOff.IsValid());

            machine.Condition = StationEquipment.ConditionType.Broken;
            // A broken machine cannot be turned off even while powered.
            Assert.False(turnOff.IsValid());
            scene.PlayerController.PickupItem("RepairKit", Play.Here);
            Assert.False(repair.IsValid());
            scene.PlayerController.PickupItem("RepairKit", Play.Here);
            // One kit is not enough; two make repair valid.
            Assert.True(repair.IsValid());
            machine.Condition = StationEquipment.ConditionType.BeyondRepair;
            Assert.False(repair.IsValid());
            Assert.Equal("This equipment is beyond repair!", repair.Description());
        }
    }
}
