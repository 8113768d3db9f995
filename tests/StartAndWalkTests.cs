/*
 * Drives a generated station through key presses and the player controller, then checks the
 * player's cell, the turn count, on-screen texts, field of view and the camera. GameScene.Key
 * feeds input; Play reads back position, turn and labels. Facts that move the player directly use
 * MoveToCell, which places the player without a key press. Blocking, movement and sight are all
 * judged from the player's cell afterwards.
 */
using System.Linq;
using Example;
using ProD;
using RL;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartAndWalkTests
    {
        [Fact]
        public void TheStationIsGeneratedAndReturnWakesThePlayerBesideTheCloneMachine()
        {
            GameScene scene = GameScene.Build(Play.Seed);
            Assert.True(GUIManager.Instance.IsMainMenu);
            Assert.True(Play.Shown(scene, "MainMenu"));
            Room room = MethodLibrary.GetRoomAt(Play.Map, Play.Here);
            Assert.Equal(Room.RoomCategory.CloningRoom, room.Category);
            // The starting cell has a clone machine among its eight neighbours.
            Assert.Contains(MethodLibrary.FindNeighbourCells(Play.Map, Play.Here.x, Play.Here.y, true),
                c => Materializer.prefabsMap[c.x, c.y].GetComponentInChildren<CloneMachine>() != null);

            GameScene.Key(KeyCode.Return);

            Assert.False(GUIManager.Instance.IsMainMenu);
            Assert.False(Play.Shown(scene, "MainMenu"));
            // Return closes the main menu and starts the log with the waking line, with no engine
            // errors logged.
            Assert.StartsWith("I squint, what a terrible light", Play.Text(scene, "Log"));
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void TheSpawnSkipsACellBesideTheCloneMachineThatADoorOrFurnitureBlocks()
        {
            // On seed 20 a Path cell beside the clone machine holds a door.
            GameScene scene = Play.Begin(20);

            Assert.Empty(EngineHost.Errors);
            Assert.StartsWith("I squint, what a terrible light", Play.Text(scene, "Log"));
            // The spawn cell chosen on that seed is free, not the door cell.
            Assert.True(Play.IsFree(Play.Cell(Play.Here.x, Play.Here.y)));
        }

        [Fact]
        public void EachMoveKeyTakesOneStepAndOneTurn()
        {
            // Each entry lists keys pressed together and the expected step, with y growing upward.
            // Arrows, keypad and letters each reach the straight and diagonal moves. With shift
            // held, an arrow steps one diagonal clockwise of its own direction: up gives (1,1),
            // right (1,-1), down (-1,-1), left (-1,1). X and Keypad5 stay in place but still use a
            // turn.
            var moves = new (KeyCode[] keys, int dx, int dy)[]
            {
                (new[] { KeyCode.UpArrow }, 0, 1), (new[] { KeyCode.Keypad8 }, 0, 1), (new[] { KeyCode.K }, 0, 1),
                (new[] { KeyCode.DownArrow }, 0, -1), (new[] { KeyCode.Keypad2 }, 0, -1), (new[] { KeyCode.J }, 0, -1),
                (new[] { KeyCode.LeftArrow }, -1, 0), (new[] { KeyCode.Keypad4 }, -1, 0), (new[] { KeyCode.H }, -1, 0),
                (new[] { KeyCode.RightArrow }, 1, 0), (new[] { KeyCode.Keypad6 }, 1, 0), (new[] { KeyCode.L }, 1, 0),
                (new[] { KeyCode.LeftShift, KeyCode.UpArrow }, 1, 1), (new[] { KeyCode.Keypad9 }, 1, 1), (new[] { KeyCode.U }, 1, 1),
                (new[] { KeyCode.LeftShift, KeyCode.LeftArrow }, -1, 1), (new[] { KeyCode.Keypad7 }, -1, 1), (new[] { KeyCode.Y }, -1, 1),
                (new[] { KeyCode.RightShift, KeyCode.RightArrow }, 1, -1), (new[] { KeyCode.Keypad3 }, 1, -1), (new[] { KeyCode.N }, 1, -1),
                (new[] { KeyCode.LeftShift, KeyCode.DownArrow }, -1, -1), (new[] { KeyCode.Keypad1 }, -1, -1), (new[] { KeyCode.B }, -1, -1),
                (new[] { KeyCode.X }, 0, 0), (new[] { KeyCode.Keypad5 }, 0, 0),
            };
            GameScene scene = Play.Begin();
            foreach (var move in moves)
            {
                // Each key starts from fresh open floor, so earlier moves cannot leave the player
                // against a wall.
                Cell start = Play.MoveToOpenFloor();
                long turn = Play.Turn;

                GameScene.Key(move.keys);

                Assert.Equal(new Address(start.x + move.dx, start.y + move.dy), Play.Here);
                Assert.Equal(turn + 1, Play.Turn);
                // The Turn label shows the new count as text.
                Assert.Equal((turn + 1).ToString(), Play.Text(scene, "Turn"));
            }
        }

        [Fact]
        public void WallsAndFurnitureBlockWithoutTakingATurn()
        {
            Play.Begin();
            Cell start = Play.MoveToOpenFloor();
            Play.Place("Armory", "Table", Play.Beside(1, 0));
            long turn = Play.Turn;

            GameScene.Key(KeyCode.RightArrow);

            Assert.Equal(start.address, Play.Here);
            // y + 1 is the cell above, which the up arrow below would enter.
            Cell byWall = Play.Map.Rooms.SelectMany(r => r.GetCellsInRoom(Play.Map)).First(c => Play.IsFree(c) && Play.Cell(c.x, c.y + 1).type == "Wall");
            // MoveToCell places the player without a key, so the turn is read again afterwards.
            Manager.Instance.playerController.MoveToCell(byWall);
            turn = Play.Turn;

            GameScene.Key(KeyCode.UpArrow);

            Assert.Equal(byWall.address, Play.Here);
            // Bumping a wall leaves both the cell and the turn count unchanged.
            Assert.Equal(turn, Play.Turn);
        }

        [Fact]
        public void TheTitleNamesTheRoomOrTheCorridorAndTheCameraFollows()
        {
            GameScene scene = Play.Begin();
            // A corridor is taken as a Path cell that belongs to no room.
            Cell corridor = Play.Map.cellsOnMap.Cast<Cell>().First(c => c.type == "Path" && MethodLibrary.GetRoomAt(Play.Map, c.address) == null);
            Room room = Play.Map.Rooms.First(r => r.Category == Room.RoomCategory.EngineRoom);
            Cell inRoom = room.GetCellsInRoom(Play.Map).First(Play.IsFree);

            Manager.Instance.playerController.MoveToCell(corridor);
            Assert.Equal("In a Corridor", Play.Text(scene, "Title"));
            Manager.Instance.playerController.MoveToCell(inRoom);
            Assert.Equal("Engine Room", Play.Text(scene, "Title"));

            Vector3 player = scene.PlayerController.transform.position;
            Vector3 camera = scene.Camera.transform.position;
            // The camera sits over the player on the x-z plane, at a fixed height
            // GameScene.CameraHeight.
            Assert.Equal((player.x, player.z, GameScene.CameraHeight), (camera.x, camera.z, camera.y));
        }

        [Fact]
        public void TheFieldOfViewMemorizesWhatIsSeenAndAWallHidesWhatIsBehindIt()
        {
            Play.Begin();
            // A floor cell below a straight stretch of wall, with a walkable cell beyond the wall.
            Cell byWall = Play.Map.cellsOnMap.Cast<Cell>().First(c => Play.IsFree(c)
                && new[] { -1, 0, 1 }.All(dx => Play.Cell(c.x + dx, c.y + 1).type == "Wall")
                && Play.Cell(c.x, c.y + 2) != null && Play.Cell(c.x, c.y + 2).type != "Wall");
            Manager.Instance.playerController.MoveToCell(byWall);
            Cell wall = Play.Cell(byWall.x, byWall.y + 1);
            Cell behind = Play.Cell(byWall.x, byWall.y + 2);

            // The wall itself is seen and remembered, but the walkable cell beyond it is not seen.
            Assert.True(wall.inSight && wall.memorized);
            Assert.False(behind.inSight);

            // A free cell more than 30 straight steps away, where the test expects the wall to be
            // out of view.
            Cell far = Play.Map.cellsOnMap.Cast<Cell>().First(c => Play.IsFree(c) && System.Math.Abs(c.x - byWall.x) + System.Math.Abs(c.y - byWall.y) > 30);
            Manager.Instance.playerController.MoveToCell(far);

            Assert.False(wall.inSight);
            // Leaving sight keeps a cell memorized.
            Assert.True(wall.memorized);
        }
    }
}
