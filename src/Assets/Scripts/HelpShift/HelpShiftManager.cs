/*
 * Acts as the singleton front for support features. In LateAwake it builds a HelpShiftMobileHandle
 * when the build settings report Helpshift as available, and keeps no handler otherwise. Each
 * forwarding call passes through to that handler, or logs and returns a neutral value when there
 * is none. GetStateConversation also raises ChangeConversation when unread messages exist.
 */
using System;
using Assets.Scripts.HelpShift.HelpShiftPlatform;
using Assets.Scripts.HelpShift.Interface;
using Assets.Scripts.Shared;
using UnityEngine;
using Assets.Scripts.Settings.Application;

namespace Assets.Scripts.HelpShift
{
    public class HelpShiftManager : UnitySingleton<HelpShiftManager>, IHelpShift
    {
        private IHelpShift _handler;

        /// <summary>
        /// Raised by GetStateConversation on each call that finds unread messages.
        /// </summary>
        public event Action ChangeConversation;

        protected override void LateAwake()
        {
            _handler = Initialize();
        }

        private IHelpShift Initialize()
        {
            if (PlatformBuildSettings.Current.IsHelpshiftAvailable)
            {
                _handler = new HelpShiftMobileHandle();
                DebugLogger.Log("HelpShift: This platform is supported!");
            }
            else
            {
                DebugLogger.Log("HelpShift: This platform is not supported!");
                return null;
            }
            if (_handler == null)
            {
                DebugLogger.Log("HelpShift: This platform is not supported!");
            }
            return _handler;
        }

        public void ShowFAQs()
        {
            if (_handler != null)
            {
                _handler.ShowFAQs();
            }
            else
            {
                DebugLogger.Log("HelpShiftMobileHandle is null");
            }
        }

        public void ShowConversation()
        {
            if (_handler != null)
            {
                _handler.ShowConversation();
            }
            else
            {
                DebugLogger.Log("HelpShiftMobileHandle is null");
            }
        }

        public void SendRegistrationInFB()
        {
            if (_handler != null)
            {
                _handler.SendRegistrationInFB();
            }
            else
            {
                DebugLogger.Log("HelpShiftMobileHandle is null");
            }
        }

        /// <summary>
        /// Asks the handler for its unread count rather than calling the handler's own state
        /// method. Example: a count of 2 raises ChangeConversation and returns true, and a count of
        /// 0 returns false without notifying.
        /// </summary>
        public bool GetStateConversation()
        {
            if (_handler == null)
            {
                DebugLogger.Log("HelpShiftMobileHandle is null");
                return false;
            }

            if (_handler.GetCountNewConversation() <= 0)
            {
                return false;
            }

            OnChangeConversation();
            return true;
        }

        public int GetCountNewConversation()
        {
            if (_handler != null)
                return _handler.GetCountNewConversation();

            DebugLogger.Log("HelpShiftMobileHandle is null");
            // -1 marks a missing handler, distinct from 0 unread messages.
            return -1;
        }

        /// <summary>
        /// Does nothing here, because the mobile handler sends metadata when it is built.
        /// </summary>
        public void SetMetadata()
        {
        }

        private void OnChangeConversation()
        {
            if (ChangeConversation != null) ChangeConversation();
        }
    }
}
