// A plain stand-in for the Unity engine: input, set by the host and the tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, LeftShift, RightShift, LeftControl, RightControl,
        LeftAlt, RightAlt, LeftCommand, RightCommand, UpArrow, DownArrow, LeftArrow, RightArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Mouse0, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
        static HashSet<KeyCode> now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        static Vector3 pointer, pointerBefore;
        static Vector2 nextScroll;

        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta { get; private set; }
        public static Touch[] touches => new Touch[0];

        // The host's side: what is held now, where the pointer is, and one frame of wheel
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key)) pressed.Add(key);
            else if (!down) held.Remove(key);
        }

        public static void SetMousePosition(float x, float y) => pointer = new Vector3(x, y, 0);

        public static void Scroll(float dy) => nextScroll = new Vector2(0, dy);

        internal static void Reset()
        {
            held.Clear();
            pressed.Clear();
            now.Clear();
            before.Clear();
            pointer = pointerBefore = mousePosition = Vector3.zero;
            nextScroll = mouseScrollDelta = Vector2.zero;
            Cursor.lockState = CursorLockMode.None;
        }

        // Takes this frame's state: Down and Up hold only in the frame the state changed
        internal static void NextFrame()
        {
            before = now;
            before.ExceptWith(pressed); // let go and pressed again since the last frame: a new press
            pressed.Clear();
            now = new HashSet<KeyCode>(held);
            pointerBefore = mousePosition;
            mousePosition = pointer;
            mouseScrollDelta = nextScroll;
            nextScroll = Vector2.zero;
        }

        public static bool GetKey(KeyCode key) => now.Contains(key);

        public static bool GetKeyDown(KeyCode key) => now.Contains(key) && !before.Contains(key);

        public static bool GetKeyUp(KeyCode key) => !now.Contains(key) && before.Contains(key);

        public static bool GetKey(string name) => GetKey(Parse(name));

        static KeyCode Parse(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name.Replace(" ", ""), true);

        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);

        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        public static float GetAxisRaw(string axis)
        {
            Vector3 moved = mousePosition - pointerBefore;
            if (axis == "Mouse X") return moved.x * 0.1f;
            if (axis == "Mouse Y") return moved.y * 0.1f;
            return 0;
        }
    }
}
