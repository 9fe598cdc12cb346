using UnityEngine;

namespace Assets.Scripts.Map.Class
{
    public class MapSingleton<T> : MonoBehaviour
        where T : MonoBehaviour
    {
        #region Missing singleton flag

        static bool applicationIsQuitting = false;

        #endregion Missing singleton flag
        #region Singletone

        private static T _instance;

        public static T Instance
        {
            get
            {
                #region Missing singleton flag

                // Once the application is quitting, the getter returns null for the rest of
                // the run. This keeps teardown code from creating a new object.
                if (applicationIsQuitting)
                    return null;

                #endregion Missing singleton flag

                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(T)) as T;
                    // When several instances exist, the first one found is cached and returned,
                    // and no new instance is created.
                    if (FindObjectsOfType(typeof(T)).Length > 1)
                    {
                        return _instance;
                    }

                    if (_instance == null)
                    {
                        var singleton = new GameObject();
                        _instance = singleton.AddComponent<T>();
                        singleton.name = typeof(T).ToString();

                        // An auto-created instance survives scene loads.
                        DontDestroyOnLoad(singleton);
                    }
                }

                return _instance;
            }
        }

        #endregion Singletone

        public void OnDestroy()
        {
            #region Missing singleton flag
            // The flag is set at application quit; here only the cached instance is released.
            if (_instance == this)
                _instance = null;
            #endregion
        }

        private void OnApplicationQuit()
        {
            applicationIsQuitting = true;
        }
    }
}
