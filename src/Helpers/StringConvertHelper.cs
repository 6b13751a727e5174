/*
 * Formats byte counts with a unit and parses fixed-position date strings into DateTime.
 */
using System;

namespace Assets.Scripts.Helpers
{
    public static class StringConvertHelper
    {
        /// <summary>
        /// Divides by 1024 once per unit and stops at the first value not above 1024, truncating:
        /// 1536 bytes gives "1 KB", 1024 bytes stays "1024 B", and anything past 1024 TB still
        /// reads in TB.
        /// </summary>
        public static string BytesToHumanReadablestring(long bytes)
        {
            long tb = 0;
            long gb = 0;
            long mb = 0;
            long kb = 0;
            if (bytes > 1024)
            {
                kb = bytes / 1024;
            }
            else
            {
                return bytes + " B";
            }
            if (kb > 1024)
            {
                mb = kb / 1024;
            }
            else
            {
                return kb + " KB";
            }
            if (mb > 1024)
            {
                gb = mb / 1024;
            }
            else
            {
                return mb + " MB";
            }
            if (gb > 1024)
            {
                tb = gb / 1024;
            }
            else
            {
                return gb + " GB";
            }
            return tb + " TB";
        }

        /// <summary>
        /// Converts a string with format YYYYMMDD (to handle a bit of ISO 8601) to a DateTime, throw an exception if wrong format
        /// </summary>
        /// <param name="s"<param></param>
        /// <returns></returns>
        public static DateTime ToDatetime(this string s)
        {
            // Only the first eight characters are read; non-numeric text makes Convert.ToInt32
            // throw FormatException, and an impossible month or day makes the DateTime constructor
            // throw ArgumentOutOfRangeException.
            if (s.Length < 8)
            {
                throw new Exception("Can't parse to datetime, fomratshould be YYYYMMDD");
            }
            int year = Convert.ToInt32(s.Substring(0,4));
            int month = Convert.ToInt32(s.Substring(4, 2));
            int day = Convert.ToInt32(s.Substring(6, 2));
            return new DateTime(year,month,day);
        }
    }
}
