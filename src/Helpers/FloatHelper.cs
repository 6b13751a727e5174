/*
 * Parses floats with either comma or dot as the decimal mark.
 */
using System.Globalization;

namespace Assets.Scripts.Helpers
{
    public static class FloatHelper
    {
        public static bool TryParse(string text, out float result)
        {
            result = 0;
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            // Commas become dots, so "3,5" parses as 3.5, but "1,000.5" becomes "1.000.5" and
            // fails.
            return float.TryParse(text.Replace(',', '.'), NumberStyles.Float, CultureInfo.GetCultureInfo("en-US"), out result);
        }
    }
}
