// Stand-ins for Unity's Component, Behaviour and MonoBehaviour. The engine (EngineHost.cs) calls the
// lifecycle methods (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) by name,
// as Unity does; MonoBehaviour runs coroutines and Invoke on the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject GameObjectRef;

        public GameObject gameObject { get { return GameObjectRef; } }

        public Transform transform { get { return GameObjectRef.transform; } }

        public override string name
        {
            get { return GameObjectRef != null ? GameObjectRef.name : base.name; }
            set { if (GameObjectRef != null) GameObjectRef.name = value; else base.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public bool CompareTag(string value) { return gameObject.CompareTag(value); }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }

        public Component GetComponentInChildren(Type type) { return gameObject.GetComponentInChildren(type); }

        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }

        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }

        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }

        public T[] GetComponentsInParent<T>() { return gameObject.GetComponentsInParent<T>(); }

        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }

        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }

        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                if (GameObjectRef != null && gameObject.activeInHierarchy)
                {
                    EngineHost.EnabledChanged(this, value);
                }
            }
        }

        internal void SetEnabledSilently(bool value) { _enabled = value; }

        public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal readonly List<KeyValuePair<string, float>> Invokes = new List<KeyValuePair<string, float>>();
        internal bool Awoken;
        internal bool Started;

        public bool useGUILayout { get; set; }

        #region coroutines

        /// <summary>
        /// Runs the routine at once up to its first yield, then on the player loop.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            // A name with no matching method throws a NullReferenceException here, whereas Unity
            // logs an error and starts nothing.
            var method = EngineHost.FindMethod(GetType(), methodName);
            var routine = (IEnumerator)method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            return StartCoroutine(routine, methodName);
        }

        private Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            // The coroutine starts even when the object is inactive, unlike Unity, which logs an
            // error and does not start it.
            var coroutine = new Coroutine(this, routine, methodName);
            Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine) { StopWhere(c => c.Routine == routine); }

        public void StopCoroutine(Coroutine routine) { StopWhere(c => c == routine); }

        public void StopCoroutine(string methodName) { StopWhere(c => c.MethodName == methodName); }

        public void StopAllCoroutines() { StopWhere(c => true); }

        private void StopWhere(Func<Coroutine, bool> match)
        {
            foreach (Coroutine coroutine in Coroutines.Where(c => !ReferenceEquals(c, null) && match(c)).ToList())
            {
                coroutine.Stop();
            }
        }

        #endregion

        #region invoke

        public void Invoke(string methodName, float time) { Invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time)); }

        public void CancelInvoke() { Invokes.Clear(); }

        public void CancelInvoke(string methodName) { Invokes.RemoveAll(i => i.Key == methodName); }

        public bool IsInvoking(string methodName) { return Invokes.Any(i => i.Key == methodName); }

        #endregion

        public static void print(object message) { Debug.Log(message); }
    }
}
