// Stand-in for the game engine's input, clock and cursor (UnityEngine.Input, KeyCode, Time, Cursor).
// Not the real engine: the host says which keys are held in the next frame and sets the mouse axes.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { A, C, D, E, S, V, W, Space, Tab, Escape, LeftShift, UpArrow, DownArrow, LeftArrow, RightArrow, Mouse0, Mouse1 }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>Host: holds or lets go of a key (or Mouse0/Mouse1) from the next frame on.</summary>
        public static void Hold(KeyCode key, bool down)
        {
            if (down) held.Add(key);
            else held.Remove(key);
        }

        /// <summary>Host: sets an axis such as "Mouse X", "Mouse Y" or "Mouse ScrollWheel".</summary>
        public static void SetAxis(string name, float value) => axes[name] = value;

        internal static void NextFrame()
        {
            before = now;
            now = new HashSet<KeyCode>(held);
        }

        internal static void Reset()
        {
            held.Clear();
            now.Clear();
            before.Clear();
            axes.Clear();
        }

        public static bool GetKey(KeyCode key) => now.Contains(key);
        public static bool GetKeyDown(KeyCode key) => now.Contains(key) && !before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !now.Contains(key) && before.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        /// <summary>"Horizontal" and "Vertical" come from A/D and S/W or the arrow keys.</summary>
        public static float GetAxis(string axisName)
        {
            if (axisName == "Horizontal") return Pair(KeyCode.D, KeyCode.RightArrow) - Pair(KeyCode.A, KeyCode.LeftArrow);
            if (axisName == "Vertical") return Pair(KeyCode.W, KeyCode.UpArrow) - Pair(KeyCode.S, KeyCode.DownArrow);
            return axes.TryGetValue(axisName, out float v) ? v : 0;
        }

        public static float GetAxisRaw(string axisName) => GetAxis(axisName);

        static float Pair(KeyCode a, KeyCode b) => GetKey(a) || GetKey(b) ? 1 : 0;
    }

    public static class Time
    {
        public static float deltaTime => 0.02f;
        internal static float time => Engine.frame * 0.02f;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }
}
