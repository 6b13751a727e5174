/*
 * Layout settings for a menu, read from a theme: layout type, background, option groups for each
 * layout, texture and button sizes, zoom values, selection border, reflection and shadow options.
 * WallPageMenuSettings derives from MenuSettings and carries the same grid fields as
 * PageMenuSettings directly, instead of through a nested object.
 */
using Renvetec.Api.Common;

namespace Assets.Scripts.Models
{
    public class MenuSettings
    {
        public MenuCode MenuCode { get; set; }

        public string MenuLayoutType { get; set; }
        public string Background { get; set; }

        public PageMenuSettings PageMenuSettings { get; set; }
        public PerspectiveMenuSettings PerspectiveMenuSettings { get; set; }
        public ScrollMenuSettings ScrollMenuSettings { get; set; }

        public int TextureWidth { get; set; }
        public int TextureHeight { get; set; }
        /// <summary>
        /// ReflectControl also uses ButtonHeight as the height of the reflection and to offset it
        /// downward below the button.
        /// </summary>
        public int ButtonWidth { get; set; }
        public int ButtonHeight { get; set; }
        public float ZoomUnselected { get; set; }
        public float ZoomSelected { get; set; }
        public string ButtonPrefabName { get; set; }
        public bool ForceTitleVisible { get; set; }
        public string SelectionBorderPrefab { get; set; }
        public Thickness SelectionBorderMargin { get; set; }
        public string SelectionBorderPosition { get; set; }
        /// <summary>
        /// If the height is zero or the colour is empty, ReflectControl destroys its reflection
        /// object. The colour is a hex string converted with HexToColor.
        /// </summary>
        public float MirrorEffectHeight { get; set; }
        public string MirrorEffectColor { get; set; }
        public string ButtonShadowPrefab { get; set; }
    }

    public class PageMenuSettings
    {
        public int ColCount { get; set; }
        public int RowCount { get; set; }
        public string HorizontalAlignment { get; set; }
        public string VerticalAlignment { get; set; }
        public Thickness Padding { get; set; }
        public Thickness Margin { get; set; }
    }

    public class PerspectiveMenuSettings
    {
        /// <summary>
        /// These angles and offsets are plain float arrays, so nothing here fixes how many elements
        /// they hold.
        /// </summary>
        public float[] EulerCameraAngle { get; set; }
        public float[] ButtonsOffsets { get; set; }
        public float XSpacingBetweenElements { get; set; }
        public string CurvePrefabName { get; set; }
        public float[] EulerButtonAngle { get; set; }
    }

    public class WallPageMenuSettings : MenuSettings
    {
        public int ColCount { get; set; }
        public int RowCount { get; set; }
        public string HorizontalAlignment { get; set; }
        public string VerticalAlignment { get; set; }
        public Thickness Padding { get; set; }
        public Thickness Margin { get; set; }
    }
}
