// Stands in for the Unity engine: a stand-in-only text dump of the UI on screen (the engine draws nothing).
using System.Collections.Generic;
using System.Linq;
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
        /// enabled Canvas, in tree order, but under a canvas group made transparent (alpha 0). A field shows "[field] " and its text, or its placeholder
        /// text in parentheses when empty, a toggle "[x]" when on and "[ ]" when off. A RawImage that shows a part of a RenderTexture shows
        /// the lines that a camera rendered into that part (see Render). Lines on the selected
        /// object or below it start with "> ", the others with two spaces. A canvas that a camera
        /// renders into a texture, or whose camera is off, is not on screen. Then a "[sound] " line
        /// for each audio source playing a clip: the clip's name and the volume.
        /// </summary>
        public static string Dump()
        {
            var builder = new StringBuilder();
            GameObject selected = EventSystem.current == null ? null : EventSystem.current.currentSelectedGameObject;
            foreach (GameObject root in EngineLoop.SceneRoots)
            {
                DumpObject(builder, root.transform, selected, false, false, new HashSet<Graphic>());
            }

            foreach (AudioSource source in EngineLoop.SceneRoots.SelectMany(r => r.GetComponentsInChildren<AudioSource>()).Where(s => s.isPlaying && s.clip != null))
            {
                builder.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "  [sound] {0}, volume {1}", source.clip.name, source.volume));
            }

            return builder.ToString();
        }

        /// <summary>
        /// What each enabled camera with a target texture draws into it, at the end of a frame:
        /// the lines of every enabled canvas it renders (unless its canvas group makes it transparent), each child of the canvas in the cell of
        /// the canvas's GridLayoutGroup (upper left first, rows filled across the texture's
        /// width), or the whole texture without one.
        /// </summary>
        internal static void Render()
        {
            List<Canvas> canvases = EngineLoop.SceneRoots.SelectMany(r => r.GetComponentsInChildren<Canvas>()).Where(c => c.enabled).ToList();
            foreach (Camera camera in EngineLoop.SceneRoots.SelectMany(r => r.GetComponentsInChildren<Camera>()))
            {
                RenderTexture texture = camera.targetTexture;
                if (!camera.enabled || texture == null)
                {
                    continue;
                }

                texture.m_Drawn.Clear();
                foreach (Canvas canvas in canvases.Where(c => c.worldCamera == camera && c.GetComponents<CanvasGroup>().All(g => !g.enabled || g.alpha > 0f)))
                {
                    GridLayoutGroup grid = canvas.GetComponent<GridLayoutGroup>();
                    if (grid == null)
                    {
                        texture.m_Drawn.Add(new KeyValuePair<Rect, List<string>>(new Rect(0f, 0f, texture.width, texture.height), Lines(canvas.transform)));
                        continue;
                    }

                    Vector2 step = grid.cellSize + grid.spacing;
                    int columns = Mathf.Max(1, Mathf.FloorToInt((texture.width - grid.padding.left - grid.padding.right + grid.spacing.x) / step.x));
                    int index = 0;
                    foreach (Transform cell in canvas.transform)
                    {
                        if (cell.gameObject.activeInHierarchy)
                        {
                            var rect = new Rect(grid.padding.left + (index % columns) * step.x, grid.padding.top + (index / columns) * step.y, grid.cellSize.x, grid.cellSize.y);
                            texture.m_Drawn.Add(new KeyValuePair<Rect, List<string>>(rect, Lines(cell)));
                            index++;
                        }
                    }
                }
            }
        }

        private static List<string> Lines(Transform current)
        {
            var builder = new StringBuilder();
            DumpObject(builder, current, null, true, false, new HashSet<Graphic>());
            return builder.ToString().Split(System.Environment.NewLine).Where(line => line.Length > 0).Select(line => line.Substring(2)).ToList();
        }

        private static void DumpObject(StringBuilder builder, Transform current, GameObject selected, bool inCanvas, bool marked, HashSet<Graphic> fieldParts)
        {
            if (!current.gameObject.activeInHierarchy || current.GetComponents<CanvasGroup>().Any(g => g.enabled && g.alpha <= 0f))
            {
                return;
            }

            Canvas canvas = current.GetComponent<Canvas>();
            Camera camera = canvas == null ? null : canvas.worldCamera;
            if (camera != null && (camera.targetTexture != null || !camera.enabled))
            {
                return;
            }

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

                foreach (Toggle toggle in current.GetComponents<Toggle>().Where(t => t.enabled))
                {
                    builder.Append(prefix).AppendLine(toggle.isOn ? "[x]" : "[ ]");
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

                foreach (RawImage image in current.GetComponents<RawImage>())
                {
                    if (image.enabled && image.texture is RenderTexture texture)
                    {
                        Rect uv = image.uvRect;
                        var center = new Vector2((uv.x + uv.width / 2f) * texture.width, (1f - uv.y - uv.height / 2f) * texture.height);
                        foreach (KeyValuePair<Rect, List<string>> drawn in texture.m_Drawn.Where(d => d.Key.Contains(center)))
                        {
                            drawn.Value.ForEach(line => builder.Append(prefix).AppendLine(line));
                        }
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
