// Stands in for the Unity engine: the internals that add, activate, destroy and copy objects and send script messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Engine
    {
        private const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Dictionary<Tuple<Type, string, int>, MethodInfo> Methods = new Dictionary<Tuple<Type, string, int>, MethodInfo>();

        /// <summary>The most derived method of that name and parameter count, of any visibility, as the engine finds messages.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            Tuple<Type, string, int> key = Tuple.Create(type, name, parameterCount);
            if (!Methods.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(Declared).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition);
                }

                Methods[key] = found;
            }

            return found;
        }

        /// <summary>Sends a message to a script; a Start that is a coroutine is started as one.</summary>
        internal static void Call(Component target, string message, params object[] args)
        {
            MethodInfo method = FindMethod(target.GetType(), message, args.Length);
            if (method == null)
            {
                return;
            }

            try
            {
                object result = method.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour behaviour && !behaviour.m_Destroyed)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        /// <summary>The object and its descendants, depth first; activeOnly skips inactive children and their subtrees.</summary>
        internal static IEnumerable<GameObject> Walk(GameObject root, bool activeOnly = false)
        {
            yield return root;
            foreach (Transform child in root.transform.m_Children.ToArray())
            {
                if (activeOnly && !child.m_GameObject.m_ActiveSelf)
                {
                    continue;
                }

                foreach (GameObject go in Walk(child.m_GameObject, activeOnly))
                {
                    yield return go;
                }
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: '" + type + "' is not a component type.");
                return null;
            }

            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (!type.IsInstanceOfType(go.transform))
                {
                    ReplaceTransform(go, (Transform)Activator.CreateInstance(type, true));
                }

                return go.transform;
            }

            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && go.GetComponent(required) == null)
                    {
                        AddComponent(go, required);
                    }
                }
            }

            Component component = CreateComponent(go, type);
            if (go.activeInHierarchy)
            {
                Awaken(component);
            }

            return component;
        }

        private static Component CreateComponent(GameObject go, Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.m_GameObject = go;
            go.m_Components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                EngineLoop.Behaviours.Add(behaviour);
            }

            return component;
        }

        internal static void ReplaceTransform(GameObject go, Transform replacement)
        {
            Transform old = go.transform;
            replacement.m_GameObject = go;
            replacement.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                List<Transform> siblings = old.m_Parent.m_Children;
                siblings[siblings.IndexOf(old)] = replacement;
            }

            replacement.CopyFrom(old);
            foreach (Transform child in old.m_Children)
            {
                child.m_Parent = replacement;
                replacement.m_Children.Add(child);
            }

            old.m_Children.Clear();
            old.m_Destroyed = true;
            go.m_Components[0] = replacement;
        }

        private static void Awaken(Component component)
        {
            if (!(component is MonoBehaviour behaviour) || behaviour.m_Destroyed)
            {
                return;
            }

            if (!behaviour.m_Awoken)
            {
                behaviour.m_Awoken = true;
                Call(behaviour, "Awake");
            }

            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
            {
                SendEnable(behaviour);
            }
        }

        internal static void SendEnable(Behaviour behaviour)
        {
            if (behaviour is MonoBehaviour && behaviour.m_Awoken && !behaviour.m_EnableSent && !behaviour.m_Destroyed)
            {
                behaviour.m_EnableSent = true;
                Call(behaviour, "OnEnable");
            }
        }

        internal static void SendDisable(Behaviour behaviour)
        {
            if (behaviour.m_EnableSent)
            {
                behaviour.m_EnableSent = false;
                Call(behaviour, "OnDisable");
            }
        }

        /// <summary>Sends Awake/OnEnable or OnDisable after the object's activeInHierarchy may have changed.</summary>
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (wasActive == isActive)
            {
                return;
            }

            foreach (GameObject child in Walk(go, true))
            {
                foreach (Component component in child.m_Components.ToArray())
                {
                    if (isActive)
                    {
                        Awaken(component);
                    }
                    else if (component is MonoBehaviour behaviour)
                    {
                        SendDisable(behaviour);
                        behaviour.StopAllCoroutines();
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }

            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    go.m_ActiveSelf = false;
                    ActiveChanged(go, true);
                }

                List<GameObject> all = Walk(go).ToList();
                foreach (GameObject each in all)
                {
                    foreach (Component component in each.m_Components.ToArray())
                    {
                        DestroyComponent(component);
                    }
                }

                Transform t = go.transform;
                if (t.m_Parent != null)
                {
                    t.m_Parent.m_Children.Remove(t);
                }
                else
                {
                    EngineLoop.RemoveRoot(go);
                }

                foreach (GameObject each in all)
                {
                    each.m_Destroyed = true;
                    each.transform.m_Destroyed = true;
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component component)
            {
                DestroyComponent(component);
                component.m_GameObject.m_Components.Remove(component);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void DestroyComponent(Component component)
        {
            if (component is Transform || component.m_Destroyed)
            {
                return;
            }

            if (component is MonoBehaviour behaviour)
            {
                SendDisable(behaviour);
                behaviour.StopAllCoroutines();
                EngineLoop.Invokes.RemoveAll(i => i.Owner == behaviour);
                if (behaviour.m_Awoken)
                {
                    Call(behaviour, "OnDestroy");
                }
            }

            component.m_Destroyed = true;
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Tuple<Vector3, Quaternion> placement)
        {
            if ((object)original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }

            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original.CloneObject();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CloneObjects(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    if (from is Behaviour behaviour)
                    {
                        ((Behaviour)pair.Value).m_Enabled = behaviour.m_Enabled;
                    }

                    CopyFields(from, pair.Value, from.GetType(), map, 0);
                }
            }

            Transform t = root.transform;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }

            root.m_IsAsset = false;
            if (parent == null)
            {
                EngineLoop.AddRoot(root);
            }

            if (placement != null)
            {
                t.position = placement.Item1;
                t.rotation = placement.Item2;
            }
            else if (worldSpace || parent == null)
            {
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
            }

            ActiveChanged(root, false);
            return original is Component component ? map[component] : root;
        }

        private static GameObject CloneObjects(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, parent == null);
            map[source] = copy;
            copy.m_ActiveSelf = source.m_ActiveSelf;
            copy.tag = source.tag;
            if (source.transform is RectTransform)
            {
                ReplaceTransform(copy, new RectTransform());
            }

            copy.transform.m_Parent = parent;
            parent?.m_Children.Add(copy.transform);
            copy.transform.CopyFrom(source.transform);
            map[source.transform] = copy.transform;
            foreach (Component component in source.m_Components.Skip(1).Where(c => !c.m_Destroyed))
            {
                map[component] = CreateComponent(copy, component.GetType());
            }

            foreach (Transform child in source.transform.m_Children)
            {
                CloneObjects(child.m_GameObject, copy.transform, map);
            }

            return copy;
        }

        /// <summary>Copies the serialized fields: public or [SerializeField] ones of scripts, every field of engine types.</summary>
        private static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo field in t.GetFields(Declared))
                {
                    if (field.IsStatic || field.IsLiteral || field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }

                    if (!engine && !field.IsPublic && !field.IsDefined(typeof(SerializeField), true))
                    {
                        continue;
                    }

                    if (TryCopyValue(field.FieldType, field.GetValue(from), map, depth, out object value))
                    {
                        field.SetValue(to, value);
                    }
                }
            }
        }

        internal static bool IsEngineType(Type type) => type.Assembly == typeof(Object).Assembly;

        internal static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }

            if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract || type.IsPointer || type == typeof(object))
            {
                return false;
            }

            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(type.GetGenericArguments()[0]);
            }

            if (type.IsValueType)
            {
                return true;
            }

            return IsEngineType(type) || (type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? string.Empty).StartsWith("System"));
        }

        private static bool TryCopyValue(Type declared, object value, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = value;
            if (!IsSerializable(declared) && !(value != null && declared == typeof(object) && value is Object))
            {
                return false;
            }

            // The engine's own structs (a selectable's navigation) are copied field by field, so
            // that the references they hold follow the copy; other values are copied as they are.
            Type valueType = value?.GetType();
            if (value == null || value is string || (valueType.IsValueType && (valueType.IsPrimitive || valueType.IsEnum || !IsEngineType(valueType) || depth >= 7)))
            {
                return true;
            }

            if (value is Object reference)
            {
                copy = map.TryGetValue(reference, out Object mapped) ? mapped : reference;
                return true;
            }

            if (depth >= 7)
            {
                return false;
            }

            Type type = value.GetType();
            if (value is Array array)
            {
                Type element = type.GetElementType();
                Array result = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    TryCopyValue(element, array.GetValue(i), map, depth + 1, out object item);
                    result.SetValue(item, i);
                }

                copy = result;
                return true;
            }

            if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                IList result = (IList)Activator.CreateInstance(type);
                foreach (object each in list)
                {
                    TryCopyValue(element, each, map, depth + 1, out object item);
                    result.Add(item);
                }

                copy = result;
                return true;
            }

            object instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, instance, type, map, depth + 1);
            copy = instance;
            return true;
        }
    }
}
