/*
 * Converts free-form runtime text such as "1h 30m" into whole seconds. It returns null for null
 * input, unparseable numbers, or a total under one second. Each number with an h, m, s or ms
 * suffix adds to a running total. A bare number takes the unit one step below the previous suffix.
 * A text that is only an integer is read as minutes.
 */
using System;
using System.Text.RegularExpressions;

namespace Assets.Scripts.Framework
{
    public static class ParseRuntime
    {
        public static int? ParseRun(string runtime)
        {
            if (runtime == null)
                return null;

            TimeSpan time = new TimeSpan();
            try
            {
                string last = null;
                // Each match is digits followed by any run of unit letters. A suffix outside h, m,
                // s and ms (such as "hm") goes to the default branch, like a bare number.
                for (Match m = Regex.Match(runtime, @"([0-9]+)\s*([hHmMsS]*)"); m.Success; m = m.NextMatch())
                {
                    switch (m.Result("$2").ToLowerInvariant())
                    {
                        case "h":
                            time += TimeSpan.FromHours(int.Parse(m.Result("$1")));
                            last = "h";
                            break;

                        case "m":
                            time += TimeSpan.FromMinutes(int.Parse(m.Result("$1")));
                            last = "m";
                            break;

                        case "s":
                            time += TimeSpan.FromSeconds(int.Parse(m.Result("$1")));
                            last = "s";
                            break;

                        case "ms":
                            time += TimeSpan.FromMilliseconds(int.Parse(m.Result("$1")));
                            last = "ms";
                            break;
                        // A bare number after a unit steps down one unit: "1h30" gives 3600 plus
                        // 30 minutes, so 5400 seconds. Steps chain h to m to s to ms. A bare
                        // number first, or after ms, adds nothing.
                        default:
                            if (last != null)
                                switch (last)
                                {
                                    case "h":
                                       time += TimeSpan.FromMinutes(int.Parse(m.Result("$1")));
                                        last = "m";
                                        break;
                                    case "m":
                                        time += TimeSpan.FromSeconds(int.Parse(m.Result("$1")));
                                        last = "s";
                                        break;
                                    case "s":
                                        time += TimeSpan.FromMilliseconds(int.Parse(m.Result("$1")));
                                        last = null;
                                        break;
                                    default:
                                        last = null;
                                        break;
                                }
                            break;
                    }
                }
                int rt;
                // Used only when nothing was added and the whole text is an integer: "90" becomes
                // 90 minutes, so 5400 seconds.
                if (time == TimeSpan.Zero && int.TryParse(runtime, out rt))
                {
                    time += TimeSpan.FromMinutes(rt);
                }
            }
            catch (Exception)
            {
                return null;
            }

            // Fractions of a second are dropped, so "500ms" gives 0 and therefore null.
            var ret = (int)time.TotalSeconds;
            return (ret == 0) ? (int?)null : ret;
        }
    }
}
