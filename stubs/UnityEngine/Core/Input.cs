// Stand-in for Unity's UnityEngine.Input, KeyCode, Touch and TouchPhase (engine not available here); fed by the player and tests.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class Input
    {
        static readonly HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>(), s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        static readonly bool[] s_Button = new bool[3], s_ButtonNext = new bool[3], s_ButtonDown = new bool[3], s_ButtonUp = new bool[3];
        static readonly Dictionary<string, float> s_AxisNext = new Dictionary<string, float>(), s_Axis = new Dictionary<string, float>();

        /// <summary>
        /// Settable here so the player and tests can drive it; Unity's Input.mousePosition is
        /// read-only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
        public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && s_Button[button]; }
        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && s_ButtonDown[button]; }
        public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && s_ButtonUp[button]; }
        /// <summary>
        /// An axis that was never set reads 0 here, where Unity throws an ArgumentException for an
        /// axis that is not set up in the Input Manager; values also switch at once, with no
        /// smoothing toward the target.
        /// </summary>
        public static float GetAxis(string axisName) { return s_Axis.TryGetValue(axisName, out float v) ? v : 0f; }
        // no touch screen here
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        /// <summary>Stand-in driver: the key is down during the next frame and up the frame after.</summary>
        public static void PressKey(KeyCode key) { s_Pressed.Add(key); }
        /// <summary>Stand-in driver: press or release a mouse button; the Down/Up edge shows during the next frame.</summary>
        public static void SetMouseButton(int button, bool down) { s_ButtonNext[button] = down; }
        /// <summary>Stand-in driver: the axis has this value during the next frame.</summary>
        public static void SetAxis(string name, float value) { s_AxisNext[name] = value; }

        internal static void BeginFrame()
        {
            s_Down.Clear(); s_Up.Clear();
            s_Up.UnionWith(s_Held);
            s_Held.Clear();
            s_Down.UnionWith(s_Pressed); s_Held.UnionWith(s_Pressed);
            s_Up.ExceptWith(s_Held);
            s_Pressed.Clear();
            for (int i = 0; i < 3; i++)
            {
                s_ButtonDown[i] = s_ButtonNext[i] && !s_Button[i];
                s_ButtonUp[i] = !s_ButtonNext[i] && s_Button[i];
                s_Button[i] = s_ButtonNext[i];
            }
            s_Axis.Clear();
            foreach (var kv in s_AxisNext) s_Axis[kv.Key] = kv.Value;
            s_AxisNext.Clear();
        }

        internal static void ResetAll()
        {
            s_Pressed.Clear(); s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); s_Axis.Clear(); s_AxisNext.Clear();
            for (int i = 0; i < 3; i++) s_Button[i] = s_ButtonNext[i] = s_ButtonDown[i] = s_ButtonUp[i] = false;
            mousePosition = Vector3.zero;
        }
    }
}
