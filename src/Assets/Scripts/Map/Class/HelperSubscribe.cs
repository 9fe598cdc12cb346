/*
 * Base for components that set up in Awake by calling Init and then Subscribe, and that call
 * Unsubscribe in OnDestroy only while the MapManager singleton still resolves.
 */
using Assets.Scripts.Map.Interface;
using UnityEngine;
using Assets.Scripts.Map.Manager;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Map.Class
{
    public abstract class HelperSubscribe : MonoBehaviour, ISubscribe
    {
        public abstract void Init();
        public abstract void Subscribe();
        public abstract void Unsubscribe();

        private void Awake()
        {
            Init();
            Subscribe();
        }

        private void OnDestroy()
        {
            if (UnitySingleton<MapManager>.Instance != null)
            {
                Unsubscribe();
            }
        }
    }
}
