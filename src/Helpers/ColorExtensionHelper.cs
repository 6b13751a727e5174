/*
 * Converts Color32 values to and from eight-digit RRGGBBAA hexadecimal text.
 */
using System.Globalization;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public static class ColorExtensionHelper
    {
        /// <summary>
        /// Uses uppercase digits, so Color32(255,128,0,255) gives "FF8000FF".
        /// </summary>
        public static string ColorToHex(this Color32 color)
        {
            string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2") + color.a.ToString("X2");
            return hex;
        }

        /// <summary>
        /// Needs at least eight hex characters with no leading '#'. Shorter text throws
        /// ArgumentOutOfRangeException and non-hex digits throw FormatException.
        /// </summary>
        public static Color32 HexToColor(string hex)
        {
            byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
            byte a = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
            return new Color32(r, g, b, a);
        }
    }
}
