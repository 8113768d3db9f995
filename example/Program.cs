using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The start: plays Unity's part. Each line of standard input is a key as KeyCode spells it
    /// (LeftShift+UpArrow for two together); after each, it prints what changed on the screen.
    /// </summary>
    public static class Program
    {
        private static readonly List<string> logLines = new List<string>();
        private static readonly Dictionary<UILabel, string> shown = new Dictionary<UILabel, string>();
        private static int soundsShown;

        public static int Main(string[] args)
        {
            int seed = 1;
            int seedAt = Array.IndexOf(args, "--seed");
            if (seedAt >= 0 && (seedAt + 1 >= args.Length || !int.TryParse(args[seedAt + 1], out seed)))
            {
                Console.Error.WriteLine("usage: Example [ship] [--seed N]");
                return 2;
            }
            EngineHost.LogListener = logLines.Add;

            if (args.Length > 0 && args[0] == "ship")
                return RunShips();

            GameScene.Build(seed);
            PrintScreen();
            ForEachKeyLine(keys =>
            {
                GameScene.Key(keys);
                PrintScreen();
            });
            return 0;
        }

        private static int RunShips()
        {
            ShipScene scene = ShipScene.Build();
            ForEachKeyLine(keys =>
            {
                ShipScene.Key(keys);
                foreach (Component ship in new Component[] { scene.Ship2D, scene.Ship3D })
                    Console.WriteLine(ship.name + ": position " + ship.transform.position + " rotation " + ship.transform.rotation);
            });
            return 0;
        }

        /// <summary>Reads standard input to its end; a line that names no key is skipped.</summary>
        private static void ForEachKeyLine(Action<KeyCode[]> play)
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                KeyCode[] keys = ParseKeys(line);
                if (keys != null)
                    play(keys);
            }
        }

        private static KeyCode[] ParseKeys(string line)
        {
            line = line.Trim();
            if (line.Length == 0)
                return null;
            var keys = new List<KeyCode>();
            foreach (string name in line.Split('+'))
            {
                KeyCode key;
                if (!Enum.TryParse(name.Trim(), true, out key))
                {
                    Console.WriteLine("unknown key: " + name.Trim());
                    return null;
                }
                keys.Add(key);
            }
            return keys.ToArray();
        }

        /// <summary>
        /// Each label whose shown text changed (only the added part of a label that grew), the
        /// sounds played and the Debug.Log lines, each once.
        /// </summary>
        private static void PrintScreen()
        {
            var visible = new HashSet<UILabel>(UnityEngine.Object.FindObjectsOfType<UILabel>());
            foreach (UILabel label in shown.Keys.ToList())
                if (!visible.Contains(label))
                    shown[label] = "";
            foreach (UILabel label in visible)
            {
                string before;
                shown.TryGetValue(label, out before);
                before = before ?? "";
                string now = label.text ?? "";
                shown[label] = now;
                if (now == before || now.Length == 0)
                    continue;
                string text = before.Length > 0 && now.StartsWith(before) ? now.Substring(before.Length).TrimStart('\n') : now;
                foreach (string part in Plain(text).Split('\n'))
                    Console.WriteLine(label.name + ": " + part);
            }
            for (; soundsShown < MasterAudio.SoundsPlayed.Count; soundsShown++)
                Console.WriteLine("sound: " + MasterAudio.SoundsPlayed[soundsShown]);
            foreach (string line in logLines)
                Console.WriteLine("debug: " + line);
            logLines.Clear();
        }

        /// <summary>Drops NGUI's colour codes, which the screen shows as colours.</summary>
        private static string Plain(string text)
        {
            return Regex.Replace(text, @"\[([0-9A-Fa-f]{6}|-)\]", "");
        }
    }
}
