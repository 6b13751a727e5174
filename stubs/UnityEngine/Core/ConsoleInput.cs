// Stands in for the Unity engine: the player's keyboard, read as lines of standard input (not a Unity API).
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Reads standard input on a background thread, one line at a time. A line names a button or key
    /// that Input.Press takes (Submit, Cancel, Options, Up, Down, Left, Right, Play, Return, Escape, ...),
    /// or is "type &lt;text&gt;", whose characters are typed in one frame (Input.inputString); "Backspace"
    /// also types the backspace character, which deletes the last one of the focused field; "click
    /// &lt;name&gt;" clicks the object of that name with the pointer (for buttons that show no text);
    /// "send &lt;object&gt; &lt;method&gt; &lt;argument&gt;" sends a message as the host's UnitySendMessage does. A
    /// blank line presses nothing.
    /// </summary>
    public static class ConsoleInput
    {
        private const string TypePrefix = "type ";
        private const string ClickPrefix = "click ";
        private const string SendPrefix = "send ";
        private static readonly BlockingCollection<string> Lines = new BlockingCollection<string>();
        private static Thread reader;

        /// <summary>True once standard input has ended and every line read was taken.</summary>
        public static bool Ended => Lines.IsCompleted;

        public static void Start()
        {
            if (reader == null)
            {
                reader = new Thread(Read) { IsBackground = true, Name = "ConsoleInput" };
                reader.Start();
            }
        }

        public static bool TryTake(out string line) => Lines.TryTake(out line);

        /// <summary>Presses what the line names, for the next frame.</summary>
        public static void Apply(string line)
        {
            if (line.StartsWith(TypePrefix, StringComparison.Ordinal))
            {
                foreach (char c in line.Substring(TypePrefix.Length))
                {
                    Input.Press(c.ToString());
                }
            }
            else if (line.StartsWith(ClickPrefix, StringComparison.Ordinal))
            {
                Click(line.Substring(ClickPrefix.Length).Trim());
            }
            else if (line.StartsWith(SendPrefix, StringComparison.Ordinal))
            {
                Send(line.Substring(SendPrefix.Length).Trim().Split(' ', 3));
            }
            else if (line.Trim() == "Backspace")
            {
                Input.Press("Backspace");
                Input.Press("\b");
            }
            else if (line.Trim().Length > 0)
            {
                Input.Press(line.Trim());
            }
        }

        /// <summary>
        /// What a left click does on the first active object of that name: the pointer enters,
        /// goes down, up, and clicks, each event to the first object up from it that handles it.
        /// </summary>
        private static void Click(string name)
        {
            GameObject target = Find(name);
            if (target == null || EventSystems.EventSystem.current == null)
            {
                return;
            }

            var pointer = new EventSystems.PointerEventData(EventSystems.EventSystem.current) { button = EventSystems.PointerEventData.InputButton.Left };
            EventSystems.ExecuteEvents.ExecuteHierarchy(target, pointer, EventSystems.ExecuteEvents.pointerEnterHandler);
            EventSystems.ExecuteEvents.ExecuteHierarchy(target, pointer, EventSystems.ExecuteEvents.pointerDownHandler);
            EventSystems.ExecuteEvents.ExecuteHierarchy(target, pointer, EventSystems.ExecuteEvents.pointerUpHandler);
            EventSystems.ExecuteEvents.ExecuteHierarchy(target, pointer, EventSystems.ExecuteEvents.pointerClickHandler);
        }

        /// <summary>
        /// What the host's UnitySendMessage(object, method, argument) does: each script of the first
        /// active object of that name whose method of that name takes a string gets it, with the argument
        /// (empty if none).
        /// </summary>
        private static void Send(string[] words)
        {
            GameObject target = Find(words[0]);
            if (target == null || words.Length < 2)
            {
                return;
            }

            foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>())
            {
                if (Engine.FindMethod(script.GetType(), words[1], 1)?.GetParameters()[0].ParameterType == typeof(string))
                {
                    Engine.Call(script, words[1], words.Length > 2 ? words[2] : string.Empty);
                }
            }
        }

        private static GameObject Find(string name)
        {
            return EngineLoop.SceneRoots.SelectMany(root => root.GetComponentsInChildren<Transform>())
                .Select(transform => transform.gameObject).FirstOrDefault(go => go.name == name);
        }

        private static void Read()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                Lines.Add(line);
            }

            Lines.CompleteAdding();
        }
    }
}
