// Stand-in for UnityEngine (core): what Unity's serialization does for prefabs and scenes.
// Resources.Load builds a prefab asset from the component class its path names; FillPlaceholders
// stands for the contents of a prefab or scene file (each null serialized reference gets a
// placeholder, with the few values and wirings that the code relies on); Clone is Instantiate
// (subtree copy, serialized fields copied, references inside the subtree re-pointed to the clones).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>The PrefabHandler paths whose last segment is not the component's class name.</summary>
        private static readonly Dictionary<string, string> classByPath = new Dictionary<string, string>
        {
            { "Prefabs/Common/SettingsPrefab", "Settings" },
            { "Prefabs/Common/onoff_switch", "OnOffSwitch" },
            { "Prefabs/Lobby/menu_icon", "MenuBar" },
            { "Prefabs/Lobby/settings_icon", "SettingsIcon" },
            { "Prefabs/Lobby/Player_buttons", "PlayerButtons" },
            { "Prefabs/Lobby/thought_pannel", "ThoughtPannel" },
            { "Prefabs/Common/Profile/EditProfilePrefab", "EditProfile" },
            { "Prefabs/Common/Profile/UploadImagePopUpNew", "UploadImagePopUp" },
        };

        private static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

        /// <summary>The prefab asset (a GameObject that is not live) for path, or null if no
        /// component class matches; cached per path.</summary>
        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out GameObject asset) && asset)
                return asset;
            // Unity looks the asset up by its path inside a Resources folder; here only the path's
            // last segment (or the mapped name above) counts, so any two paths ending in the same
            // class name give the same kind of prefab, each cached separately.
            string className = classByPath.TryGetValue(path, out string mapped) ? mapped : path.Substring(path.LastIndexOf('/') + 1);
            Type type = Prefabs.FindComponentType(className);
            if (type == null)
                return null;
            asset = new GameObject(className);
            Prefabs.FillPlaceholders(asset.AddComponentInternal(type), 0);
            loaded[path] = asset;
            return asset;
        }

        internal static void Clear()
        {
            foreach (GameObject asset in loaded.Values)
            {
                foreach (GameObject g in Lifecycle.Subtree(asset))
                {
                    g.destroyed = true;
                    foreach (Component c in g.components)
                        c.destroyed = true;
                }
            }
            loaded.Clear();
        }
    }

    internal static class Prefabs
    {
        private const int PlaceholderListLength = 4;
        private const int MaxDepth = 12;
        private const BindingFlags InstanceFields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly Assembly engineAssembly = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, FieldInfo[]> engineFields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();
        /// <summary>Objects the prefab files keep hidden, whose state the code reads before it sets it.</summary>
        private static readonly HashSet<string> hiddenInPrefab = new HashSet<string>
        {
            "TimeSlotView.selected", "WarZonePopup.myWarsSelectedImage", "WarZonePopup.warRequestSelectedImage",
            "WarZonePopup.watchWarSelectedImage", "WarZonePopup.completedWarSelectedImage", "PuzzlePopup.myPuzzlesSelectedImage",
            "PuzzlePopup.puzzleRequestsSelectedImage", "UserListPopup.membersSelectedImage", "UserListPopup.coachesSelectedImage",
            "ChatGroupRow.selectedImage"
        };
        /// <summary>Toggles the prefab files keep on.</summary>
        private static readonly HashSet<string> onInPrefab = new HashSet<string> { "CreateGroupPopup.academyButton" };
        /// <summary>Labels the prefab files hold, where the code saves or compares them.</summary>
        private static readonly Dictionary<string, string> textInPrefab = new Dictionary<string, string>
        {
            { "EditProfile.maleText", "Male" }, { "EditProfile.femaleText", "Female" },
            { "SinglePlayerProfilePopup.maleText", "Male" }, { "SinglePlayerProfilePopup.femaleText", "Female" }
        };
        /// <summary>Switch knobs, which the prefab files place off centre: the code reads a switch's state from the sign of x.</summary>
        private static readonly Dictionary<string, float> xInPrefab = new Dictionary<string, float>
        {
            { "OnOffSwitch.onoffhider", 30 }, { "TeamOpponentSelectionPanel.switchThumb", -30 }
        };
        /// <summary>Transforms the prefab files take from the object of another field.</summary>
        private static readonly Dictionary<string, string> transformInPrefab = new Dictionary<string, string>
        {
            { "ImageCropper.actualImageTransform", "actualImage" }
        };
        /// <summary>Scroll views the prefab files wire: their content field and the method their onValueChanged calls.</summary>
        private static readonly Dictionary<string, (string content, string method)> scrollInPrefab = new Dictionary<string, (string, string)>
        {
            { "SnapScroller.scrollRect", ("itemsContainer", "OnValueChange") }
        };

        internal static Type FindComponentType(string className)
        {
            lock (typesByName)
            {
                if (typesByName.TryGetValue(className, out Type cached))
                    return cached;
                Type found = null;
                foreach (Assembly asm in System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(engineAssembly).Assemblies)
                {
                    Type[] types;
                    try
                    {
                        types = asm.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types;
                    }
                    foreach (Type t in types)
                    {
                        // A project class replaces an engine class of the same name, and among
                        // project classes the first one found is kept; Unity makes no such choice,
                        // as it binds a path to an asset, not to a class name.
                        if (t != null && t.Name == className && !t.IsAbstract && typeof(Component).IsAssignableFrom(t)
                            && (found == null || found.Assembly == engineAssembly))
                            found = t;
                    }
                }
                if (found != null)
                    typesByName[className] = found;
                return found;
            }
        }

        /// <summary>Serialized fields of a project type: [SerializeField] or public, instance, not
        /// readonly/const, of a type Unity serializes; the class and all its project bases.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (serializedFields)
            {
                if (serializedFields.TryGetValue(type, out FieldInfo[] fields))
                    return fields;
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && t.Assembly != engineAssembly; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(InstanceFields))
                    {
                        if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                            continue;
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
                            list.Add(f);
                    }
                }
                fields = list.ToArray();
                serializedFields[type] = fields;
                return fields;
            }
        }

        private static bool IsSerializable(Type t)
        {
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializableElement(t.GetGenericArguments()[0]);
            return IsSerializableElement(t);
        }

        private static bool IsSerializableElement(Type t)
        {
            // Unity also serializes fields whose type is a custom [Serializable] class or struct;
            // here only primitives, enums, strings, Object references and engine value types
            // count, so such project fields are neither filled with placeholders nor copied by
            // Clone.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Assembly == engineAssembly);
        }

        /// <summary>State fields of an engine component type (UI values etc.), below Behaviour.</summary>
        private static FieldInfo[] EngineFields(Type type)
        {
            lock (engineFields)
            {
                if (engineFields.TryGetValue(type, out FieldInfo[] fields))
                    return fields;
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(InstanceFields))
                    {
                        if (!f.IsInitOnly && !f.IsLiteral && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                            list.Add(f);
                    }
                }
                fields = list.ToArray();
                engineFields[type] = fields;
                return fields;
            }
        }

        /// <summary>Gives each null serialized reference of a project component a placeholder, as
        /// a prefab or scene file would: a child object carrying the component (filled in turn),
        /// a child GameObject, a blank asset, "" for strings, four rows for a component list.</summary>
        internal static void FillPlaceholders(Component c, int depth)
        {
            if (c is Button && c.gameObject.GetComponentsInChildren<Text>(true).Length == 0)
                CreateChild(c.gameObject, "Text").AddComponentInternal(typeof(Text));
            if (c.GetType().Assembly == engineAssembly || depth > MaxDepth)
                return;
            FieldInfo[] fields = SerializedFields(c.GetType());
            foreach (FieldInfo f in fields)
            {
                if (f.GetValue(c) != null)
                    continue;
                string key = f.DeclaringType.Name + "." + f.Name;
                object value = transformInPrefab.ContainsKey(key) ? null : Placeholder(f.FieldType, f.Name, c.gameObject, depth);
                GameObject g = value as GameObject ?? (value as Component)?.gameObject;
                if (g != null && hiddenInPrefab.Contains(key))
                    g.activeSelfFlag = false;
                if (g != null && xInPrefab.TryGetValue(key, out float x))
                    g.rectTransform.localPos = new Vector3(x, 0, 0);
                if (value is Toggle toggle && onInPrefab.Contains(key))
                    toggle.isOnValue = true;
                if (value is Text text && textInPrefab.TryGetValue(key, out string label))
                    text.textValue = label;
                if (value != null)
                    f.SetValue(c, value);
            }
            foreach (FieldInfo f in fields)
            {
                string key = f.DeclaringType.Name + "." + f.Name;
                if (transformInPrefab.TryGetValue(key, out string other) && f.GetValue(c) == null)
                    f.SetValue(c, ((Component)Array.Find(fields, o => o.Name == other).GetValue(c)).gameObject.rectTransform);
                if (scrollInPrefab.TryGetValue(key, out (string content, string method) wiring) && f.GetValue(c) is ScrollRect scroll)
                {
                    scroll.content = (RectTransform)Array.Find(fields, o => o.Name == wiring.content).GetValue(c);
                    scroll.valueChangedTarget = c;
                    scroll.valueChangedMethod = wiring.method;
                }
            }
        }

        private static object Placeholder(Type type, string name, GameObject owner, int depth)
        {
            if (type == typeof(string))
                return "";
            if (type == typeof(GameObject))
                return CreateChild(owner, name);
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract)
                    return null;
                GameObject child = CreateChild(owner, name);
                Component comp = child.AddComponentInternal(type);
                FillPlaceholders(comp, depth + 1);
                return comp;
            }
            if (type == typeof(Sprite))
                return Sprite.Blank();
            if (type == typeof(Texture) || type == typeof(Texture2D))
                return new Texture2D(2, 2);
            if (type == typeof(Font))
                return new Font();
            if (type == typeof(AudioClip))
                return new AudioClip();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                if (element == typeof(GameObject) || (typeof(Component).IsAssignableFrom(element) && !element.IsAbstract))
                {
                    for (int i = 0; i < PlaceholderListLength; i++)
                        list.Add(Placeholder(element, name + "[" + i + "]", owner, depth));
                }
                return list;
            }
            if (type.IsArray)
                return Array.CreateInstance(type.GetElementType(), 0);
            return null;
        }

        private static GameObject CreateChild(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.rectTransform.SetParentRaw(parent.rectTransform);
            return child;
        }

        /// <summary>Instantiate: copies the GameObject subtree of original with its components,
        /// the clone at scene root and live; returns the clone matching original.</summary>
        internal static Object Clone(Object original)
        {
            GameObject root = original as GameObject ?? (original as Component)?.gameObject;
            // Unity's Instantiate also copies other Objects such as ScriptableObjects or
            // Materials; here anything that is not a GameObject or a component throws.
            if (ReferenceEquals(root, null))
                throw new ArgumentException("The stand-in only instantiates GameObjects and components.");
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneTree(root, null, map, pairs);
            clone.name = root.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> pair in pairs)
                CopyFields(pair.Key, pair.Value, map);
            Lifecycle.MakeLive(clone);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject copy = new GameObject(source.name);
            copy.activeSelfFlag = source.activeSelfFlag;
            copy.rectTransform.CopyGeometry(source.rectTransform);
            if (!ReferenceEquals(parent, null))
                copy.rectTransform.SetParentRaw(parent);
            map[source] = copy;
            map[source.rectTransform] = copy.rectTransform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                Component cc = copy.AddComponentInternal(c.GetType());
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (Transform child in source.rectTransform.children)
            {
                if (!child.gameObject.destroyed)
                    CloneTree(child.gameObject, copy.rectTransform, map, pairs);
            }
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b)
                ((Behaviour)to).enabledFlag = b.enabledFlag;
            FieldInfo[] fields = from.GetType().Assembly == engineAssembly ? EngineFields(from.GetType()) : SerializedFields(from.GetType());
            foreach (FieldInfo f in fields)
                f.SetValue(to, Remap(f.GetValue(from), map));
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out Object clone) ? clone : obj;
                case Array array:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        arrayCopy.SetValue(Remap(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    IList listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                        listCopy.Add(Remap(item, map));
                    return listCopy;
                default:
                    return value;
            }
        }
    }
}
