// Stand-in for UnityEngine.Input (with KeyCode, Touch, TouchPhase): no device, the player feeds it
// through PressKey, SetKey, SetButton, SetAxis, SetMouse, SetTouches and acceleration.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keyboard, mouse, virtual-button, axis and touch state that the player feeds through the
    /// setter methods. BeginFrame compares held keys and buttons with the previous frame to fill
    /// the down and up sets. EndFrame moves one-shot PressKey keys into releaseNext, so they read
    /// as up on the following frame. Mouse buttons are keys counted from Mouse0.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127,
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263,
        Keypad8 = 264, Keypad9 = 265, KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269,
        KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        F13 = 294, F14 = 295, F15 = 296,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310,
        LeftWindows = 311, RightWindows = 312, AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329,
        JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), heldAtFrameStart = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), releaseNext = new HashSet<KeyCode>();
        static readonly HashSet<string> buttons = new HashSet<string>(), buttonsAtFrameStart = new HashSet<string>();
        static readonly HashSet<string> buttonsDown = new HashSet<string>(), buttonsUp = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] touchList = new Touch[0];

        // Feeding (stand-in API for the player and the tests)

        /// <summary>A key press: down (and held) for the rest of this frame, or for the next frame when called between frames; up the frame after.</summary>
        public static void PressKey(KeyCode key) { pressed.Add(key); }
        /// <summary>Holds or releases a key; GetKeyDown/GetKeyUp see the change at the next frame.</summary>
        public static void SetKey(KeyCode key, bool isHeld) { if (isHeld) held.Add(key); else held.Remove(key); }
        public static void SetButton(string buttonName, bool isHeld) { if (isHeld) buttons.Add(buttonName); else buttons.Remove(buttonName); }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        public static void SetTouches(Touch[] touches) { touchList = touches ?? new Touch[0]; }
        /// <summary>Moves the mouse and holds or releases one of its buttons (0 left, 1 right, 2 middle).</summary>
        public static void SetMouse(Vector3 position, int button, bool isHeld)
        {
            mousePosition = position;
            SetKey(KeyCode.Mouse0 + button, isHeld);
        }

        internal static void BeginFrame()
        {
            down.Clear(); up.Clear();
            foreach (var k in held) if (!heldAtFrameStart.Contains(k)) down.Add(k);
            foreach (var k in heldAtFrameStart) if (!held.Contains(k)) up.Add(k);
            foreach (var k in releaseNext) if (!held.Contains(k)) up.Add(k);
            releaseNext.Clear();
            heldAtFrameStart.Clear(); heldAtFrameStart.UnionWith(held);
            buttonsDown.Clear(); buttonsUp.Clear();
            foreach (var b in buttons) if (!buttonsAtFrameStart.Contains(b)) buttonsDown.Add(b);
            foreach (var b in buttonsAtFrameStart) if (!buttons.Contains(b)) buttonsUp.Add(b);
            buttonsAtFrameStart.Clear(); buttonsAtFrameStart.UnionWith(buttons);
        }

        internal static void EndFrame()
        {
            releaseNext.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void Reset()
        {
            held.Clear(); heldAtFrameStart.Clear(); down.Clear(); up.Clear(); pressed.Clear(); releaseNext.Clear();
            buttons.Clear(); buttonsAtFrameStart.Clear(); buttonsDown.Clear(); buttonsUp.Clear();
            axes.Clear();
            touchList = new Touch[0];
            mousePosition = Vector3.zero;
            acceleration = Vector3.zero;
        }

        // Unity's members
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key) || pressed.Contains(key); }
        public static bool GetKey(KeyCode key) { return held.Contains(key) || pressed.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
        public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }
        public static bool anyKey { get { return held.Count > 0 || pressed.Count > 0 || buttons.Count > 0; } }
        public static bool anyKeyDown { get { return down.Count > 0 || pressed.Count > 0 || buttonsDown.Count > 0; } }

        /// <summary>
        /// An axis or button that was never set reads 0 or false here. Unity throws an
        /// ArgumentException for a name not set up in its Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
        /// <summary>
        /// This returns the same value as GetAxis, because no smoothing or gravity is applied here
        /// as in Unity's GetAxis.
        /// </summary>
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
        public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return buttonsDown.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return buttonsUp.Contains(buttonName); }

        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static Vector3 mousePosition { get; set; }
        public static bool mousePresent { get { return false; } }

        public static int touchCount { get { return touchList.Length; } }
        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        public static bool touchSupported { get { return true; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        /// <summary>The device's tilt; settable here in place of a sensor.</summary>
        public static Vector3 acceleration { get; set; }

        static KeyCode KeyFromName(string name)
        {
            if (string.IsNullOrEmpty(name)) return KeyCode.None;
            string n = name.Trim().ToLowerInvariant();
            if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z') return KeyCode.A + (n[0] - 'a');
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
            switch (n)
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "enter": return KeyCode.KeypadEnter;
                case "left shift": return KeyCode.LeftShift;
                case "right shift": return KeyCode.RightShift;
                case "left ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
                case "left alt": return KeyCode.LeftAlt;
                case "right alt": return KeyCode.RightAlt;
                case "page up": return KeyCode.PageUp;
                case "page down": return KeyCode.PageDown;
            }
            if (n.StartsWith("mouse ")) { int b; if (int.TryParse(n.Substring(6), out b)) return KeyCode.Mouse0 + b; }
            KeyCode key;
            if (Enum.TryParse(n.Replace(" ", ""), true, out key)) return key;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }
}
