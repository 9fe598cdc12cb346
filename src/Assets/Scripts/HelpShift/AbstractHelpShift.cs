/*
 * Base for support-desk handlers: it owns the option map passed to the SDK calls and declares the
 * operations that HelpShiftManager forwards.
 */
using System.Collections.Generic;
using Assets.Scripts.HelpShift.Interface;
using UnityEngine;

namespace Assets.Scripts.HelpShift
{
    public abstract class AbstractHelpShift : MonoBehaviour, IHelpShift
    {
        protected Dictionary<string, object> ConfigMap;

        protected AbstractHelpShift()
        {
            Init();
        }

        /// <summary>
        /// Replaces the map with a new empty one, so a subclass can call it again to drop earlier
        /// entries.
        /// </summary>
        protected void Init()
        {
            ConfigMap = new Dictionary<string, object>();
        }

        public abstract void ShowFAQs();
        public abstract void ShowConversation();
        public abstract void SendRegistrationInFB();
        public abstract bool GetStateConversation();
        public abstract int GetCountNewConversation();
        public abstract void SetMetadata();
    }
}
