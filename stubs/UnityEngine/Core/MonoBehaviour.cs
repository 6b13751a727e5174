// Stands in for the Unity engine: script behaviours, coroutines and the instructions a coroutine can wait on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }

            if (this.m_GameObject == null || !this.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + this.name + "' is inactive!");
                return null;
            }

            Coroutine coroutine = new Coroutine(this, routine, null);
            EngineLoop.Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName) => this.StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = Engine.FindMethod(this.GetType(), methodName, value == null ? 0 : 1);
            IEnumerator routine = (IEnumerator)method?.Invoke(this, value == null ? null : new[] { value });
            Coroutine coroutine = routine == null ? null : this.StartCoroutine(routine);
            if (coroutine != null)
            {
                coroutine.m_MethodName = methodName;
            }

            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine) => EngineLoop.StopCoroutines(c => c.m_Owner == this && c.m_Routine == routine);

        public void StopCoroutine(Coroutine routine) => EngineLoop.StopCoroutines(c => c.m_Owner == this && c == routine);

        public void StopCoroutine(string methodName) => EngineLoop.StopCoroutines(c => c.m_Owner == this && c.m_MethodName == methodName);

        public void StopAllCoroutines() => EngineLoop.StopCoroutines(c => c.m_Owner == this);

        /// <summary>Calls the named method after time seconds, then every repeatRate seconds (once when repeatRate is 0).</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.Invokes.Add(new EngineLoop.PendingInvoke { Owner = this, MethodName = methodName, Due = Time.time + time, Rate = repeatRate });
        }
    }

    public class YieldInstruction
    {
    }

    /// <summary>A running coroutine: a stack of nested enumerators and what the top one waits on.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        internal object m_Wait;
        internal int m_WaitFrame;
        internal float m_WaitUntil;
        internal bool m_WaitInEndOfFrame;
        internal readonly int m_StartFrame = Time.frameCount;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.m_Owner = owner;
            this.m_Routine = routine;
            this.m_MethodName = methodName;
            this.m_Stack.Push(routine);
        }

        /// <summary>Whether the coroutine may go on in the given phase (end of frame or not).</summary>
        internal bool IsReady(bool endOfFrame)
        {
            object wait = this.m_Wait;
            if (wait is WaitForEndOfFrame)
            {
                return endOfFrame && (this.m_WaitFrame < Time.frameCount || !this.m_WaitInEndOfFrame);
            }

            if (endOfFrame)
            {
                return false;
            }

            if (wait is WaitForSeconds)
            {
                return Time.time >= this.m_WaitUntil;
            }

            if (wait is Coroutine other)
            {
                return other.m_Done;
            }

            if (wait is CustomYieldInstruction custom)
            {
                return !custom.keepWaiting;
            }

            if (wait is AsyncOperation operation)
            {
                return operation.isDone && this.m_WaitFrame < Time.frameCount;
            }

            return this.m_WaitFrame < Time.frameCount;
        }

        /// <summary>Runs the coroutine up to its next wait.</summary>
        internal void Step()
        {
            this.m_Wait = null;
            while (this.m_Stack.Count > 0 && !this.m_Done)
            {
                IEnumerator top = this.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    this.m_Done = true;
                    break;
                }

                if (this.m_Done)
                {
                    break;
                }

                if (!moved)
                {
                    this.m_Stack.Pop();
                    continue;
                }

                object current = top.Current;
                if (current is CustomYieldInstruction custom)
                {
                    if (!custom.keepWaiting)
                    {
                        continue;
                    }
                }
                else if (current is IEnumerator nested)
                {
                    this.m_Stack.Push(nested);
                    continue;
                }
                else if (current is Coroutine other && other.m_Done)
                {
                    continue;
                }

                this.m_Wait = current;
                this.m_WaitFrame = Time.frameCount;
                this.m_WaitInEndOfFrame = EngineLoop.InEndOfFrame;
                if (current is WaitForSeconds seconds)
                {
                    this.m_WaitUntil = Time.time + seconds.m_Seconds;
                }

                return;
            }

            this.m_Done = true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            this.m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => this.keepWaiting;

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float m_WaitUntil;

        public WaitForSecondsRealtime(float time)
        {
            this.m_WaitUntil = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting => Time.realtimeSinceStartup < this.m_WaitUntil;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.m_Predicate = predicate;
        }

        public override bool keepWaiting => !this.m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.m_Predicate = predicate;
        }

        public override bool keepWaiting => this.m_Predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Starts true and no shown code ever clears it, so waiting on one only waits for the next
        /// frame; Unity's isDone stays false until the real operation finishes.
        /// </summary>
        public bool isDone { get; internal set; } = true;
    }
}
