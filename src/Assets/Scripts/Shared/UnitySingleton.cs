using UnityEngine;

namespace Assets.Scripts.Shared
{
    /// <summary>
    /// Base of the game's MonoBehaviour singletons. Instance returns the T already in the scene, or
    /// creates a "Singleton: T" GameObject carrying T. The object is kept across scene loads.
    /// Subclasses do their setup in LateAwake, which runs once, for the registered instance only.
    /// </summary>
    public class UnitySingleton<T> : MonoBehaviour
        where T : MonoBehaviour
    {
        #region Missing singleton flag

        /// <summary>
        /// Set when the application quits. From then on Instance returns null, so code that runs
        /// while the objects are torn down (an OnDestroy that unsubscribes) does not create a new
        /// object.
        /// </summary>
        private static bool _isApplicationQuitting = false;

        #endregion Missing singleton flag

        #region Singleton

        private static T _instance;
        private static readonly object LockObject = new object();

        public static T Instance
        {
            get
            {
                if (_isApplicationQuitting)
                {
                    return null;
                }

                if (_instance == null)
                {
                    lock (LockObject)
                    {
                        if (_instance == null)
                        {
                            // An instance placed in the scene has already registered in its Awake;
                            // this finds one whose registration was lost.
                            _instance = FindObjectOfType(typeof(T)) as T;

                            if (_instance == null)
                            {
                                // AddComponent runs Awake, which registers the instance, marks it
                                // DontDestroyOnLoad and calls LateAwake.
                                var singleton = new GameObject("Singleton: " + typeof(T));
                                _instance = singleton.AddComponent<T>();
                            }
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Same object as Instance.
        /// </summary>
        public static T instance
        {
            get { return Instance; }
        }

        /// <summary>
        /// Awake in Unity Engine. A second instance destroys its own GameObject, so the first one
        /// stays the only instance across scene loads.
        /// </summary>
        private void Awake()
        {
            if (_instance != null && _instance != this)
            {
                DestroyImmediate(gameObject);
                return;
            }

            _instance = this as T;

            DontDestroyOnLoad(gameObject);

            LateAwake();
        }

        /// <summary>
        /// Runs from Awake once the instance is registered; subclasses put their Awake work here.
        /// </summary>
        protected virtual void LateAwake()
        {
        }

        /// <summary>
        /// Unity sends this before it destroys the objects on quit. An instance destroyed at any
        /// other time is created again on the next Instance call.
        /// </summary>
        private void OnApplicationQuit()
        {
            _isApplicationQuitting = true;
        }

        #endregion Singleton
    }
}
