using System;
using System.IO;

namespace Assets.Scripts.Framework
{
    /// <summary>
    /// Path parts for both local paths and stored network paths: '/' and '\' both separate.
    /// </summary>
    public static class PathHelper
    {
        private static readonly char[] Separators = { '/', '\\' };

        /// <summary>
        /// Text after the last separator: "\\nas\Movies\a.mkv" gives "a.mkv".
        /// </summary>
        public static string GetFileName(string path)
        {
            if (path == null)
            {
                return null;
            }

            return path.Substring(path.LastIndexOfAny(Separators) + 1);
        }

        public static string GetFileNameWithoutExtension(string path)
        {
            string fileName = GetFileName(path);
            if (fileName == null)
            {
                return null;
            }

            int dot = fileName.LastIndexOf('.');
            return dot < 0 ? fileName : fileName.Substring(0, dot);
        }

        /// <summary>
        /// Throws when the directory does not exist.
        /// </summary>
        public static bool IsDirectoryHidden(string path)
        {
            return (File.GetAttributes(path) & FileAttributes.Hidden) == FileAttributes.Hidden;
        }

        /// <summary>
        /// Gives the paths unchanged when nothing exists at the local path, else both with the
        /// first free " (n)" added to the name, before a file's extension.
        /// </summary>
        public static void SearchPathNotUse(string contextualPath, string databasePath, bool isDirectory, Action<string, string> onResult)
        {
            string freeContextualPath = contextualPath;
            string freeDatabasePath = databasePath;
            for (int i = 1; File.Exists(freeContextualPath) || Directory.Exists(freeContextualPath); i++)
            {
                string suffix = string.Format(" ({0})", i);
                freeContextualPath = AddToName(contextualPath, suffix, isDirectory);
                freeDatabasePath = AddToName(databasePath, suffix, isDirectory);
            }

            if (onResult != null)
            {
                onResult(freeContextualPath, freeDatabasePath);
            }
        }

        private static string AddToName(string path, string suffix, bool isDirectory)
        {
            path = path.TrimEnd(Separators);
            int dot = isDirectory ? -1 : path.LastIndexOf('.');
            if (dot <= path.LastIndexOfAny(Separators) + 1)
            {
                return path + suffix;
            }

            return path.Insert(dot, suffix);
        }
    }
}
