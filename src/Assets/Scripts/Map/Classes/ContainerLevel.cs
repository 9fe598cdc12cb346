using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extensions;
using Assets.Scripts.GUI;
using Assets.Scripts.Map.Interface;
using UnityEngine;

namespace Assets.Scripts.Map.Classes
{
    public abstract class ContainerLevel : MonoBehaviour
    {
        protected Dictionary<string, ICommandMap> Commands;

        public UIElementType Type { get; set; }
        public int LastDepthValue { get; protected set; }

        protected ContainerLevel()
        {
            Commands = new Dictionary<string, ICommandMap>();
        }

        private void Subscribe()
        {
            var boxes = gameObject.GetComponentsInChildren<Transform>(true).Where(child => child.GetComponent<BoxCollider>() != null);
            foreach (var b in boxes)
            {
                b.gameObject.AddComponent<UIEventRaiser>();
            }
            var raisers = gameObject.GetComponentsInChildren<UIEventRaiser>(true);
            foreach (var r in raisers)
            {
                r.Click += EventWorker;
            }
        }

        protected void EventWorker(object sender, UIEventArgs e)
        {
            try
            {
                Commands[e.Info].Execute();
            }
            catch (System.Collections.Generic.KeyNotFoundException)
            {
                #region Logging
#if UNITY_EDITOR
                Debug.LogWarning(e.Info + " was not found in " + this.GetType().Name);
#endif
                #endregion
            }
        }

        protected abstract void InitUIHandlers();

        protected virtual void PreInit()
        {
        }

        protected virtual void Awake()
        {

            PreInit();
            InitUIHandlers();
        }

        protected virtual void Start()
        {
            Subscribe();
        }

        protected virtual void Update()
        {
        }

        protected virtual void OnDestroy()
        {
            Commands = null;
            var raisers = gameObject.GetComponentsInChildren<UIEventRaiser>();

            foreach (var r in raisers)
            {
                r.Click -= EventWorker;
            }
        }

        public virtual void EnableInput()
        {
            gameObject.SetColliderStateInAllChildren(true);
        }

        public virtual void DisableInput()
        {
        }
    }
}
