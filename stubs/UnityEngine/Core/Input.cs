// Stands in for the Unity engine: keyboard, buttons and axes fed by Input.Press; no mouse buttons, no touches.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
        B = 98,
        V = 118,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        F6 = 287,
        F12 = 293,
        JoystickButton0 = 330,
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly Dictionary<string, string[]> Buttons = new Dictionary<string, string[]>
        {
            { "LeftArrow", new[] { "Left" } },
            { "RightArrow", new[] { "Right" } },
            { "UpArrow", new[] { "Up" } },
            { "DownArrow", new[] { "Down" } },
            { "Return", new[] { "Submit" } },
            { "KeypadEnter", new[] { "Submit" } },
            { "Escape", new[] { "Cancel" } },
        };

        private static List<string> queued = new List<string>();
        private static HashSet<string> down = new HashSet<string>();
        private static HashSet<string> up = new HashSet<string>();

        public static bool anyKeyDown => down.Count > 0;

        /// <summary>The single characters pressed this frame.</summary>
        public static string inputString { get; private set; } = string.Empty;

        public static Vector3 mousePosition => Vector3.zero;

        public static Touch[] touches => new Touch[0];

        public static int touchCount => 0;

        /// <summary>
        /// Stand-in feed (not a Unity API): the named button or KeyCode is down during the next frame and up
        /// the frame after. A key also presses the buttons it drives (Return: Submit, Escape: Cancel, arrows: Left, Right, Up, Down).
        /// </summary>
        public static void Press(string name)
        {
            queued.Add(name);
        }

        public static bool GetButton(string buttonName) => down.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => up.Contains(buttonName);
        public static bool GetKey(KeyCode key) => down.Contains(key.ToString());
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
        public static bool GetKeyUp(KeyCode key) => up.Contains(key.ToString());
        public static bool GetMouseButton(int button) => false;

        /// <summary>Horizontal follows Left/Right presses, Vertical follows Up/Down presses; other axes stay at 0.</summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal":
                    return (down.Contains("Right") ? 1f : 0f) - (down.Contains("Left") ? 1f : 0f);
                case "Vertical":
                    return (down.Contains("Up") ? 1f : 0f) - (down.Contains("Down") ? 1f : 0f);
                default:
                    return 0f;
            }
        }

        /// <summary>
        /// Both give the same unsmoothed -1, 0 or 1 here, and an unknown axis or button name gives
        /// 0 or false instead of the ArgumentException Unity throws.
        /// </summary>
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);

        internal static void BeginFrame()
        {
            up = down;
            down = new HashSet<string>();
            foreach (string name in queued)
            {
                down.Add(name);
                if (Buttons.TryGetValue(name, out string[] buttons))
                {
                    down.UnionWith(buttons);
                }
            }

            inputString = string.Concat(queued.Where(n => n.Length == 1));
            queued = new List<string>();
        }
    }

    public class TouchScreenKeyboard
    {
        public enum Status
        {
            Visible = 0,
            Done = 1,
            Canceled = 2,
            LostFocus = 3,
        }

        public string text { get; set; }

        public Status status { get; set; }

        /// <summary>
        /// Open only returns an object whose status stays Visible and whose text changes only when
        /// set; Unity shows an on-screen keyboard where there is one and updates both as the user
        /// types.
        /// </summary>
        public static TouchScreenKeyboard Open(string text) => new TouchScreenKeyboard { text = text, status = Status.Visible };
    }
}
