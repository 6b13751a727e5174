// Stands in for the Unity engine: UnityEngine.Events (UnityAction delegates and UnityEvent).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Keeps the runtime listeners in the order they were added; Invoke calls a copy of the list,
    /// so a listener may add or remove listeners while the event runs. Runtime listeners are not
    /// serialized, so a copy made by Instantiate starts without them.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private List<Delegate> listeners;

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
            foreach (Delegate call in this.GetCalls())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
