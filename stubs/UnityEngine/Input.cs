// Stand-in for the Unity engine (UnityEngine): Input, Touch, TouchPhase, KeyCode.
// The host has no input device: nothing is pressed unless a test sets it through the Set… methods.
// "Down" and "Up" hold for the frame (Time.frameCount) in which the state was set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Insert = 277, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public static class Input
    {
        static readonly Dictionary<KeyCode, (bool down, int frame)> keys = new Dictionary<KeyCode, (bool, int)>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] touchList = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount => touchList.Length;
        public static Touch[] touches => (Touch[])touchList.Clone();
        public static Touch GetTouch(int index) => touchList[index];

        /// <summary>
        /// An axis name that was never set gives 0 in this stub; Unity throws an ArgumentException
        /// for an axis that is not set up in the input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
        /// <summary>
        /// This stub gives only -1, 0 or 1, the sign of the set value; in Unity, the raw value of
        /// an analog axis such as a joystick can lie between these.
        /// </summary>
        public static float GetAxisRaw(string axisName) => Math.Sign(GetAxis(axisName));

        public static bool GetKey(KeyCode key) => keys.TryGetValue(key, out var k) && k.down;
        public static bool GetKeyDown(KeyCode key) => keys.TryGetValue(key, out var k) && k.down && k.frame == Time.frameCount;
        public static bool GetKeyUp(KeyCode key) => keys.TryGetValue(key, out var k) && !k.down && k.frame == Time.frameCount;
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static bool anyKey { get { foreach (var k in keys.Values) if (k.down) return true; return false; } }

        public static void SetKey(KeyCode key, bool down)
        {
            if (GetKey(key) != down) keys[key] = (down, Time.frameCount);
        }
        public static void SetMouseButton(int button, bool down) => SetKey(KeyCode.Mouse0 + button, down);
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void SetTouches(params Touch[] current) => touchList = current != null ? (Touch[])current.Clone() : new Touch[0];
        public static void ResetInputAxes() { keys.Clear(); axes.Clear(); touchList = new Touch[0]; }
    }
}
