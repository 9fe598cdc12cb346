// Stand-in for the Unity engine's player loop and scene handling: keeps the scene's objects, runs
// one frame a call (Start, Update, coroutines, Invoke, animation clips, LateUpdate, end of frame,
// pending destroys), loads a scene by destroying what is not kept on load and creating the entry
// object that the host registered for that scene name, and clones objects for Instantiate. The
// host program (example/) and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly List<GameObject> _roots = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> _pendingDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly List<string> _sceneNames = new List<string>();
        private static readonly Dictionary<string, Type> _sceneEntries = new Dictionary<string, Type>();
        private static string _pendingScene;
        private static string _resourcesPath;
        private static string _dataPath;

        /// <summary>
        /// Seconds of game time that one frame takes at Time.timeScale 1.
        /// </summary>
        public const float FrameStep = 1f / 30f;

        public static string CurrentScene { get; private set; }

        public static int CurrentSceneIndex { get { return _sceneNames.IndexOf(CurrentScene); } }

        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// The folder that Resources.Load reads: src/Assets/Resources of the game, found above the
        /// running program unless the host sets it.
        /// </summary>
        public static string ResourcesPath
        {
            get { return _resourcesPath ?? (_resourcesPath = FindResources()); }
            set { _resourcesPath = value; }
        }

        /// <summary>
        /// Application.persistentDataPath; PlayerPrefs keeps its file here.
        /// </summary>
        public static string DataPath
        {
            get
            {
                if (_dataPath == null)
                {
                    // The default is a fixed folder under the system temp path, unlike Unity's
                    // persistentDataPath, which is a folder per company and product.
                    DataPath = Path.Combine(Path.GetTempPath(), "game-data");
                }
                return _dataPath;
            }
            set
            {
                _dataPath = value;
                Directory.CreateDirectory(value);
                PlayerPrefs.Reload();
            }
        }

        #region scenes

        public static void RegisterScene(string name, Type entry)
        {
            if (!_sceneNames.Contains(name))
            {
                _sceneNames.Add(name);
            }
            _sceneEntries[name] = entry;
        }

        public static string SceneName(int index) { return _sceneNames[index]; }

        /// <summary>
        /// Loads the scene now: what is not kept on load is destroyed, then the scene's entry object
        /// is created and every behaviour hears OnLevelWasLoaded.
        /// </summary>
        public static void LoadScene(string name)
        {
            _pendingScene = null;
            foreach (GameObject root in _roots.Where(r => !r.KeepOnLoad).ToList())
            {
                DestroyNow(root);
            }
            CurrentScene = name;
            // An unknown name still clears the scene and joins the list, whereas Unity does not
            // load a scene that is missing from the build settings.
            if (!_sceneNames.Contains(name))
            {
                _sceneNames.Add(name);
            }
            Type entry;
            if (_sceneEntries.TryGetValue(name, out entry) && entry != null)
            {
                new GameObject(name).AddComponent(entry);
            }
            foreach (MonoBehaviour behaviour in ActiveBehaviours())
            {
                CallMessage(behaviour, "OnLevelWasLoaded", CurrentSceneIndex);
            }
        }

        /// <summary>
        /// Loads the scene at the start of the next frame, as Unity's scene loading does.
        /// </summary>
        public static void RequestScene(string name) { _pendingScene = name; }

        #endregion

        #region player loop

        public static void Frame()
        {
            if (_pendingScene != null)
            {
                LoadScene(_pendingScene);
            }
            // Game time moves by the fixed FrameStep each frame rather than by real elapsed time
            // as in Unity.
            Time.Advance(FrameStep);

            foreach (MonoBehaviour behaviour in ActiveBehaviours().Where(b => b.enabled && !b.Started))
            {
                behaviour.Started = true;
                object result = Call(behaviour, "Start");
                if (result is IEnumerator routine)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            // No FixedUpdate, physics or OnGUI step runs in this loop, unlike Unity's player loop.
            foreach (MonoBehaviour behaviour in ActiveBehaviours().Where(b => b.enabled && b.Started))
            {
                Call(behaviour, "Update");
            }
            RunCoroutines(false);
            foreach (MonoBehaviour behaviour in AllBehaviours().ToList())
            {
                foreach (var due in behaviour.Invokes.Where(i => i.Value <= Time.time).ToList())
                {
                    behaviour.Invokes.Remove(due);
                    if (!behaviour.IsDestroyed)
                    {
                        // A name with no parameterless method does nothing here, where Unity logs
                        // an error for an Invoke it cannot call.
                        Call(behaviour, due.Key);
                    }
                }
            }
            Animation.AdvanceAll(Time.deltaTime);
            foreach (MonoBehaviour behaviour in ActiveBehaviours().Where(b => b.enabled && b.Started))
            {
                Call(behaviour, "LateUpdate");
            }
            RunCoroutines(true);
            foreach (var due in _pendingDestroys.Where(d => d.Value <= Time.time).ToList())
            {
                _pendingDestroys.Remove(due);
                DestroyNow(due.Key);
            }
            Input.EndFrame();
        }

        /// <summary>
        /// Runs frames until the given seconds of game time have passed.
        /// </summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end && !QuitRequested)
            {
                Frame();
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour behaviour in ActiveBehaviours())
            {
                foreach (Coroutine coroutine in behaviour.Coroutines.ToList())
                {
                    if (coroutine.IsReady(endOfFrame) && behaviour.gameObject.activeInHierarchy)
                    {
                        coroutine.Step();
                    }
                }
            }
        }

        /// <summary>
        /// Forgets every object, pending destroy and scene, and sets the clock back to zero.
        /// </summary>
        public static void Reset()
        {
            // An OnDestroy may create an object (a singleton asked for while tearing down): those go too.
            for (int pass = 0; pass < 5 && _roots.Count > 0; pass++)
            {
                foreach (GameObject root in _roots.ToList())
                {
                    DestroyNow(root);
                }
            }
            _pendingDestroys.Clear();
            _pendingScene = null;
            CurrentScene = null;
            QuitRequested = false;
            Time.Reset();
        }

        #endregion

        #region objects

        internal static void AddRoot(GameObject go)
        {
            if (!_roots.Contains(go))
            {
                _roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go) { _roots.Remove(go); }

        /// <summary>
        /// The root objects of the scene, the ones kept on load among them.
        /// </summary>
        public static IEnumerable<GameObject> Roots() { return _roots.ToList(); }

        internal static IEnumerable<GameObject> SelfAndDescendants(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.Children.ToList())
            {
                foreach (GameObject descendant in SelfAndDescendants(child.gameObject))
                {
                    yield return descendant;
                }
            }
        }

        internal static IEnumerable<GameObject> ActiveObjects()
        {
            return Roots().SelectMany(SelfAndDescendants).Where(go => go.activeInHierarchy).ToList();
        }

        private static IEnumerable<MonoBehaviour> AllBehaviours()
        {
            return Roots().SelectMany(SelfAndDescendants).SelectMany(go => go.Components.OfType<MonoBehaviour>());
        }

        private static List<MonoBehaviour> ActiveBehaviours()
        {
            return ActiveObjects().SelectMany(go => go.Components.OfType<MonoBehaviour>()).ToList();
        }

        internal static Transform TransformOf(Object obj)
        {
            if (obj is GameObject go)
            {
                return go.transform;
            }
            return obj is Component component && component.gameObject != null ? component.transform : null;
        }

        #endregion

        #region lifecycle

        internal static void Awake(Component component)
        {
            if (component is MonoBehaviour behaviour && !behaviour.Awoken)
            {
                behaviour.Awoken = true;
                Call(behaviour, "Awake");
                if (behaviour.enabled && !behaviour.IsDestroyed)
                {
                    Call(behaviour, "OnEnable");
                }
            }
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (GameObject item in SelfAndDescendants(go).ToList())
            {
                if (item.activeInHierarchy != active)
                {
                    continue;
                }
                foreach (MonoBehaviour behaviour in item.Components.OfType<MonoBehaviour>().ToList())
                {
                    if (active)
                    {
                        if (!behaviour.Awoken)
                        {
                            Awake(behaviour);
                        }
                        else if (behaviour.enabled)
                        {
                            Call(behaviour, "OnEnable");
                        }
                    }
                    else
                    {
                        behaviour.StopAllCoroutines();
                        if (behaviour.enabled)
                        {
                            Call(behaviour, "OnDisable");
                        }
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour, bool enabled)
        {
            if (behaviour is MonoBehaviour mono && mono.Awoken)
            {
                Call(mono, enabled ? "OnEnable" : "OnDisable");
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if ((object)obj != null)
            {
                _pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.IsDestroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.Children.ToList())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component component in go.Components.Skip(1).ToList())
                {
                    DestroyNow(component);
                }
                go.IsDestroyed = true;
                Transform parent = go.transform.parent;
                if (parent != null)
                {
                    parent.Children.Remove(go.transform);
                }
                RemoveRoot(go);
                go.transform.IsDestroyed = true;
            }
            else if (obj is Component component)
            {
                if (component is Transform)
                {
                    // Destroying a Transform is silently ignored here; Unity also keeps it but
                    // logs an error.
                    return;
                }
                if (component is MonoBehaviour behaviour)
                {
                    behaviour.StopAllCoroutines();
                    behaviour.CancelInvoke();
                    if (behaviour.Awoken)
                    {
                        if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                        {
                            Call(behaviour, "OnDisable");
                        }
                        Call(behaviour, "OnDestroy");
                    }
                }
                component.IsDestroyed = true;
                component.gameObject.Components.Remove(component);
            }
            else
            {
                obj.IsDestroyed = true;
            }
        }

        #endregion

        #region messages

        internal static MethodInfo FindMethod(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo method = t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                if (method != null)
                {
                    return method;
                }
            }
            return null;
        }

        private static object Call(MonoBehaviour behaviour, string name)
        {
            MethodInfo method = FindMethod(behaviour.GetType(), name);
            return method == null || method.GetParameters().Length != 0 ? null : Invoke(behaviour, method, null);
        }

        internal static bool CallMessage(Component component, string name, object value)
        {
            MethodInfo method = FindMethod(component.GetType(), name);
            if (method == null)
            {
                return false;
            }
            Invoke(component, method, method.GetParameters().Length == 0 ? null : new[] { value });
            return true;
        }

        private static object Invoke(Component target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        #endregion

        #region cloning

        internal static Object Clone(Object original, Transform parent)
        {
            if (original is GameObject go)
            {
                return CloneHierarchy(go, parent);
            }
            if (original is Component component)
            {
                var map = new Dictionary<Object, Object>();
                CloneHierarchy(component.gameObject, parent, map);
                return map[component];
            }
            return original.Copy();
        }

        private static GameObject CloneHierarchy(GameObject original, Transform parent)
        {
            return CloneHierarchy(original, parent, new Dictionary<Object, Object>());
        }

        private static GameObject CloneHierarchy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject clone = CopyObjects(original, map);
            clone.name = original.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            if (parent != null)
            {
                clone.transform.SetParentSilently(parent);
            }
            else
            {
                AddRoot(clone);
            }
            if (clone.activeInHierarchy)
            {
                foreach (GameObject item in SelfAndDescendants(clone).Where(g => g.activeInHierarchy).ToList())
                {
                    foreach (Component component in item.Components.ToList())
                    {
                        Awake(component);
                    }
                }
            }
            return clone;
        }

        private static GameObject CopyObjects(GameObject original, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(original.name, false) { tag = original.tag, layer = original.layer };
            if (!original.activeSelf)
            {
                clone.SetActiveSilently(false);
            }
            map[original] = clone;
            map[original.transform] = clone.transform;
            clone.transform.localPosition = original.transform.localPosition;
            clone.transform.localRotation = original.transform.localRotation;
            clone.transform.localScale = original.transform.localScale;
            foreach (Component component in original.Components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.GameObjectRef = clone;
                clone.Components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in original.transform.Children)
            {
                CopyObjects(child.gameObject, map).transform.SetParentSilently(clone.transform);
            }
            return clone;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute)) && (field.IsPublic || field.IsDefined(typeof(SerializeField), true)))
                    {
                        yield return field;
                    }
                }
            }
        }

        private static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in SerializedFields(source.GetType()))
            {
                field.SetValue(target, CopyValue(field.GetValue(source), map, 0));
            }
            if (source is Behaviour behaviour)
            {
                ((Behaviour)target).SetEnabledSilently(behaviour.enabled);
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || depth > 8)
            {
                return value;
            }
            if (value is Object obj)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            Type type = value.GetType();
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !(value is string) && !(value is Delegate))
            {
                object copy = Activator.CreateInstance(type, true);
                // Every field of the nested object is copied, private and readonly ones too, while
                // Unity copies only its serialized fields.
                foreach (FieldInfo field in type.GetFields(AnyInstance))
                {
                    field.SetValue(copy, CopyValue(field.GetValue(value), map, depth + 1));
                }
                return copy;
            }
            // Other values, such as dictionaries or classes without Serializable, end up shared by
            // reference between original and clone; Unity does not serialize them, so its clone
            // keeps the value its own constructor set.
            return value;
        }

        #endregion

        private static string FindResources()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string path = Path.Combine(dir.FullName, "src", "Assets", "Resources");
                if (Directory.Exists(Path.Combine(dir.FullName, "src", "Assets")))
                {
                    return path;
                }
            }
            return Path.Combine(AppContext.BaseDirectory, "Resources");
        }
    }
}
