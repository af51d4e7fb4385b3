// Stand-in for the Unity engine's input, written for this project from how its scripts call it; not Unity's
// code. The host holds and releases keys, virtual buttons and axes and sets the mouse position; a press is
// "down" only on the first frame it is seen.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Space, Return, Escape, Tab, CapsLock, LeftShift, RightShift, LeftControl, LeftAlt, Backspace,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Keypad0, Keypad1, Keypad2,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, LeftArrow, RightArrow, Mouse0, Mouse1
    }

    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), before = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; private set; }

        // ---- the host's part ----
        public static void SetKey(KeyCode key, bool down) => Set("key:" + key, down);
        public static void SetButton(string name, bool down) => Set("button:" + name, down);
        public static void SetAxis(string name, float value) => axes[name] = value;
        public static void SetMousePosition(float x, float y) => mousePosition = new Vector3(x, y, 0);
        static void Set(string id, bool down)
        {
            if (down) held.Add(id); else held.Remove(id);
        }
        internal static void EndFrame()
        {
            before.Clear();
            before.UnionWith(held);
        }
        internal static void Reset()
        {
            held.Clear(); before.Clear(); axes.Clear();
            mousePosition = Vector3.zero;
        }

        // ---- what the scripts read ----
        public static bool GetKey(KeyCode key) => held.Contains("key:" + key);
        public static bool GetKeyDown(KeyCode key) => Down("key:" + key);
        public static bool GetKeyUp(KeyCode key) => Up("key:" + key);
        /// <summary>Fire2 also follows the left Alt key, as the input manager's defaults have it.</summary>
        public static bool GetButton(string name) => held.Contains("button:" + name) || name == "Fire2" && GetKey(KeyCode.LeftAlt);
        public static bool GetButtonDown(string name) => Down("button:" + name);
        static bool Down(string id) => held.Contains(id) && !before.Contains(id);
        static bool Up(string id) => !held.Contains(id) && before.Contains(id);

        /// <summary>Horizontal and Vertical also follow WASD and the arrows, as the input manager's defaults do.</summary>
        public static float GetAxisRaw(string name)
        {
            if (axes.TryGetValue(name, out float value) && value != 0) return value;
            if (name == "Horizontal") return Keys(KeyCode.D, KeyCode.RightArrow) - Keys(KeyCode.A, KeyCode.LeftArrow);
            if (name == "Vertical") return Keys(KeyCode.W, KeyCode.UpArrow) - Keys(KeyCode.S, KeyCode.DownArrow);
            return 0;
        }
        public static float GetAxis(string name) => GetAxisRaw(name);
        static float Keys(KeyCode a, KeyCode b) => GetKey(a) || GetKey(b) ? 1 : 0;
    }
}
