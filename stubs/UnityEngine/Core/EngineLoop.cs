// Stands in for the Unity engine: the frame loop (not a Unity API; the start program drives it).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Runs the engine's frames: Start, FixedUpdate, Update, coroutines and repeated invokes, LateUpdate,
    /// the cameras' renders into textures, end-of-frame waits, then due destroys. Each frame advances
    /// Time by the fixed FrameTime.
    /// </summary>
    public static class EngineLoop
    {
        /// <summary>Game time that each frame adds, in seconds (fixed, so that runs repeat).</summary>
        public const float FrameTime = 1f / 30f;

        internal static readonly List<GameObject> SceneRoots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> Invokes = new List<PendingInvoke>();
        private static readonly List<Tuple<Object, float>> Destroys = new List<Tuple<Object, float>>();
        private static int levelToLoad = -1;
        private static bool quitSent;

        /// <summary>Set by Application.Quit; the start program stops its loop.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Builds the objects of a scene after Application.LoadLevel cleared the old ones (set by the start program).</summary>
        public static Action<int> SceneBuilder { get; set; }

        internal static bool InEndOfFrame { get; private set; }

        public static void Frame()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            RunStarts();
            SendToAll("FixedUpdate");
            SendToAll("Update");
            DestroyDue();
            RunCoroutines(false);
            RunInvokes();
            DestroyDue();
            SendToAll("LateUpdate");
            DestroyDue();
            UI.ScreenText.Render();
            InEndOfFrame = true;
            RunCoroutines(true);
            InEndOfFrame = false;
            DestroyDue();
            if (QuitRequested && !quitSent)
            {
                quitSent = true;
                SendToAll("OnApplicationQuit");
            }

            if (levelToLoad >= 0)
            {
                int level = levelToLoad;
                levelToLoad = -1;
                foreach (GameObject root in SceneRoots.Where(r => !r.m_KeepOnLoad).ToList())
                {
                    Engine.DestroyNow(root);
                }

                Application.loadedLevel = level;
                SceneBuilder?.Invoke(level);
            }

            Behaviours.RemoveAll(b => b.m_Destroyed);
            Coroutines.RemoveAll(c => c.m_Done);
        }

        /// <summary>
        /// Stand-in only (not a Unity API): whether a coroutine started in or after the given frame
        /// is waiting out a WaitForSeconds or WaitForSecondsRealtime, as a discovery waits for the
        /// servers' answers and the sign-in view for its fade-out.
        /// </summary>
        public static bool WaitsOnTime(int sinceFrame) => Coroutines.Any(c => !c.m_Done && c.m_StartFrame >= sinceFrame && (c.m_Wait is WaitForSeconds || c.m_Wait is WaitForSecondsRealtime));

        internal static void AddRoot(GameObject go)
        {
            if (!SceneRoots.Contains(go))
            {
                SceneRoots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go) => SceneRoots.Remove(go);

        internal static void ScheduleDestroy(Object obj, float time) => Destroys.Add(Tuple.Create(obj, time));

        internal static void RequestLevel(int level) => levelToLoad = level;

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (Coroutine coroutine in Coroutines.Where(which).ToList())
            {
                coroutine.m_Done = true;
            }
        }

        private static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                List<MonoBehaviour> pending = Behaviours.Where(b => !b.m_Destroyed && !b.m_Started && b.m_Awoken && b.isActiveAndEnabled).ToList();
                if (pending.Count == 0)
                {
                    return;
                }

                foreach (MonoBehaviour behaviour in pending)
                {
                    if (!behaviour.m_Started && !behaviour.m_Destroyed && behaviour.isActiveAndEnabled)
                    {
                        behaviour.m_Started = true;
                        Engine.Call(behaviour, "Start");
                    }
                }
            }
        }

        private static void SendToAll(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours.ToArray())
            {
                if (!behaviour.m_Destroyed && behaviour.m_Started && behaviour.isActiveAndEnabled)
                {
                    Engine.Call(behaviour, message);
                }
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine coroutine in Coroutines.ToArray())
            {
                if (!coroutine.m_Done && coroutine.IsReady(endOfFrame))
                {
                    coroutine.Step();
                    ResumeWaiting(coroutine);
                }
            }
        }

        /// <summary>As the engine does, a coroutine that waits on a finished one goes on at once, in the same frame.</summary>
        private static void ResumeWaiting(Coroutine finished)
        {
            if (!finished.m_Done)
            {
                return;
            }

            foreach (Coroutine waiting in Coroutines.Where(c => !c.m_Done && c.m_Wait == finished).ToList())
            {
                waiting.Step();
                ResumeWaiting(waiting);
            }
        }

        private static void RunInvokes()
        {
            foreach (PendingInvoke invoke in Invokes.ToArray())
            {
                if (invoke.Due > Time.time)
                {
                    continue;
                }

                if (invoke.Rate > 0f)
                {
                    invoke.Due += invoke.Rate;
                }
                else
                {
                    Invokes.Remove(invoke);
                }

                if (!invoke.Owner.m_Destroyed)
                {
                    Engine.Call(invoke.Owner, invoke.MethodName);
                }
            }
        }

        private static void DestroyDue()
        {
            foreach (Tuple<Object, float> due in Destroys.Where(d => d.Item2 <= Time.time).ToList())
            {
                Destroys.Remove(due);
                Engine.DestroyNow(due.Item1);
            }
        }

        internal sealed class PendingInvoke
        {
            public MonoBehaviour Owner;
            public string MethodName;
            public float Due;
            public float Rate;
        }
    }
}
