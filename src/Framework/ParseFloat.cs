/*
 * Parses a string as a float with invariant culture and any number style, and throws on invalid
 * input.
 */
using System.Globalization;

namespace Assets.Scripts.Framework
{
    public static class ParseFloat
    {
        public static float Compute(this string toParse)
        {
            return float.Parse(toParse, NumberStyles.Any, CultureInfo.InvariantCulture); ;
        }
    }
}
