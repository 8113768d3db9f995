// Stand-in for the Unity engine: the host's side of it, which Unity's player would be. The start
// and the tests use it to run frames, press keys and clear the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>The length of one frame in seconds.</summary>
        public static float FrameTime = 0.05f;

        /// <summary>Receives Debug.Log lines instead of standard error when set.</summary>
        public static Action<string> LogListener;

        /// <summary>Every Debug.LogError line and every exception a script threw.</summary>
        public static readonly List<string> Errors = new List<string>();

        /// <summary>Runs frames: Start where due, FixedUpdate, Update, coroutines and late destruction.</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                Scene.Frame();
                Input.down.Clear();
                Input.up.Clear();
            }
        }

        /// <summary>The keys go down for the next frame and stay held until released.</summary>
        public static void Press(params KeyCode[] keys)
        {
            foreach (KeyCode key in keys)
                if (Input.held.Add(key))
                    Input.down.Add(key);
        }

        /// <summary>The keys come up in the next frame.</summary>
        public static void Release(params KeyCode[] keys)
        {
            foreach (KeyCode key in keys)
                if (Input.held.Remove(key))
                    Input.up.Add(key);
        }

        /// <summary>Destroys every object in the scene and forgets the keys and the errors.</summary>
        public static void Clear()
        {
            Scene.Clear();
            Input.held.Clear();
            Input.down.Clear();
            Input.up.Clear();
            Errors.Clear();
        }
    }
}
