// The start: does the engine's part. It builds the first scene's objects, runs the frame loop of the
// engine stand-in, feeds the lines of standard input to Input and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Tracing;
using System.Reflection;
using System.Text;
using System.Threading;
using Assets.Scripts;
using Assets.Scripts.Components;
using Assets.Scripts.Components.ScreenSaver;
using Assets.Scripts.Components.UI;
using Assets.Scripts.Controllers;
using Assets.Scripts.Framework.PluginIOS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    internal static class Program
    {
        /// <summary>Wall time of a frame: about 30 frames a second.</summary>
        private const int FrameMilliseconds = 33;

        /// <summary>Frames after a line before the screen is printed and the next line is taken.</summary>
        private const int SettleFrames = 30;

        /// <summary>
        /// Frames the screen must stay unchanged, with no web call under way, no coroutine that
        /// the last line started waiting out a delay, no loading shown (LoadingItem) and no input
        /// that the navigation ignores after a change of focus, before it is printed, unless
        /// MaxWaitFrames have passed.
        /// </summary>
        private const int StableFrames = 10;

        private const int MaxWaitFrames = 300;

        private static readonly WebCalls Calls = new WebCalls();

        private static readonly FieldInfo NavigationWait = typeof(NavigationController).GetField("_waitSomeFrame", BindingFlags.Instance | BindingFlags.NonPublic);

        private static int Main()
        {
            EngineLoop.SceneBuilder = level => BuildScene();
            BuildScene();
            ConsoleInput.Start();

            string header = "start";
            string last = null;
            int sinceLine = 0;
            int lineFrame = int.MaxValue;
            int stable = 0;
            Stopwatch clock = Stopwatch.StartNew();
            while (!EngineLoop.QuitRequested)
            {
                EngineLoop.Frame();
                string screen = Visible(ScreenText.Dump());
                bool waiting = Calls.Pending > 0 || EngineLoop.WaitsOnTime(lineFrame) || LoadingItem.Compteur > 0
                    || (NavigationController.Instance != null && (int)NavigationWait.GetValue(NavigationController.Instance) > 0);
                stable = screen == last && !waiting ? stable + 1 : 0;
                last = screen;
                sinceLine++;
                if (header != null && sinceLine >= SettleFrames && (stable >= StableFrames || sinceLine >= MaxWaitFrames))
                {
                    Console.WriteLine("--- " + header);
                    Console.Write(screen);
                    Console.Out.Flush();
                    header = null;
                }

                if (header == null)
                {
                    if (ConsoleInput.TryTake(out string line))
                    {
                        ConsoleInput.Apply(line);
                        header = line;
                        sinceLine = 0;
                        lineFrame = Time.frameCount;
                    }
                    else if (ConsoleInput.Ended)
                    {
                        Application.Quit();
                        EngineLoop.Frame();
                    }
                }

                int wait = FrameMilliseconds - (int)clock.ElapsedMilliseconds;
                if (wait > 0)
                {
                    Thread.Sleep(wait);
                }

                clock.Restart();
            }

            return 0;
        }

        /// <summary>
        /// The first scene: the root object with RootController, Prefabs, ApplicationContext and the
        /// objects that RootController's fields name. Built inactive, so that every reference is set
        /// before the first Awake, as when the engine loads a scene.
        /// </summary>
        private static void BuildScene()
        {
            GameObject root = new GameObject("Root");
            root.SetActive(false);
            RootController rootController = root.AddComponent<RootController>();
            Prefabs prefabs = root.AddComponent<Prefabs>();
            root.AddComponent<ApplicationContext>();
            root.AddComponent<ExternalScreenSaverManagerComponent>();

            GameObject eventSystem = Child(root, "EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
            GameObject camera = Child(root, "MainCamera", typeof(Camera));
            GameObject keyListener = Child(root, "KeyListener", typeof(KeyListenerComponent));
            GameObject background = Child(root, "SpriteBackgroundContainer", typeof(RectTransform));
            GameObject canvas = Child(root, "Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup), typeof(GraphicRaycaster));
            GameObject canvasGrid = Child(root, "CanvasGrid", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
            GameObject loadingBar = Child(canvas, "LoadingBar", typeof(RectTransform), typeof(Image));
            GameObject fpsText = Child(canvas, "FpsText", typeof(RectTransform), typeof(Text));
            GameObject loading = Child(canvas, "Loading", typeof(RectTransform), typeof(LoadingSingleton));
            GameObject loader = Child(loading, "Loader", typeof(RectTransform));
            GameObject notifierContainer = Child(canvas, "NotifierContainer", typeof(RectTransform));
            GameObject noInternetWarner = Child(canvas, "NoInternetWarner", typeof(RectTransform), typeof(NoInternetWarnerComponent));
            GameObject noInternetContent = Child(noInternetWarner, "Content", typeof(RectTransform));
            GameObject noInternetMessage = Child(noInternetContent, "Message", typeof(RectTransform), typeof(Text));
            noInternetContent.SetActive(false);

            // The native host's messages (UnitySendMessage) reach the root, which holds the play overlay.
            root.AddComponent<IOSMessageReceiverComponent>();

            // Internal to the project: found by name. The local API that other apps call (port 8990).
            Child(root, "ZappitiService", typeof(RootController).Assembly.GetType("Assets.Scripts.Components.Service.ZappitiService"));
            Type notificationZone = typeof(RootController).Assembly.GetType("Assets.Scripts.Components.NotificationZoneComponent");
            Component zone = notifierContainer.AddComponent(notificationZone);
            var placeholders = new List<RectTransform>();
            for (int i = 0; i < 3; i++)
            {
                placeholders.Add(Child(notifierContainer, "Placeholder" + i, typeof(RectTransform)).GetComponent<RectTransform>());
            }

            notificationZone.GetField("Placeholders").SetValue(zone, placeholders);
            foreach (string curve in new[] { "CurveCome", "Curve", "CurveLeave" })
            {
                notificationZone.GetField(curve).SetValue(zone, AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
            }

            rootController.EventSystem = eventSystem.GetComponent<EventSystem>();
            typeof(RootController).GetField("_keyListener", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(rootController, keyListener.GetComponent<KeyListenerComponent>());
            rootController.MainCamera = camera.GetComponent<Camera>();
            rootController.SpriteBackgroundContainer = background;
            rootController.Canvas = canvas.GetComponent<Canvas>();
            rootController.CanvasGrid = canvasGrid.GetComponent<Canvas>();
            rootController.NoInternetWarnerComponent = noInternetWarner.GetComponent<NoInternetWarnerComponent>();
            rootController.LoadingBar = loadingBar.GetComponent<Image>();
            rootController.FpsText = fpsText.GetComponent<Text>();
            rootController.NotifierContainer = notifierContainer;
            rootController.ExternalScreenSaverManagerComponent = root.GetComponent<ExternalScreenSaverManagerComponent>();
            rootController.NoInternetWarnerComponent.Content = noInternetContent;
            rootController.NoInternetWarnerComponent.Message = noInternetMessage.GetComponent<Text>();
            loading.GetComponent<LoadingSingleton>().LoadingPrefab = loader;

            prefabs.ZappitiMediaCenterController = Resources.Load<GameObject>("Prefabs/ZappitiMediaCenterController");
            prefabs.PopupValue = Resources.Load<GameObject>("Prefabs/PopupValue");
            prefabs.PopupHeader = Resources.Load<GameObject>("Prefabs/PopupHeader");
            prefabs.AnimatedBackground = Resources.Load<GameObject>("Prefabs/AnimatedBackground");
            prefabs.ScreenSaver = Resources.Load<GameObject>("Prefabs/ScreenSaver");
            prefabs.ShareWith = Resources.Load<GameObject>("Prefabs/ShareWith");

            root.SetActive(true);
        }

        /// <summary>Counts the HTTP requests under way in this process (HttpClient's own events).</summary>
        private sealed class WebCalls : EventListener
        {
            private int pending;

            public int Pending => Volatile.Read(ref this.pending);

            protected override void OnEventSourceCreated(EventSource eventSource)
            {
                if (eventSource.Name == "System.Net.Http")
                {
                    this.EnableEvents(eventSource, EventLevel.Informational);
                }
            }

            protected override void OnEventWritten(EventWrittenEventArgs eventData)
            {
                if (eventData.EventName == "RequestStart")
                {
                    Interlocked.Increment(ref this.pending);
                }
                else if (eventData.EventName == "RequestStop")
                {
                    Interlocked.Decrement(ref this.pending);
                }
            }
        }

        /// <summary>The dump without the lines of empty texts (the selection mark alone included).</summary>
        private static string Visible(string dump)
        {
            var builder = new StringBuilder();
            foreach (string line in dump.Split(Environment.NewLine))
            {
                if (line.TrimStart('>', ' ').Trim().Length > 0)
                {
                    builder.AppendLine(line);
                }
            }

            return builder.ToString();
        }

        private static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            foreach (Type type in components)
            {
                child.AddComponent(type);
            }

            return child;
        }
    }
}
