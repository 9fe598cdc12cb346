// Stand-in for Unity's GameObject: a named, tagged object with components and a place in the
// Transform hierarchy. Adding a component to an active object runs its Awake and OnEnable.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        private bool _activeSelf = true;

        internal readonly List<Component> Components = new List<Component>();
        internal bool KeepOnLoad;
        internal bool IsPrefabAsset;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            Components.Add(new Transform { GameObjectRef = this });
            if (inScene)
            {
                EngineHost.AddRoot(this);
            }
        }

        /// <summary>
        /// Any string is stored here, and a tag never registered gives no error; Unity throws when
        /// a tag that is not defined is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is kept here, negative or large; Unity accepts only layers 0 to 31 and reports
        /// an error for the rest.
        /// </summary>
        public int layer { get; set; }

        public Transform transform { get { return (Transform)Components[0]; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parent;
                return _activeSelf && !IsDestroyed && !IsPrefabAsset && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public bool CompareTag(string value) { return tag == value; }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            if (wasActive != activeInHierarchy)
            {
                EngineHost.ActiveChanged(this, !wasActive);
            }
        }

        internal void SetActiveSilently(bool value) { _activeSelf = value; }

        #region components

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.GameObjectRef = this;
            Components.Add(component);
            if (activeInHierarchy)
            {
                EngineHost.Awake(component);
            }
            return component;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type) { return Components.FirstOrDefault(type.IsInstanceOfType); }

        public Component GetComponent(string type) { return Components.FirstOrDefault(c => c.GetType().Name == type); }

        public T[] GetComponents<T>() { return Components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        public Component GetComponentInChildren(Type type) { return (Component)GetComponentsInChildren(type, false).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            return EngineHost.SelfAndDescendants(this)
                .Where(go => includeInactive || go.activeInHierarchy)
                .SelectMany(go => go.Components.Where(type.IsInstanceOfType))
                .ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInParent<T>()
        {
            var found = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
            {
                found.AddRange(t.gameObject.GetComponents<T>());
            }
            return found.ToArray();
        }

        #endregion

        #region messages

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component component in Components.ToList())
            {
                received |= EngineHost.CallMessage(component, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        #endregion

        #region find

        public static GameObject Find(string name)
        {
            foreach (GameObject root in EngineHost.Roots().Where(r => r.activeInHierarchy))
            {
                GameObject found = name.Contains("/") ? FindPath(root, name) : EngineHost.SelfAndDescendants(root).FirstOrDefault(go => go.name == name && go.activeInHierarchy);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static GameObject FindPath(GameObject root, string path)
        {
            string[] parts = path.TrimStart('/').Split('/');
            if (root.name != parts[0])
            {
                return null;
            }
            Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
            return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }

        /// <summary>
        /// Any tag string is accepted here, and one that no active object carries gives an empty
        /// array; Unity throws for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) { return EngineHost.ActiveObjects().Where(go => go.tag == tag).ToArray(); }

        #endregion
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }
}
