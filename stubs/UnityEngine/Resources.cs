// Stand-in for Unity's Resources: loads files under the game's src/Assets/Resources folder.
// Any file loads as a TextAsset; "<path>.prefab" loads as a prefab (below). Art that has no file
// (Texture, Sprite, Material, AudioClip, ...) loads as a blank placeholder of the asked type; a
// missing prefab or text gives null, as in Unity.
//
// A prefab file is plain text, one line each: a component's full type name (added to the root);
// "child NAME: Type, Type" (a child, or a path A/B, carrying those components); "fieldName N" (a
// serialized array of N elements); "set PATH FIELD VALUE" (sets that serialized field of the
// object at PATH, "." for the root; FIELD may name a field of a serializable class field, as
// a.b; VALUE is "@PATH" for that object or its component, "@PATH @PATH ..." for an array of
// them, else a plain value such as an enum name); "clip PATH NAME LENGTH [FUNCTION@TIME ...]" (a
// clip of the Animation on the object at PATH, its length in seconds and its events, each sending
// that function at that time; the first clip of an Animation is its default one). Each serialized
// field of the game's own components that is of a Component or GameObject type and left empty is
// bound to the declared child of that name (under the component first), else to a blank
// placeholder child named after the field; a serializable class field that a set line filled has
// its other fields bound the same way.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();

        /// <summary>
        /// Serializable class values that set lines filled; their other fields are bound too.
        /// </summary>
        private static readonly HashSet<object> _filled = new HashSet<object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = FindFile(path);
            bool wantsComponent = typeof(Component).IsAssignableFrom(systemTypeInstance);
            if (file != null && file.EndsWith(".prefab"))
            {
                GameObject prefab = LoadPrefab(path, file);
                return wantsComponent ? prefab.GetComponent(systemTypeInstance) : prefab;
            }
            if (file != null && (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset)))
            {
                return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(TextAsset) || wantsComponent)
            {
                return null;
            }
            var placeholder = (Object)Activator.CreateInstance(systemTypeInstance, true);
            placeholder.name = Path.GetFileName(path);
            return placeholder;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
        }

        private static string FindFile(string path)
        {
            string full = Path.Combine(EngineHost.ResourcesPath, path);
            string folder = Path.GetDirectoryName(full);
            if (!Directory.Exists(folder))
            {
                return null;
            }
            string name = Path.GetFileName(full);
            return Directory.GetFiles(folder).OrderBy(f => f.EndsWith(".prefab") ? 0 : 1)
                .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta"));
        }

        #region prefabs

        private static GameObject LoadPrefab(string path, string file)
        {
            GameObject prefab;
            if (_prefabs.TryGetValue(file, out prefab))
            {
                return prefab;
            }
            prefab = new GameObject(Path.GetFileName(path), false) { IsPrefabAsset = true };
            var declared = new List<Component>();
            var children = new List<GameObject>();
            var arrays = new Dictionary<string, int>();
            var sets = new List<string[]>();
            var clips = new List<string[]>();
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                if (line.StartsWith("child "))
                {
                    string[] parts = line.Substring(6).Split(':');
                    GameObject child = ChildAt(prefab, parts[0].Trim());
                    children.Add(child);
                    if (parts.Length > 1)
                    {
                        declared.AddRange(parts[1].Split(',').Select(t => t.Trim()).Where(t => t.Length > 0).Select(t => child.AddComponent(FindType(t))));
                    }
                }
                else if (line.StartsWith("set "))
                {
                    sets.Add(line.Substring(4).Split(new[] { ' ' }, 3));
                }
                else if (line.StartsWith("clip "))
                {
                    clips.Add(line.Substring(5).Split(' '));
                }
                else if (line.Contains(" "))
                {
                    string[] parts = line.Split(' ');
                    arrays[parts[0]] = int.Parse(parts[1]);
                }
                else
                {
                    declared.Add(prefab.AddComponent(FindType(line)));
                }
            }
            foreach (string[] set in sets)
            {
                Set(prefab, set[0], set[1], set[2]);
            }
            foreach (string[] clip in clips)
            {
                AddClip(prefab, clip);
            }
            foreach (Component component in declared)
            {
                if (component.GetType().Assembly != typeof(Object).Assembly)
                {
                    Bind(children, component.transform, component, arrays);
                }
            }
            _prefabs[file] = prefab;
            return prefab;
        }

        private static GameObject ChildAt(GameObject root, string path)
        {
            if (path == ".")
            {
                return root;
            }
            Transform current = root.transform;
            foreach (string name in path.Split('/'))
            {
                Transform next = current.Find(name);
                if (next == null)
                {
                    next = new GameObject(name, false).transform;
                    next.SetParentSilently(current);
                }
                current = next;
            }
            return current.gameObject;
        }

        private static void Bind(List<GameObject> children, Transform owner, object target, Dictionary<string, int> arrays)
        {
            foreach (FieldInfo field in EngineHost.SerializedFields(target.GetType()))
            {
                Type type = field.FieldType;
                int length;
                if (type.IsArray && arrays.TryGetValue(field.Name, out length))
                {
                    Type element = type.GetElementType();
                    var array = Array.CreateInstance(element, length);
                    for (int i = 0; i < length; i++)
                    {
                        array.SetValue(IsObjectType(element) ? Part(children, owner, field.Name + i, element) : null, i);
                    }
                    field.SetValue(target, array);
                }
                else if (IsObjectType(type) && field.GetValue(target) as Object == null)
                {
                    field.SetValue(target, Part(children, owner, field.Name, type));
                }
                else if (_filled.Contains(field.GetValue(target)))
                {
                    Bind(children, owner.Find(field.Name) ?? owner, field.GetValue(target), arrays);
                }
            }
        }

        private static void Set(GameObject prefab, string path, string fieldPath, string value)
        {
            GameObject holder = ChildAt(prefab, path);
            string[] names = fieldPath.Split('.');
            object target = holder.Components.First(c => EngineHost.SerializedFields(c.GetType()).Any(f => f.Name == names[0]));
            foreach (string name in names.Take(names.Length - 1))
            {
                FieldInfo outer = EngineHost.SerializedFields(target.GetType()).First(f => f.Name == name);
                object inner = outer.GetValue(target) ?? Activator.CreateInstance(outer.FieldType, true);
                outer.SetValue(target, inner);
                _filled.Add(inner);
                target = inner;
            }
            FieldInfo field = EngineHost.SerializedFields(target.GetType()).First(f => f.Name == names[names.Length - 1]);
            Type type = field.FieldType;
            if (type.IsArray && value.StartsWith("@"))
            {
                string[] paths = value.Split(' ');
                var array = Array.CreateInstance(type.GetElementType(), paths.Length);
                for (int i = 0; i < paths.Length; i++)
                {
                    array.SetValue(Reference(prefab, paths[i], type.GetElementType()), i);
                }
                field.SetValue(target, array);
            }
            else if (value.StartsWith("@"))
            {
                field.SetValue(target, Reference(prefab, value, type));
            }
            else
            {
                field.SetValue(target, type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Declares a clip line's clip, with its length and its events, on the Animation at its path.
        /// </summary>
        private static void AddClip(GameObject prefab, string[] clip)
        {
            var declared = new AnimationClip { name = clip[1], length = ParseFloat(clip[2]) };
            foreach (string[] animationEvent in clip.Skip(3).Select(e => e.Split('@')).OrderBy(e => ParseFloat(e[1])))
            {
                declared.Events.Add(new KeyValuePair<float, string>(ParseFloat(animationEvent[1]), animationEvent[0]));
            }
            ChildAt(prefab, clip[0]).GetComponent<Animation>().AddDeclaredClip(declared);
        }

        private static float ParseFloat(string value) { return float.Parse(value, System.Globalization.CultureInfo.InvariantCulture); }

        private static object Reference(GameObject prefab, string value, Type type)
        {
            GameObject part = ChildAt(prefab, value.Substring(1));
            return type == typeof(GameObject) ? (object)part : part.GetComponent(type);
        }

        private static bool IsObjectType(Type type) { return typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject); }

        /// <summary>
        /// The declared child of that name (under the owner first), else a blank placeholder child
        /// under the owner.
        /// </summary>
        private static Object Part(List<GameObject> children, Transform owner, string name, Type type)
        {
            GameObject child = children.FirstOrDefault(go => go.name == name && go.transform.IsChildOf(owner))
                ?? children.FirstOrDefault(go => go.name == name);
            if (child == null)
            {
                child = new GameObject(name, false);
                child.transform.SetParentSilently(owner);
                if (type != typeof(GameObject) && type != typeof(Transform) && !type.IsAbstract)
                {
                    child.AddComponent(type);
                }
            }
            if (type == typeof(GameObject))
            {
                return child;
            }
            return child.GetComponent(type) ?? (type.IsAbstract ? null : child.AddComponent(type));
        }

        internal static Type FindType(string name)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(name);
                if (type != null)
                {
                    return type;
                }
            }
            throw new TypeLoadException("Prefab component type not found: " + name);
        }

        #endregion
    }
}
