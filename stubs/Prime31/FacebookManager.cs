// Stand-in for Prime31's FacebookManager: the object that hears the native Facebook plugin and
// raises its events. The stand-in plugin's answers (FacebookAndroid, FacebookCombo, P31Facebook)
// are handed to it and reach the listeners on the next frame, as the native callbacks do. The
// listeners belong to the run this object serves: when an engine reset destroys it, they go too.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class FacebookManager : MonoBehaviour
    {
        private static FacebookManager _instance;
        private readonly Queue<Action> _pending = new Queue<Action>();

        public static event Action sessionOpenedEvent;
        public static event Action<P31Error> loginFailedEvent;
        public static event Action reauthorizationSucceededEvent;
        public static event Action<P31Error> reauthorizationFailedEvent;
        public static event Action<Dictionary<string, object>> shareDialogSucceededEvent;
        public static event Action<P31Error> shareDialogFailedEvent;
        public static event Action<string> dialogCompletedWithUrlEvent;
        public static event Action<P31Error> dialogFailedEvent;

        /// <summary>
        /// Makes the object that receives the plugin's answers, once a run.
        /// </summary>
        internal static void EnsureCreated()
        {
            if (_instance == null)
            {
                var go = new GameObject("FacebookManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<FacebookManager>();
            }
        }

        internal static void RaiseSessionOpened()
        {
            Post(() => { if (sessionOpenedEvent != null) sessionOpenedEvent(); });
        }

        internal static void RaiseDialogCompletedWithUrl(string url)
        {
            Post(() => { if (dialogCompletedWithUrlEvent != null) dialogCompletedWithUrlEvent(url); });
        }

        internal static void RaiseDialogFailed(P31Error error)
        {
            Post(() => { if (dialogFailedEvent != null) dialogFailedEvent(error); });
        }

        /// <summary>
        /// Hands an answer to the object, which passes it on in its next Update.
        /// </summary>
        internal static void Post(Action answer)
        {
            EnsureCreated();
            _instance._pending.Enqueue(answer);
        }

        private void Update()
        {
            var count = _pending.Count;
            for (var i = 0; i < count; i++)
            {
                _pending.Dequeue()();
            }
        }

        private void OnDestroy()
        {
            if (_instance != this)
            {
                return;
            }
            _instance = null;
            sessionOpenedEvent = null;
            loginFailedEvent = null;
            reauthorizationSucceededEvent = null;
            reauthorizationFailedEvent = null;
            shareDialogSucceededEvent = null;
            shareDialogFailedEvent = null;
            dialogCompletedWithUrlEvent = null;
            dialogFailedEvent = null;
        }
    }
}
