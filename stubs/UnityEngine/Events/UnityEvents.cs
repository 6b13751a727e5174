// Stands in for the Unity engine: UnityEngine.Events (UnityAction delegates and UnityEvent).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// A call set in the editor: a method of a target object, without parameters or with an object
    /// argument.
    /// </summary>
    [Serializable]
    internal class PersistentCall
    {
        internal Object target;
        internal string methodName;
        internal Object argument;
    }

    /// <summary>
    /// Keeps the runtime listeners in the order they were added; Invoke calls a copy of the list,
    /// so a listener may add or remove listeners while the event runs. Runtime listeners are not
    /// serialized, so a copy made by Instantiate starts without them. The persistent calls (set in
    /// the editor, here by a prefab's <c>on</c> line) are serialized, run before the runtime
    /// listeners and are not removed by RemoveAllListeners.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private List<Delegate> listeners;
        [SerializeField] private List<PersistentCall> persistentCalls = new List<PersistentCall>();

        internal void AddPersistentCall(Object target, string methodName, Object argument = null)
        {
            this.persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        protected void InvokePersistentCalls()
        {
            foreach (PersistentCall call in this.persistentCalls.ToArray())
            {
                if (call.target && call.argument)
                {
                    call.target.GetType().GetMethod(call.methodName, new[] { call.argument.GetType() })?.Invoke(call.target, new object[] { call.argument });
                }
                else if (call.target)
                {
                    call.target.GetType().GetMethod(call.methodName, Type.EmptyTypes)?.Invoke(call.target, null);
                }
            }
        }

        public void RemoveAllListeners()
        {
            this.listeners?.Clear();
        }

        protected void AddCall(Delegate call)
        {
            if (call != null)
            {
                (this.listeners ??= new List<Delegate>()).Add(call);
            }
        }

        protected void RemoveCall(Delegate call)
        {
            this.listeners?.RemoveAll(listener => listener.Equals(call));
        }

        protected Delegate[] GetCalls()
        {
            return this.listeners == null ? Array.Empty<Delegate>() : this.listeners.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            this.AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            this.RemoveCall(call);
        }

        public void Invoke()
        {
            this.InvokePersistentCalls();
            foreach (Delegate call in this.GetCalls())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            this.AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            this.RemoveCall(call);
        }

        public void Invoke(T0 arg0)
        {
            this.InvokePersistentCalls();
            foreach (Delegate call in this.GetCalls())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
