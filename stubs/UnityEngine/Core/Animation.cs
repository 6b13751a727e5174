// Stands in for the Unity engine: animators, legacy animations and curves (state only; curves really interpolate).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8,
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }

        public float time { get; set; }

        public float value { get; set; }
    }

    /// <summary>A curve through its keys: linear between two keys, eased when made by EaseInOut.</summary>
    public class AnimationCurve
    {
        private readonly Keyframe[] m_Keys;
        private bool m_Eased;

        /// <summary>An empty curve (every time gives 0), as a serialized curve field starts.</summary>
        public AnimationCurve() : this(new Keyframe[0])
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.m_Keys = keys.OrderBy(k => k.time).ToArray();
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd)) { m_Eased = true };
        }

        public float Evaluate(float time)
        {
            if (this.m_Keys.Length == 0)
            {
                return 0f;
            }

            if (time <= this.m_Keys[0].time)
            {
                return this.m_Keys[0].value;
            }

            for (int i = 1; i < this.m_Keys.Length; i++)
            {
                Keyframe a = this.m_Keys[i - 1];
                Keyframe b = this.m_Keys[i];
                if (time <= b.time)
                {
                    float t = b.time > a.time ? (time - a.time) / (b.time - a.time) : 1f;
                    return this.m_Eased ? Mathf.SmoothStep(a.value, b.value, t) : Mathf.LerpUnclamped(a.value, b.value, t);
                }
            }

            return this.m_Keys[this.m_Keys.Length - 1].value;
        }
    }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; }

        public float time { get; set; }
    }

    public sealed class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
        internal readonly Dictionary<string, AnimationCurve> m_Curves = new Dictionary<string, AnimationCurve>();

        public bool legacy { get; set; }

        public WrapMode wrapMode { get; set; }

        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            this.m_Curves[relativePath + "/" + type.Name + "." + propertyName] = curve;
        }

        public void AddEvent(AnimationEvent evt)
        {
            this.m_Events.Add(evt);
        }
    }

    /// <summary>Legacy animation: keeps its clips; Play sends the clip's events to the object's scripts at their times.</summary>
    public sealed class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationClip> m_Clips = new Dictionary<string, AnimationClip>();

        public void AddClip(AnimationClip clip, string newName)
        {
            this.m_Clips[newName] = clip;
        }

        public AnimationClip GetClip(string name) => this.m_Clips.TryGetValue(name, out AnimationClip clip) ? clip : null;

        public void RemoveClip(string clipName)
        {
            this.m_Clips.Remove(clipName);
        }

        public bool Play(string animation)
        {
            AnimationClip clip = this.GetClip(animation);
            if (clip == null)
            {
                return false;
            }

            foreach (AnimationEvent evt in clip.m_Events)
            {
                foreach (MonoBehaviour behaviour in this.gameObject.GetComponents<MonoBehaviour>())
                {
                    if (Engine.FindMethod(behaviour.GetType(), evt.functionName, 0) != null)
                    {
                        EngineLoop.Invokes.Add(new EngineLoop.PendingInvoke { Owner = behaviour, MethodName = evt.functionName, Due = Time.time + evt.time });
                    }
                }
            }

            return true;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;

        public bool IsName(string name) => name == this.m_Name;
    }

    /// <summary>
    /// An animator that keeps its parameters and stays in its default state, "Normal". A trigger
    /// reads true until it is reset, as a trigger that no transition takes. Its controller is the
    /// stand-in's own: the events of the clips that triggers start (see events).
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        private readonly HashSet<string> m_Triggers = new HashSet<string>();
        [SerializeField] private string m_Events = string.Empty;

        public bool logWarnings { get; set; } = true;

        /// <summary>
        /// Stand-in only (not a Unity API): the animation events of the controller's clips, as
        /// "Trigger=Method@seconds" entries separated by spaces. Setting the trigger sends the
        /// method, at that time, to the scripts of the animator's object, as the clip of the state
        /// the trigger leads to would.
        /// </summary>
        public string events { get => this.m_Events; set => this.m_Events = value ?? string.Empty; }

        public void SetBool(string name, bool value) => this.m_Bools[name] = value;

        public bool GetBool(string name) => this.m_Triggers.Contains(name) || (this.m_Bools.TryGetValue(name, out bool value) && value);

        public void SetTrigger(string name)
        {
            this.m_Triggers.Add(name);
            foreach (string entry in this.m_Events.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = entry.Split('=', '@');
                if (parts[0] != name)
                {
                    continue;
                }

                foreach (MonoBehaviour behaviour in this.gameObject.GetComponents<MonoBehaviour>())
                {
                    if (Engine.FindMethod(behaviour.GetType(), parts[1], 0) != null)
                    {
                        float delay = parts.Length > 2 ? float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture) : 0f;
                        EngineLoop.Invokes.Add(new EngineLoop.PendingInvoke { Owner = behaviour, MethodName = parts[1], Due = Time.time + delay });
                    }
                }
            }
        }

        public void ResetTrigger(string name) => this.m_Triggers.Remove(name);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { m_Name = "Normal" };

        public void Rebind()
        {
            this.m_Bools.Clear();
            this.m_Triggers.Clear();
        }
    }
}
