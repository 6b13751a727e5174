// Stands in for the Unity engine: a stand-in-only text dump of the UI on screen (the engine draws nothing).
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Reads what the screen would show, since nothing is drawn.
    /// </summary>
    public static class ScreenText
    {
        /// <summary>
        /// One line per enabled Text, InputField and TextMeshProUGUI on an active object under an
        /// enabled Canvas, in tree order. A field shows "[field] " and its text, or its placeholder
        /// text in parentheses when empty. Lines on the selected object or below it start with
        /// "> ", the others with two spaces.
        /// </summary>
        public static string Dump()
        {
            var builder = new StringBuilder();
            GameObject selected = EventSystem.current == null ? null : EventSystem.current.currentSelectedGameObject;
            foreach (GameObject root in EngineLoop.SceneRoots)
            {
                DumpObject(builder, root.transform, selected, false, false, new HashSet<Graphic>());
            }

            return builder.ToString();
        }

        private static void DumpObject(StringBuilder builder, Transform current, GameObject selected, bool inCanvas, bool marked, HashSet<Graphic> fieldParts)
        {
            if (!current.gameObject.activeInHierarchy)
            {
                return;
            }

            Canvas canvas = current.GetComponent<Canvas>();
            inCanvas |= canvas != null && canvas.enabled;
            marked |= selected != null && current.gameObject == selected;
            if (inCanvas)
            {
                string prefix = marked ? "> " : "  ";
                foreach (InputField field in current.GetComponents<InputField>())
                {
                    if (!field.enabled)
                    {
                        continue;
                    }

                    fieldParts.Add(field.textComponent);
                    fieldParts.Add(field.placeholder);
                    string placeholder = field.placeholder is Text text ? text.text : field.placeholder is TMP_Text proText ? proText.text : string.Empty;
                    builder.Append(prefix).Append("[field] ").AppendLine(string.IsNullOrEmpty(field.text) ? "(" + placeholder + ")" : field.text);
                }

                foreach (Text text in current.GetComponents<Text>())
                {
                    if (text.enabled && !fieldParts.Contains(text))
                    {
                        builder.Append(prefix).AppendLine(text.text);
                    }
                }

                foreach (TextMeshProUGUI text in current.GetComponents<TextMeshProUGUI>())
                {
                    if (text.enabled && !fieldParts.Contains(text))
                    {
                        builder.Append(prefix).AppendLine(text.text);
                    }
                }
            }

            for (int i = 0; i < current.childCount; i++)
            {
                DumpObject(builder, current.GetChild(i), selected, inCanvas, marked, fieldParts);
            }
        }
    }
}
