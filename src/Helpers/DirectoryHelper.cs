/*
 * Wraps file-system queries so that access failures give false, empty arrays or logged errors
 * instead of exceptions, and cleans invalid characters out of paths and names.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using SearchOption = System.IO.SearchOption;

namespace Assets.Scripts.Helpers
{
    public class DirectoryHelper
    {
        /// <summary>
        /// Lazily built set of characters invalid in paths or file names, filled on first use of
        /// Invalids.
        /// </summary>
        private static char[] _invalids;

        /// <summary>
        /// Only tests that the directory exists. An exception, such as a malformed path, gives
        /// false.
        /// </summary>
        public static bool CheckReadAccess(string path)
        {
            try
            {
                return Directory.Exists(path);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Proves write access by creating and then deleting a uniquely named subfolder. A missing
        /// folder or any failure gives false.
        /// </summary>
        public static bool CheckReadWriteAccess(string path)
        {
            try
            {
                if (!Directory.Exists(path))
                    return false;

                var dir = Path.Combine(path, Guid.NewGuid().ToString());
                Directory.CreateDirectory(dir);
                Directory.Delete(dir);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns an empty array, never null, when the listing fails, and the error message is
        /// logged.
        /// </summary>
        public static string[] GetFiles(string folder, string filter)
        {
            string[] files = new string[0];
            try
            {
                files = Directory.GetFiles(folder, filter);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
            }

            return files;
        }

        public static string[] GetFiles(string folder, string filter, SearchOption option)
        {
            string[] files = new string[0];
            try
            {
                files = Directory.GetFiles(folder, filter, option);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
            }
            return files;
        }


        /// <summary>
        /// Same contract as GetFiles: it returns an empty array and logs the message on failure.
        /// </summary>
        public static string[] GetDirectories(string path, string searchPattern, SearchOption searchOption)
        {

            string[] folders = new string[0];
            try
            {
                folders = Directory.GetDirectories(path, searchPattern, searchOption);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
            }
            return folders;
        }
        
        public static string[] GetDrives()
        {
            return Directory.GetLogicalDrives().Select(a => a).ToArray();
        }

        /// <summary>
        /// Keeps the length and replaces each invalid character with '-'. For example, "a/b"
        /// becomes "a-b" because '/' is an invalid file-name character. Null is treated as the text
        /// "[Empty]".
        /// </summary>
        public static string GetValidPathChars(string path)
        {
            if (path == null)
            {
                path = "[Empty]";
            }
            var arr = path.ToCharArray();
            for (int i = 0; i < arr.Length; ++i)
            {
                if (Invalids.Contains(arr[i]))
                {
                    arr[i] = '-';
                }
            }
            return new string(arr);
        }

        /// <summary>
        /// Unites invalid path and file-name characters, so the result is also safe as a single
        /// file name.
        /// </summary>
        private static char[] Invalids
        {
            get
            {
                return _invalids ??
                       (_invalids =
                           Path.GetInvalidPathChars()
                               .Union(Path.GetInvalidFileNameChars())
                               .ToArray());
            }
        }

        /// <summary>
        /// Does the same replacement as GetValidPathChars, but null stays null instead of becoming
        /// "[Empty]".
        /// </summary>
        public static string CleanFilename(string title)
        {
            return title == null ? null : Invalids.Aggregate(title, (current, c) => current.Replace(c, '-'));
        }

        /// <summary>
        /// Strips one trailing directory separator from each side, then compares ignoring case in
        /// the current culture. "x\" and "X" are equal on Windows, while "x\\" and "x" are not.
        /// </summary>
        public static bool AreEquals(string path1, string path2)
        {
            if (path1 == null || path2 == null)
            {
                return false;
            }
            try
            {
                if (path1.EndsWith(Path.DirectorySeparatorChar.ToString(CultureInfo.InvariantCulture)))
                {
                    path1 = path1.Substring(0, path1.Length - 1);
                }
                if (path2.EndsWith(Path.DirectorySeparatorChar.ToString(CultureInfo.InvariantCulture)))
                {
                    path2 = path2.Substring(0, path2.Length - 1);
                }
                return path1.Equals(path2, StringComparison.CurrentCultureIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike the other helpers this can throw when the directory is missing. It counts only
        /// files, so a folder holding only subfolders is reported empty.
        /// </summary>
        public static bool IsEmpty(string directory)
        {
            return !Directory.GetFiles(directory).Any();
        }
    }
}
