// Stands in for the Unity engine: the base object with its "destroyed equals null" rule, Destroy and Instantiate.
using System;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId;

        private int m_InstanceID = ++nextInstanceId;
        private string m_Name = string.Empty;
        internal bool m_Destroyed;

        public string name
        {
            get { return this.NameInternal; }
            set { this.NameInternal = value; }
        }

        internal virtual string NameInternal
        {
            get { return this.m_Name; }
            set { this.m_Name = value ?? string.Empty; }
        }

        public int GetInstanceID() => this.m_InstanceID;

        public override string ToString() => this.name + " (" + this.GetType().FullName + ")";

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        public override int GetHashCode() => this.m_InstanceID;

        internal static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !IsNull(exists);

        /// <summary>Destroys the object at the end of the frame, or t seconds later.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if ((object)obj == null)
            {
                return;
            }

            if (obj is GameObject || obj is Component)
            {
                EngineLoop.ScheduleDestroy(obj, Time.time + t);
            }
            else
            {
                // A plain Object is flagged destroyed at once here and t is ignored, unlike Unity,
                // which delays every Destroy until after the current frame's update and honours
                // the delay for any object.
                obj.m_Destroyed = true;
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if ((object)obj != null)
            {
                Engine.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // Here a child object or a component on one marks its hierarchy's root to survive
                // loads, unlike Unity, which only honours DontDestroyOnLoad for root GameObjects
                // or their components and logs a warning otherwise.
                go.transform.root.gameObject.m_KeepOnLoad = true;
            }
        }

        public static Object Instantiate(Object original) => Engine.Instantiate(original, null, false, null);
        public static Object Instantiate(Object original, Transform parent) => Engine.Instantiate(original, parent, false, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Engine.Instantiate(original, parent, instantiateInWorldSpace, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Instantiate(original, null, true, Tuple.Create(position, rotation));
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Engine.Instantiate(original, parent, true, Tuple.Create(position, rotation));
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        internal Object CloneObject()
        {
            Object copy = (Object)this.MemberwiseClone();
            copy.m_InstanceID = ++nextInstanceId;
            return copy;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_EnableSent;

        public GameObject gameObject => this.m_GameObject;

        public Transform transform => this.m_GameObject?.transform;

        public string tag
        {
            get { return this.gameObject.tag; }
            set { this.gameObject.tag = value; }
        }

        internal override string NameInternal
        {
            get { return this.m_GameObject != null ? this.m_GameObject.name : base.NameInternal; }
            set
            {
                if (this.m_GameObject != null)
                {
                    this.m_GameObject.name = value;
                }
                else
                {
                    base.NameInternal = value;
                }
            }
        }

        public T GetComponent<T>() => this.gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => this.gameObject.GetComponent(type);
        public T[] GetComponents<T>() => this.gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => this.gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => this.gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => this.gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get
            {
                return this.m_Enabled;
            }

            set
            {
                if (this.m_Enabled == value)
                {
                    return;
                }

                this.m_Enabled = value;
                if (this.m_GameObject != null && this.m_GameObject.activeInHierarchy)
                {
                    if (value)
                    {
                        Engine.SendEnable(this);
                    }
                    else
                    {
                        Engine.SendDisable(this);
                    }
                }
            }
        }

        public bool isActiveAndEnabled => this.m_Enabled && this.m_GameObject != null && this.m_GameObject.activeInHierarchy;
    }
}
