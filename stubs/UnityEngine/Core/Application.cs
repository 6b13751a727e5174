// Stands in for the Unity engine: Application, Time, Screen, Cursor and Debug.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Application
    {
        private static string persistentPath;

        /// <summary>UNITY_PERSISTENT_DATA_PATH, else ~/.config/unity3d/&lt;product&gt;; created when first asked.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null)
                {
                    persistentPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                    if (string.IsNullOrEmpty(persistentPath))
                    {
                        string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                        // Unity on Linux puts this under ~/.config/unity3d/<company name>/<product
                        // name>, but this stub leaves out the company folder and uses the entry
                        // assembly's name as the product name.
                        persistentPath = Path.Combine(home, ".config", "unity3d", productName);
                    }

                    Directory.CreateDirectory(persistentPath);
                }

                return persistentPath;
            }
        }

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static string productName => Assembly.GetEntryAssembly()?.GetName().Name ?? "Player";

        public static bool runInBackground { get; set; }

        public static int loadedLevel { get; internal set; }

        public static void Quit()
        {
            EngineLoop.QuitRequested = true;
        }

        /// <summary>Opening a browser is outside the stand-in: the request is only logged.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }

        /// <summary>Clears the scene at the end of the frame and has the start program build the level again.</summary>
        public static void LoadLevel(int index)
        {
            EngineLoop.RequestLevel(index);
        }
    }

    public static class Time
    {
        private static readonly Stopwatch Clock = Stopwatch.StartNew();
        private static float timeScaleValue = 1f;

        public static float time { get; private set; }

        public static float deltaTime => EngineLoop.FrameTime * timeScaleValue;

        /// <summary>
        /// This stub ties it to the frame time and makes it read-only, while in Unity it is the
        /// fixed physics step, which can be set and is separate from the frame time.
        /// </summary>
        public static float fixedDeltaTime => EngineLoop.FrameTime;

        public static float timeScale
        {
            get { return timeScaleValue; }
            set { timeScaleValue = value; }
        }

        public static float unscaledTime => time / timeScaleValue;

        public static float realtimeSinceStartup => (float)Clock.Elapsed.TotalSeconds;

        public static int frameCount { get; private set; }

        internal static void BeginFrame()
        {
            if (frameCount > 0)
            {
                time += deltaTime;
            }

            frameCount++;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    /// <summary>A fixed 1920x1080 screen.</summary>
    public static class Screen
    {
        private static Resolution resolution = new Resolution { width = 1920, height = 1080, refreshRate = 60 };

        public static int width => resolution.width;
        public static int height => resolution.height;
        public static float dpi => 96f;
        public static bool fullScreen { get; set; } = true;
        public static Resolution currentResolution => resolution;

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            // Width, height and refresh rate are ignored, so width, height and currentResolution
            // stay 1920x1080, whereas Unity changes the resolution.
            fullScreen = fullscreen;
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class Debug
    {
        public static bool isDebugBuild => false;

        public static void Log(object message) => Write("Log", message);
        public static void Log(object message, Object context) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogWarning(object message, Object context) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
        public static void LogError(object message, Object context) => Write("Error", message);
        public static void LogException(Exception exception) => Write("Exception", exception);
        public static void LogException(Exception exception, Object context) => Write("Exception", exception);

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        private static void Write(string level, object message)
        {
            Console.Error.WriteLine("[" + level + "] " + message);
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message)
            : base(message)
        {
        }
    }
}
