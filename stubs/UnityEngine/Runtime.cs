// Stand-in for the Unity engine: Debug, Time, Input and KeyCode.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>To standard error, or to EngineHost.LogListener where the host set one.</summary>
        public static void Log(object message)
        {
            string text = message == null ? "Null" : message.ToString();
            if (EngineHost.LogListener != null)
                EngineHost.LogListener(text);
            else
                Console.Error.WriteLine(text);
        }

        /// <summary>Always to standard error; the host keeps the errors too.</summary>
        public static void LogError(object message)
        {
            string text = message == null ? "Null" : message.ToString();
            EngineHost.Errors.Add(text);
            Console.Error.WriteLine("ERROR: " + text);
        }
    }

    public static class Time
    {
        public static float deltaTime { get { return EngineHost.FrameTime; } }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) { return held.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        /// <summary>The arrow and WASD keys for Horizontal and Vertical, space for Jump: -1, 0 or 1.</summary>
        public static float GetAxis(string axisName)
        {
            // Keys give exactly -1, 0 or 1 at once, as Unity's GetAxisRaw does, whereas Unity's
            // GetAxis ramps toward those values over several frames.
            switch (axisName)
            {
                case "Horizontal":
                    return Axis(KeyCode.RightArrow, KeyCode.D, KeyCode.LeftArrow, KeyCode.A);
                case "Vertical":
                    return Axis(KeyCode.UpArrow, KeyCode.W, KeyCode.DownArrow, KeyCode.S);
                case "Jump":
                    return GetKey(KeyCode.Space) ? 1f : 0f;
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        private static float Axis(KeyCode plus, KeyCode plus2, KeyCode minus, KeyCode minus2)
        {
            float value = 0f;
            if (GetKey(plus) || GetKey(plus2))
                value += 1f;
            if (GetKey(minus) || GetKey(minus2))
                value -= 1f;
            return value;
        }
    }

    /// <summary>
    /// Members are numbered from 0 in this order, unlike Unity's KeyCode, whose members have fixed
    /// values, so a KeyCode cast to int differs.
    /// </summary>
    public enum KeyCode
    {
        None,
        Backspace,
        Tab,
        Return,
        Escape,
        Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        RightShift, LeftShift
    }
}
