/*
 * Resolves and prepares the application's storage locations under the platform's persistent data
 * folder. A static constructor runs once on first use: it first moves data from an older folder
 * location into the current one, then creates the root and each subfolder and records their paths
 * in properties only it can set. The remaining members just combine strings with those roots, for
 * per-language, per-account and per-collection files and for tool folders, and create nothing on
 * disk; DeleteAllFilesInsideFolder empties a folder while keeping it.
 */
using System;
using System.IO;
using UnityEngine;

namespace Assets.Scripts.Business
{
    internal static class BusinessPath
    {
        private static string _zappitiPersistentDataPath;

        /// <summary>
        /// Derived by a text replace of one folder name in the current path; when the path lacks
        /// that name the result equals the current path, which the migration treats as nothing to
        /// do.
        /// </summary>
        private static string OldZappitiPersistentDataPath
        {
            get
            {
                return ZappitiPersistentDataPath.Replace(@"Zappiti Video", @"Zappiti");
            }
        }

        /// <summary>
        /// Computed once and cached; backslashes become forward slashes, e.g. C:\Data\App becomes
        /// C:/Data/App.
        /// </summary>
        public static string ZappitiPersistentDataPath
        {
            get
            {
                if (_zappitiPersistentDataPath == null)
                {
                    _zappitiPersistentDataPath = Application.persistentDataPath.Replace(@"\", @"/");
                }

                return _zappitiPersistentDataPath;
            }
        }

        /// <summary>
        /// Same normalization, but recomputed on every read and not cached.
        /// </summary>
        public static string ExplorerPersistentDataPath
        {
            get
            {
                return Application.persistentDataPath.Replace(@"\", @"/");
            }
        }

        public static string PersistentDataPath
        {
            get { return ZappitiPersistentDataPath; }
        }

        public static string ConfigurationPath { get; private set; }

        public static string UpdatesPath { get; private set; }

        public static string LanguagesPath { get; private set; }

        public static string RequestCachePath { get; private set; }

        public static string MediaMenuRequestCachePath { get; private set; }

        public static string ThemesPath { get; private set; }

        public static string DownloadedPicturePath { get; private set; }

        public static string SoundtrackPath { get; private set; }

        public static string AnimatedBackgroundPath { get; private set; }


        /// <summary>
        /// Null or empty names are ignored, and an existing directory is left as it is.
        /// </summary>
        private static void CreateIfDontExist(string directory)
        {
            if (string.IsNullOrEmpty(directory))
            {
                return;
            }

            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }

        /// <summary>
        /// The migration runs first so the subfolders below are created inside the moved folder
        /// rather than being deleted by it. ConfigurationPath names a file and is therefore not
        /// created.
        /// </summary>
        static BusinessPath()
        {
            FixFolderPath_v4_17_to_v4_18();

            CreateIfDontExist(PersistentDataPath);

            UpdatesPath = GetContextualPath("updates");
            CreateIfDontExist(UpdatesPath);

            LanguagesPath = GetContextualPath("Languages");
            CreateIfDontExist(LanguagesPath);

            RequestCachePath = GetContextualPath("RequestCache");
            CreateIfDontExist(RequestCachePath);

            MediaMenuRequestCachePath = GetContextualPath("MediaMenuRequestCache");
            CreateIfDontExist(MediaMenuRequestCachePath);

            ThemesPath = GetContextualPath("Themes");
            CreateIfDontExist(ThemesPath);

            DownloadedPicturePath = GetContextualPath("DownloadedPicture");
            CreateIfDontExist(DownloadedPicturePath);

            SoundtrackPath = GetContextualPath("Soundtracks");
            CreateIfDontExist(SoundtrackPath);

            AnimatedBackgroundPath = GetContextualPath("AnimatedBackgrounds");
            CreateIfDontExist(AnimatedBackgroundPath);

            ConfigurationPath = GetContextualPath("configuration.dat");
        }

        /// <summary>
        /// Only acts when the older folder exists and differs from the current one; then the
        /// current folder is replaced by it, with its content.
        /// </summary>
        private static void FixFolderPath_v4_17_to_v4_18()
        {
            try
            {
                if (!Directory.Exists(OldZappitiPersistentDataPath))
                {
                    return;
                }

                if (ZappitiPersistentDataPath == OldZappitiPersistentDataPath)
                {
                    return;
                }

                // Deleted recursively because Directory.Move fails when the target already exists.
                if (Directory.Exists(ZappitiPersistentDataPath))
                {
                    Directory.Delete(ZappitiPersistentDataPath, true);
                }

                Directory.Move(OldZappitiPersistentDataPath, ZappitiPersistentDataPath);
            }
            catch (Exception)
            {
                // Any failure is logged and swallowed; an exception escaping the static
                // constructor would make every later use of the class throw
                // TypeInitializationException.
                Debug.LogWarning("Impossible de restorer les fichiers de configuration d'avant le bogue");
            }
        }

        public static string GetLanguageFile(string languageFileName)
        {
            return Path.Combine(LanguagesPath, languageFileName);
        }

        public static string GetLanguageFileVersionPath()
        {
            return Path.Combine(LanguagesPath, "version.txt");
        }

        public static string GetInstallerPath(string packageName)
        {
            return Path.Combine(UpdatesPath, packageName);
        }

        /// <summary>
        /// Removes subfolders recursively, then the top-level files, and keeps the folder itself; a
        /// missing folder is a no-op.
        /// </summary>
        public static void DeleteAllFilesInsideFolder(string folder)
        {
            if (!Directory.Exists(folder))
            {
                return;
            }

            foreach (string file in Directory.GetDirectories(folder, "*", SearchOption.TopDirectoryOnly))
            {
                Directory.Delete(file, true);
            }

            foreach (string file in Directory.GetFiles(folder))
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Guid.ToString() gives the 36-character hyphenated form, so each account gets its own
        /// folder under the data root.
        /// </summary>
        public static string GetUserPath(Guid authKey)
        {
            return GetContextualPath(authKey.ToString());
        }

        public static string GetCollectionPath(Guid authKey, string collection)
        {
            return Path.Combine(GetUserPath(authKey), collection);
        }

        /// <summary>
        /// Builds root/authKey/collection/LocalCacheDB.dat; none of these folders are created here.
        /// </summary>
        public static string GetDatabasePath(Guid authKey, string collection)
        {
            return Path.Combine(GetCollectionPath(authKey, collection), "LocalCacheDB.dat");
        }

        public static string GetContextualPath(string name)
        {
            return Path.Combine(PersistentDataPath, name);
        }

        /// <summary>
        /// Not created by the static constructor.
        /// </summary>
        public static string SoundtrackCache
        {
            get
            {
                return Path.Combine(PersistentDataPath, "SoundtracksCache");
            }
        }

        /// <summary>
        /// Built on the raw Application.persistentDataPath, without the slash normalization or
        /// caching of the data root.
        /// </summary>
        public static string SoundtrackToolsDirectory
        {
            get { return Path.Combine(UnityEngine.Application.persistentDataPath, "Tools/FFmpeg"); }
        }

        public static string StreamingToolDirectory
        {
            get { return Path.Combine(UnityEngine.Application.persistentDataPath, "Tools/Streaming"); }
        }

        public static string StreamingToolFileName
        {
            get { return "HandBrakeCLI"; }
        }

        public static string StreamingToolDownloadUrl
        {
            get { return "http://downloads.example/Version/Download?application=HandBrakeCLI&platform=OSX"; }
        }

        public static string FFmpegToolFileName
        {
            get { return "ffmpeg"; }
        }

        public static string FFprobeToolFileName
        {
            get { return "ffprobe"; }
        }

        public static string FFmpegToolDownloadUrl
        {
            get { return "http://downloads.example/Version/Download?application=FFmpeg&platform=OSX"; }
        }

        public static string FFprobeToolDownloadUrl
        {
            get { return "http://downloads.example/Version/Download?application=FFprobe&platform=OSX"; }
        }
    }
}
