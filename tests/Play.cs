using System.Linq;
using Example;
using ProD;
using RL;
using UnityEngine;
using Xunit;

// The scene is one, as in Unity: tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Plays the start's scene through the engine stand-in's host, and reads what the game shows.
    /// </summary>
    internal static class Play
    {
        public const int Seed = 1;

        /// <summary>The start's scene, past the main menu.</summary>
        public static GameScene Begin(int seed = Seed)
        {
            GameScene scene = GameScene.Build(seed);
            GameScene.Key(KeyCode.Return);
            return scene;
        }

        public static Map Map { get { return Manager.Instance.playerController.CurrentMap; } }

        public static Address Here { get { return Manager.Instance.playerController.CurrentAddress; } }

        public static Cell Cell(int x, int y) { return Map.GetCell(x, y); }

        public static Cell Beside(int dx, int dy) { return Cell(Here.x + dx, Here.y + dy); }

        /// <summary>A floor cell with nothing on it.</summary>
        public static bool IsFree(Cell cell)
        {
            if (cell == null || cell.type != "Path")
                return false;
            GameObject tile = Materializer.prefabsMap[cell.x, cell.y];
            return tile.GetComponentInChildren<Bumpable>() == null && tile.GetComponentInChildren<UsableItem>() == null;
        }

        /// <summary>Moves the player, through the game's own move, to a room cell with free cells all around it.</summary>
        public static Cell MoveToOpenFloor(int reach = 1)
        {
            Cell open = Map.Rooms.SelectMany(r => r.GetCellsInRoom(Map))
                .First(c => Enumerable.Range(-reach, 2 * reach + 1).All(dx => Enumerable.Range(-reach, 2 * reach + 1).All(dy => IsFree(Cell(c.x + dx, c.y + dy)))));
            Assert.True(Manager.Instance.playerController.MoveToCell(open));
            return open;
        }

        /// <summary>Puts a prefab on a cell with the game's Materializer and lets its Start run.</summary>
        public static GameObject Place(string folder, string name, Cell cell)
        {
            GameObject placed = Materializer.Instance.PlacePrefab(Map, cell.address, name, "Oryx Theme", folder);
            EngineHost.Step();
            return placed;
        }

        public static T Place<T>(string folder, string name, Cell cell) where T : class
        {
            return Place(folder, name, cell).GetComponent<T>();
        }

        /// <summary>Places a machine and puts it in working order, whatever condition its Start rolled.</summary>
        public static T PlaceWorking<T>(string folder, string name, Cell cell) where T : StationEquipment
        {
            T machine = Place<T>(folder, name, cell);
            machine.Condition = StationEquipment.ConditionType.Working;
            return machine;
        }

        public static string Text(GameScene scene, string label) { return scene.Labels[label].text; }

        public static bool Shown(GameScene scene, string label) { return scene.Labels[label].gameObject.activeInHierarchy; }

        /// <summary>The log's newest line.</summary>
        public static string LastLog(GameScene scene) { return Text(scene, "Log").Split('\n').Last(); }

        /// <summary>The option labels that a dialog's table holds now.</summary>
        public static string[] Options(string table)
        {
            return GameObject.Find(table).GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
        }

        public static int TotalOxygen()
        {
            return Map.cellsOnMap.Cast<Cell>().Where(Map.IsWalkable).Sum(c => c.oxygen);
        }

        public static void SetOxygen(int oxygen)
        {
            foreach (Cell cell in Map.cellsOnMap.Cast<Cell>().Where(Map.IsWalkable))
                cell.oxygen = oxygen;
        }

        public static long Turn { get { return TurnManager.Instance.turn; } }

        public static void Wait(int turns = 1)
        {
            for (int i = 0; i < turns; i++)
                GameScene.Key(KeyCode.X);
        }
    }
}
