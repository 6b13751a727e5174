// Stands in for the Unity engine: UnityEngine.UI graphics (state only, nothing is drawn).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Imitates the engine's UI graphics as state holders: Graphic and its subclasses Image,
    /// RawImage and Text, plus CanvasScaler, keep their serialized settings, and nothing is drawn
    /// or laid out.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultUI;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] protected Material m_Material;
        [SerializeField] private bool m_RaycastTarget = true;

        public virtual Color color { get => this.m_Color; set => this.m_Color = value; }

        /// <summary>
        /// The material set, else the default UI material shared by all graphics.
        /// </summary>
        public virtual Material material
        {
            get { return this.m_Material != null ? this.m_Material : s_DefaultUI ??= new Material(Shader.Find("UI/Default")); }
            set { this.m_Material = value; }
        }

        public virtual bool raycastTarget { get => this.m_RaycastTarget; set => this.m_RaycastTarget = value; }
        public RectTransform rectTransform => this.GetComponent<RectTransform>();

        /// <summary>
        /// This stub's body is empty. In Unity it marks the graphic's material for rebuild by the
        /// canvas and runs the registered dirty-material callbacks.
        /// </summary>
        public virtual void SetMaterialDirty()
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        [SerializeField] private Sprite m_Sprite;
        [NonSerialized] private Sprite m_OverrideSprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private bool m_PreserveAspect;
        [SerializeField] private float m_FillAmount = 1f;
        [SerializeField] private float m_PixelsPerUnitMultiplier = 1f;

        public Sprite sprite { get => this.m_Sprite; set => this.m_Sprite = value; }

        /// <summary>
        /// The sprite shown: the override when one is set, else the sprite.
        /// </summary>
        public Sprite overrideSprite
        {
            get { return this.m_OverrideSprite != null ? this.m_OverrideSprite : this.m_Sprite; }
            set { this.m_OverrideSprite = value; }
        }

        public Type type { get => this.m_Type; set => this.m_Type = value; }
        public bool preserveAspect { get => this.m_PreserveAspect; set => this.m_PreserveAspect = value; }
        public float fillAmount { get => this.m_FillAmount; set => this.m_FillAmount = Math.Clamp(value, 0f, 1f); }

        public float pixelsPerUnitMultiplier
        {
            get { return this.m_PixelsPerUnitMultiplier; }
            set { this.m_PixelsPerUnitMultiplier = Math.Max(0.01f, value); }
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        [SerializeField] private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture { get => this.m_Texture; set => this.m_Texture = value; }
        public Rect uvRect { get => this.m_UVRect; set => this.m_UVRect = value; }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] private float m_LineSpacing = 1f;

        /// <summary>
        /// Never null: setting null stores an empty string.
        /// </summary>
        public virtual string text { get => this.m_Text; set => this.m_Text = value ?? string.Empty; }
        public Font font { get => this.m_Font; set => this.m_Font = value; }
        public int fontSize { get => this.m_FontSize; set => this.m_FontSize = value; }
        public FontStyle fontStyle { get => this.m_FontStyle; set => this.m_FontStyle = value; }
        public float lineSpacing { get => this.m_LineSpacing; set => this.m_LineSpacing = value; }

        /// <summary>
        /// No font is rendered: the width is estimated as half the font size per character of the
        /// longest line.
        /// </summary>
        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in this.m_Text.Split('\n'))
                {
                    longest = Math.Max(longest, line.Length);
                }

                return longest * this.m_FontSize * 0.5f;
            }
        }

        /// <summary>
        /// Estimated as one line height (font size times line spacing) per line.
        /// </summary>
        public virtual float preferredHeight => this.m_Text.Split('\n').Length * this.m_FontSize * this.m_LineSpacing;
    }

    /// <summary>
    /// Nothing is drawn, so the raycaster hits nothing; it only keeps its enabled state.
    /// </summary>
    public class GraphicRaycaster : BaseRaycaster
    {
    }

    /// <summary>
    /// This stub only stores these settings. In Unity the scaler applies them to its canvas's scale
    /// factor every frame.
    /// </summary>
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize,
            ScaleWithScreenSize,
            ConstantPhysicalSize
        }

        public enum ScreenMatchMode
        {
            MatchWidthOrHeight = 0,
            Expand = 1,
            Shrink = 2
        }

        public ScaleMode uiScaleMode { get; set; }

        public float scaleFactor { get; set; } = 1f;

        public float referencePixelsPerUnit { get; set; } = 100f;

        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);

        public ScreenMatchMode screenMatchMode { get; set; }
        public float matchWidthOrHeight { get; set; }
    }
}
