// Stands in for the Unity engine: game objects, their components and their active state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        internal bool m_KeepOnLoad;
        private string m_Tag = "Untagged";

        public GameObject()
            : this("New Game Object")
        {
        }

        public GameObject(string name)
            : this(name, false)
        {
            EngineLoop.AddRoot(this);
        }

        public GameObject(string name, params Type[] components)
            : this(name)
        {
            foreach (Type type in components)
            {
                this.AddComponent(type);
            }
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.m_IsAsset = asset;
            Transform t = new Transform();
            t.m_GameObject = this;
            this.m_Components.Add(t);
        }

        public Transform transform => this.m_Components.Count > 0 ? (Transform)this.m_Components[0] : null;

        public GameObject gameObject => this;

        public bool activeSelf => this.m_ActiveSelf;

        /// <summary>Active itself, under active parents, and part of the scene (not a loaded template).</summary>
        public bool activeInHierarchy => this.ActiveInTree && !this.transform.root.gameObject.m_IsAsset;

        internal bool ActiveInTree
        {
            get
            {
                for (Transform t = this.transform; t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        public string tag
        {
            get { return this.m_Tag; }
            // Any string is accepted as a tag in this stub, while Unity throws a UnityException
            // when the tag is not defined in the project's tag list.
            set { this.m_Tag = value; }
        }

        public void SetActive(bool value)
        {
            if (this.m_ActiveSelf == value)
            {
                return;
            }

            bool was = this.activeInHierarchy;
            this.m_ActiveSelf = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)this.AddComponent(typeof(T));

        public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType);

        public T GetComponent<T>() => (T)(object)this.GetComponent(typeof(T));

        public Component GetComponent(Type type) => this.m_Components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_Destroyed);

        public T[] GetComponents<T>() => this.m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => this.GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !this.ActiveInTree)
            {
                return new T[0];
            }

            return Engine.Walk(this, !includeInactive).SelectMany(go => go.GetComponents<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = this.transform; t != null; t = t.m_Parent)
            {
                T found = t.m_GameObject.ActiveInTree ? t.m_GameObject.GetComponent<T>() : default(T);
                if (found != null)
                {
                    return found;
                }
            }

            return default(T);
        }
    }
}
