// Stand-in for Unity's UnityEngine.Object: names, instantiation, destruction and look-ups over the
// objects that the stand-in engine (EngineHost.cs) keeps. A destroyed object compares equal to null,
// as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId = 1;
        private readonly int _id = _nextId++;
        private string _name = string.Empty;

        internal bool IsDestroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int GetInstanceID() { return _id; }

        internal Object Copy() { return (Object)MemberwiseClone(); }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        #region null semantics

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.IsDestroyed;
            bool bNull = (object)b == null || b.IsDestroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsDestroyed; }

        public override int GetHashCode() { return _id; }

        #endregion

        #region instantiate

        public static Object Instantiate(Object original) { return EngineHost.Clone(original, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object clone = EngineHost.Clone(original, null);
            Transform t = EngineHost.TransformOf(clone);
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return clone;
        }

        public static Object Instantiate(Object original, Transform parent) { return EngineHost.Clone(original, parent); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }

        #endregion

        #region destroy

        public static void Destroy(Object obj) { EngineHost.ScheduleDestroy(obj, 0f); }

        public static void Destroy(Object obj, float t) { EngineHost.ScheduleDestroy(obj, t); }

        public static void DestroyObject(Object obj) { Destroy(obj); }

        public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

        public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }

        /// <summary>
        /// The flag is ignored in this stub, so assets are destroyed as well; Unity refuses to
        /// destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { EngineHost.DestroyNow(obj); }

        /// <summary>
        /// Here a child marks its whole root to survive a scene load; Unity warns and does nothing
        /// for an object that is not a root.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            Transform t = EngineHost.TransformOf(target);
            if (t != null)
            {
                t.root.gameObject.KeepOnLoad = true;
            }
        }

        #endregion

        #region find

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in EngineHost.ActiveObjects())
            {
                if (type.IsAssignableFrom(typeof(GameObject)))
                {
                    found.Add(go);
                    continue;
                }
                found.AddRange(go.Components.Where(c => type.IsInstanceOfType(c) && !(c is Behaviour b && !b.enabled)));
            }
            return found.ToArray();
        }

        #endregion
    }
}
