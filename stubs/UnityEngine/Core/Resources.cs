// Stands in for the Unity engine: assets loaded from the resources folder, prefabs read from a plain text form.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    /// <summary>
    /// Loads from UNITY_RESOURCES_PATH, else the first src/Resources found upward from the current directory.
    /// A path names a file without its extension: .prefab (a GameObject template, see PrefabReader),
    /// .png/.jpg/.jpeg (a Texture2D or Sprite), .json (a ScriptableObject's fields, for one), any other file (a TextAsset). A missing sprite, texture or render
    /// texture is a blank placeholder. Loaded assets are cached, as the engine does.
    /// </summary>
    public static class Resources
    {
        private static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg" };
        private static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>();
        private static string root;

        internal static string Root
        {
            get
            {
                if (root == null)
                {
                    root = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
                    for (DirectoryInfo dir = new DirectoryInfo(Directory.GetCurrentDirectory()); string.IsNullOrEmpty(root) && dir != null; dir = dir.Parent)
                    {
                        string candidate = Path.Combine(dir.FullName, "src", "Resources");
                        if (Directory.Exists(candidate))
                        {
                            root = candidate;
                        }
                    }

                    root = root ?? Path.Combine(Directory.GetCurrentDirectory(), "src", "Resources");
                }

                return root;
            }
        }

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + "|" + path;
            if (Cache.TryGetValue(key, out Object cached) && cached)
            {
                return cached;
            }

            string file = FindFiles(path, false).FirstOrDefault(f => Fits(f, systemTypeInstance));
            // Where no file fits, Unity's Resources.Load gives null. Here a Sprite, Texture2D,
            // Texture or RenderTexture request gets a blank 4 by 4 placeholder instead, and every
            // other type still gives null.
            Object asset = file != null ? LoadFile(file, systemTypeInstance) : Placeholder(path, systemTypeInstance);
            if (asset != null)
            {
                Cache[key] = asset;
            }

            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return FindFiles(path, true).Where(f => Fits(f, typeof(T))).Select(f => Load(Relative(f), typeof(T))).OfType<T>().ToArray();
        }

        /// <summary>
        /// The asset is loaded at once, before the request is returned. Unity's LoadAsync loads
        /// over later frames and sets asset only once the request is done.
        /// </summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { asset = Load<T>(path) };

        public static void UnloadAsset(Object assetToUnload)
        {
            // Only the cache entries holding this asset are dropped, so the next Load of its path
            // reads the file again into a new object. Unity's UnloadAsset frees the asset's loaded
            // data instead.
            foreach (string key in Cache.Where(p => p.Value == assetToUnload).Select(p => p.Key).ToList())
            {
                Cache.Remove(key);
            }
        }

        /// <summary>
        /// Nothing is freed here; a new operation is simply returned. Unity's UnloadUnusedAssets
        /// frees the loaded assets that nothing references any more.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

        private static bool IsImage(string file) => ImageExtensions.Contains(Path.GetExtension(file).ToLowerInvariant());

        private static bool IsPrefab(string file) => Path.GetExtension(file).ToLowerInvariant() == ".prefab";

        private static bool Fits(string file, Type type)
        {
            if (type == typeof(Object))
            {
                return true;
            }

            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                return IsPrefab(file);
            }

            if (type == typeof(Sprite) || typeof(Texture).IsAssignableFrom(type))
            {
                return IsImage(file);
            }

            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return Path.GetExtension(file).ToLowerInvariant() == ".json";
            }

            return type == typeof(TextAsset) && !IsPrefab(file) && !IsImage(file);
        }

        /// <summary>The files named by a path (without extension), or every file under it when it is a folder and all is asked.</summary>
        private static IEnumerable<string> FindFiles(string path, bool all)
        {
            string full = Path.Combine(Root, path.Replace('\\', '/').Trim('/'));
            IEnumerable<string> files = Enumerable.Empty<string>();
            string dir = Path.GetDirectoryName(full);
            if (Directory.Exists(dir))
            {
                string name = Path.GetFileName(full);
                files = Directory.GetFiles(dir)
                    .Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                    .OrderBy(f => IsPrefab(f) ? 0 : IsImage(f) ? 1 : 2);
            }

            if (all && Directory.Exists(full))
            {
                files = files.Concat(Directory.GetFiles(full, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal));
            }

            return files.Where(f => Path.GetExtension(f).ToLowerInvariant() != ".meta");
        }

        private static string Relative(string file)
        {
            string relative = Path.GetRelativePath(Root, file).Replace('\\', '/');
            return relative.Substring(0, relative.Length - Path.GetExtension(relative).Length);
        }

        private static Object LoadFile(string file, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            if (IsPrefab(file))
            {
                GameObject prefab = PrefabReader.Read(file, name);
                return typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : prefab;
            }

            if (IsImage(file))
            {
                Texture2D texture = new Texture2D(4, 4) { name = name };
                texture.LoadImage(File.ReadAllBytes(file));
                return type == typeof(Sprite) ? Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : texture;
            }

            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                // Unity keeps a ScriptableObject in its own serialized asset form and reads
                // private [SerializeField] fields too. Here the System.Text.Json reader constructs
                // the object and fills only its public fields and properties, matched by name.
                var asset = (Object)System.Text.Json.JsonSerializer.Deserialize(File.ReadAllText(file), type, new System.Text.Json.JsonSerializerOptions { IncludeFields = true });
                asset.name = name;
                return asset;
            }

            return new TextAsset(File.ReadAllText(file)) { name = name };
        }

        private static Object Placeholder(string path, Type type)
        {
            string name = Path.GetFileName(path.TrimEnd('/'));
            if (type == typeof(Sprite))
            {
                return Sprite.Create(new Texture2D(4, 4) { name = name }, new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
            }

            if (type == typeof(RenderTexture))
            {
                return new RenderTexture(4, 4, 0) { name = name };
            }

            return type == typeof(Texture2D) || type == typeof(Texture) ? new Texture2D(4, 4) { name = name } : null;
        }
    }

    /// <summary>
    /// Reads a prefab text file into an inactive template outside the scene. Lines:
    /// <c>component Full.Type.Name</c> adds a component to the current object,
    /// <c>child Name</c> opens a child whose lines are indented deeper,
    /// <c>inactive</c> makes the current object start inactive,
    /// <c>set Type.member value</c> sets a field or property of that component (or, for Type.field.member, of the
    /// [Serializable] object or struct in its field): None for a reference left empty, a child path (or ".", or after "/" a path from the prefab's root) for a
    /// reference, "@" and a resources path for a reference to another prefab or an asset (a sprite, a missing one blank), child paths separated by spaces
    /// for a list or array of references, two numbers for a Vector2 ("600 140"), else a number, bool, enum or string value,
    /// <c>on Type.event path Type.Method [path Type]</c> adds to that component's UnityEvent a persistent call of a public
    /// method of the component found at a path from the prefab's root ("." for the root), without parameters or with the
    /// component of that type found at the second path as its argument. Then every serialized reference left unset
    /// (a public or [SerializeField] field of a component or GameObject type, of a script: the engine's own components
    /// get theirs from set lines) gets a child named after the
    /// field carrying that type (an existing child of that name is used); the components that wiring adds
    /// are wired in turn, two levels deep. Null serialized arrays, lists, events and [Serializable] objects are made, before the on lines' calls are added. Blank lines and lines starting with # are skipped.
    /// </summary>
    internal static class PrefabReader
    {
        private const int WiringDepth = 2;
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static GameObject Read(string file, string name)
        {
            GameObject root = NewObject(name, null);
            List<Tuple<GameObject, string>> sets = new List<Tuple<GameObject, string>>();
            List<Tuple<GameObject, string>> calls = new List<Tuple<GameObject, string>>();
            Stack<Tuple<int, GameObject>> open = new Stack<Tuple<int, GameObject>>();
            open.Push(Tuple.Create(-1, root));
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }

                int indent = raw.Length - raw.TrimStart().Length;
                while (open.Count > 1 && open.Peek().Item1 >= indent)
                {
                    open.Pop();
                }

                GameObject current = open.Peek().Item2;
                string word = line.Split(' ')[0];
                string rest = line.Substring(word.Length).Trim();
                switch (word)
                {
                    case "component":
                        Type type = FindType(rest) ?? throw new InvalidDataException(file + ": unknown component type " + rest);
                        Engine.AddComponent(current, type);
                        break;
                    case "child":
                        open.Push(Tuple.Create(indent, NewObject(rest, current.transform)));
                        break;
                    case "inactive":
                        current.m_ActiveSelf = false;
                        break;
                    case "set":
                        sets.Add(Tuple.Create(current, rest));
                        break;
                    case "on":
                        calls.Add(Tuple.Create(current, rest));
                        break;
                    default:
                        throw new InvalidDataException(file + ": unknown line " + line);
                }
            }

            foreach (Tuple<GameObject, string> set in sets)
            {
                Set(set.Item1, set.Item2, file);
            }

            foreach (Component component in root.GetComponentsInChildren<Component>(true).ToList())
            {
                Wire(component, 0);
            }

            foreach (Tuple<GameObject, string> call in calls)
            {
                AddCall(root, call.Item1, call.Item2, file);
            }

            return root;
        }

        private static GameObject NewObject(string name, Transform parent)
        {
            GameObject go = new GameObject(name, parent == null);
            // Every object here gets a RectTransform stretched over its parent (anchors 0 to 1, no
            // size delta). A GameObject made in Unity gets a plain Transform, and a RectTransform
            // added there starts with centred anchors.
            Engine.ReplaceTransform(go, new RectTransform { anchorMin = Vector2.zero, anchorMax = Vector2.one, sizeDelta = Vector2.zero });
            if (parent != null)
            {
                go.transform.m_Parent = parent;
                parent.m_Children.Add(go.transform);
            }

            return go;
        }

        private static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>();

        /// <summary>The references that a set line left empty ("None"), which wiring does not fill.</summary>
        private static readonly HashSet<Tuple<object, string>> LeftEmpty = new HashSet<Tuple<object, string>>();

        internal static Type FindType(string name)
        {
            if (!Types.TryGetValue(name, out Type found))
            {
                Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                found = assemblies.Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
                    ?? assemblies.SelectMany(SafeTypes).FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
                Types[name] = found;
            }

            return found;
        }

        private static IEnumerable<Type> SafeTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        private static void Set(GameObject go, string line, string file)
        {
            int space = line.IndexOf(' ');
            string target = space < 0 ? line : line.Substring(0, space);
            string text = space < 0 ? string.Empty : line.Substring(space + 1);
            int dot = target.IndexOf('.');
            while (dot >= 0 && !go.m_Components.Any(c => c.GetType().FullName == target.Substring(0, dot) || c.GetType().Name == target.Substring(0, dot)))
            {
                dot = target.IndexOf('.', dot + 1);
            }

            object component = FindComponent(go, dot < 0 ? target : target.Substring(0, dot), file);
            string[] memberPath = target.Substring(dot + 1).Split('.');
            FieldInfo field = null;
            PropertyInfo property = null;
            Stack<Tuple<object, FieldInfo, object>> owners = new Stack<Tuple<object, FieldInfo, object>>();
            for (int i = 0; i < memberPath.Length; i++)
            {
                if (i > 0)
                {
                    object owner = component;
                    component = field.GetValue(owner) ?? Activator.CreateInstance(field.FieldType, true);
                    owners.Push(Tuple.Create(owner, field, component));
                }

                field = null;
                property = null;
                for (Type t = component.GetType(); t != null && field == null && property == null; t = t.BaseType)
                {
                    field = t.GetField(memberPath[i], Members | BindingFlags.DeclaredOnly);
                    property = field == null ? t.GetProperty(memberPath[i], Members | BindingFlags.DeclaredOnly) : null;
                }
            }

            Type memberType = field?.FieldType ?? property?.PropertyType ?? throw new InvalidDataException(file + ": no member " + target);
            object value;
            if ((memberType == typeof(GameObject) || typeof(Component).IsAssignableFrom(memberType)) && text == "None")
            {
                value = null;
                LeftEmpty.Add(Tuple.Create((object)component, field?.Name));
            }
            else if (memberType == typeof(GameObject) || typeof(Component).IsAssignableFrom(memberType))
            {
                GameObject found = text.StartsWith("@")
                    ? Resources.Load<GameObject>(text.Substring(1)) ?? throw new InvalidDataException(file + ": no prefab " + text)
                    : (text == "." ? go.transform : text == "/" ? go.transform.root : text.StartsWith("/") ? go.transform.root.Find(text.Substring(1)) : go.transform.Find(text))?.gameObject ?? throw new InvalidDataException(file + ": no child " + text + " under " + go.name);
                value = memberType == typeof(GameObject) ? found : (object)found.GetComponent(memberType);
            }
            else if (typeof(Object).IsAssignableFrom(memberType) && text.StartsWith("@"))
            {
                value = Resources.Load(text.Substring(1), memberType);
            }
            else if (memberType.IsArray || (memberType.IsGenericType && memberType.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type itemType = memberType.IsArray ? memberType.GetElementType() : memberType.GetGenericArguments()[0];
                IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
                foreach (string path in text.Split(' '))
                {
                    GameObject found = go.transform.Find(path)?.gameObject ?? throw new InvalidDataException(file + ": no child " + path + " under " + go.name);
                    items.Add(itemType == typeof(GameObject) ? found : (object)found.GetComponent(itemType));
                }

                Array array = Array.CreateInstance(itemType, items.Count);
                items.CopyTo(array, 0);
                value = memberType.IsArray ? array : items;
            }
            else if (memberType.IsEnum)
            {
                value = Enum.Parse(memberType, text);
            }
            else if (memberType == typeof(Vector2))
            {
                float[] xy = text.Split(' ').Select(n => float.Parse(n, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                value = new Vector2(xy[0], xy[1]);
            }
            else
            {
                value = Convert.ChangeType(text.Replace("\\n", "\n"), memberType, System.Globalization.CultureInfo.InvariantCulture);
            }

            if (field != null)
            {
                field.SetValue(component, value);
            }
            else
            {
                property.SetValue(component, value);
            }

            // Back up the path, so that a struct (a selectable's navigation) changed in its copy is kept.
            foreach (Tuple<object, FieldInfo, object> link in owners)
            {
                link.Item2.SetValue(link.Item1, link.Item3);
            }
        }

        private static void AddCall(GameObject root, GameObject go, string line, string file)
        {
            string[] words = line.Split(' ');
            if (words.Length != 3 && words.Length != 5)
            {
                throw new InvalidDataException(file + ": on Type.event path Type.Method [path Type]: " + line);
            }

            Transform targetObject = words[1] == "." ? root.transform : root.transform.Find(words[1]);
            Component source = FindComponent(go, words[0].Substring(0, words[0].LastIndexOf('.')), file);
            Component target = FindComponent(targetObject?.gameObject ?? throw new InvalidDataException(file + ": no child " + words[1]), words[2].Substring(0, words[2].LastIndexOf('.')), file);
            string eventName = words[0].Substring(words[0].LastIndexOf('.') + 1);
            object unityEvent = source.GetType().GetProperty(eventName, Members)?.GetValue(source) ?? source.GetType().GetField(eventName, Members)?.GetValue(source);
            if (!(unityEvent is Events.UnityEventBase events))
            {
                throw new InvalidDataException(file + ": no event " + words[0]);
            }

            Transform argument = words.Length == 3 ? null : words[3] == "." ? root.transform : root.transform.Find(words[3]);
            events.AddPersistentCall(target, words[2].Substring(words[2].LastIndexOf('.') + 1), words.Length == 3 ? null : FindComponent(argument?.gameObject ?? throw new InvalidDataException(file + ": no child " + words[3]), words[4], file));
        }

        private static Component FindComponent(GameObject go, string typeName, string file)
        {
            return go.m_Components.FirstOrDefault(c => c.GetType().FullName == typeName || c.GetType().Name == typeName)
                ?? throw new InvalidDataException(file + ": no component " + typeName + " on " + go.name);
        }

        /// <summary>Gives each unset serialized reference of the component a child of that name and type, as the editor's wiring would.</summary>
        private static void Wire(Component component, int depth)
        {
            if (component is Transform)
            {
                return;
            }

            for (Type t = component.GetType(); t != null && t.Assembly != typeof(Component).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(Members | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false) || (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true)))
                    {
                        continue;
                    }

                    Type type = field.FieldType;
                    object value = field.GetValue(component);
                    bool reference = type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters);
                    if (value == null && !reference && !typeof(Object).IsAssignableFrom(type) && type != typeof(string) && type.IsClass && Engine.IsSerializable(type))
                    {
                        bool hasConstructor = type.IsArray || type.GetConstructor(Members, null, Type.EmptyTypes, null) != null;
                        if (hasConstructor)
                        {
                            field.SetValue(component, type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type, true));
                        }

                        continue;
                    }

                    if (!reference || (value is Object existing && existing) || LeftEmpty.Contains(Tuple.Create((object)component, field.Name)))
                    {
                        continue;
                    }

                    // Unity leaves a serialized reference that was never assigned as null (shown
                    // as None). Here a child named after the field is found or made, so the
                    // reference is filled, unless a set line named it None.
                    Transform child = component.transform.Find(field.Name) ?? NewObject(field.Name, component.transform).transform;
                    if (type == typeof(GameObject))
                    {
                        field.SetValue(component, child.gameObject);
                        continue;
                    }

                    Component wired = child.gameObject.GetComponent(type);
                    if (wired == null)
                    {
                        wired = Engine.AddComponent(child.gameObject, type);
                        field.SetValue(component, wired);
                        if (depth + 1 < WiringDepth)
                        {
                            Wire(wired, depth + 1);
                        }
                    }
                    else
                    {
                        field.SetValue(component, wired);
                    }
                }
            }
        }
    }
}
