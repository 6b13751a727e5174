/*
 * Formats a number of seconds as clock-style text in three layouts.
 */
using System;

namespace Assets.Scripts.Business
{
    public static class RuntimeToString
    {
        public static string Format(int runtime)
        {
            var time = TimeSpan.FromSeconds(runtime);
            string result = time.Minutes.ToString("00") + ":" + time.Seconds.ToString("00");
            // Hours are added only when nonzero, and Days are not counted: 3725 gives 01:02:05,
            // and 125 gives 02:05.
            if (time.Hours > 0)
            {
                result = time.Hours.ToString("00") + ":" + result;
            }
            return result;
        }

        public static string FormatForMovie(int runtime)
        {
            var time = TimeSpan.FromSeconds(runtime);
            string result = time.Minutes.ToString("00");
            // Days fold into hours and seconds are dropped: 90000 gives 25:00.
            result = (time.Hours + time.Days * 24).ToString("0") + ":" + result;
            return result;
        }

        public static string FormatForTracks(int runtime)
        {
            var time = TimeSpan.FromSeconds(runtime);
            string result = time.Seconds.ToString("00");
            // Hours are dropped and minutes are unpadded: 3725 gives 2:05.
            result = time.Minutes.ToString("0") + ":" + result;
            return result;
        }
    }
}
