// Stand-in for Unity's Resources: loads files under the game's src/Assets/Resources folder.
// Any file loads as a TextAsset; "<path>.prefab" loads as a prefab (below). Art that has no file
// (Texture, Sprite, Material, AudioClip, ...) loads as a blank placeholder of the asked type; a
// missing prefab or text gives null, as in Unity.
//
// A prefab file is plain text, one line each: a component's full type name (added to the root);
// "child NAME: Type, Type" (a child, or a path A/B, carrying those components); "fieldName N" (a
// serialized array of N elements). Each serialized field of the game's own components that is of
// a Component or GameObject type and left empty is bound to the child of that name if the file
// declares one, else to a blank placeholder child named after the field.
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
            foreach (Component component in declared)
            {
                Bind(children, component, arrays);
            }
            _prefabs[file] = prefab;
            return prefab;
        }

        private static GameObject ChildAt(GameObject root, string path)
        {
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

        private static void Bind(List<GameObject> children, Component component, Dictionary<string, int> arrays)
        {
            if (component.GetType().Assembly == typeof(Object).Assembly)
            {
                return;
            }
            foreach (FieldInfo field in EngineHost.SerializedFields(component.GetType()))
            {
                Type type = field.FieldType;
                int length;
                if (type.IsArray && arrays.TryGetValue(field.Name, out length))
                {
                    Type element = type.GetElementType();
                    var array = Array.CreateInstance(element, length);
                    for (int i = 0; i < length; i++)
                    {
                        array.SetValue(IsObjectType(element) ? Part(children, component, field.Name + i, element) : null, i);
                    }
                    field.SetValue(component, array);
                }
                else if (IsObjectType(type) && field.GetValue(component) as Object == null)
                {
                    field.SetValue(component, Part(children, component, field.Name, type));
                }
            }
        }

        private static bool IsObjectType(Type type) { return typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject); }

        /// <summary>
        /// The declared child of that name, else a blank placeholder child under the component.
        /// </summary>
        private static Object Part(List<GameObject> children, Component owner, string name, Type type)
        {
            GameObject child = children.FirstOrDefault(go => go.name == name);
            if (child == null)
            {
                child = new GameObject(name, false);
                child.transform.SetParentSilently(owner.transform);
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
