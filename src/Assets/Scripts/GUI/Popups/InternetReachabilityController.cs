/*
 * Singleton that, while subscribed, polls Application.internetReachability every two seconds and
 * notifies handlers when the value changes. It also opens the "internet not reachable" popup,
 * either always or only when the device is offline, blocking the buttons of the current top popup
 * first.
 */
using System;
using System.Collections;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    internal class InternetReachabilityController : UnitySingleton<InternetReachabilityController>
    {
        /// <summary>
        /// Handlers added by SubscribeToInternetStatusChange; invoked only through
        /// OnInternetStatusChanged, which skips the call when there are none.
        /// </summary>
        private Action<NetworkReachability> InternetStatusChanged;

        private NetworkReachability _currentNetworkReachabilityStatus;

        private Coroutine _checkInternetStatusCoroutine;

        private void OnInternetStatusChanged(NetworkReachability status)
        {
            if (InternetStatusChanged != null)
            {
                InternetStatusChanged(status);
            }
        }

        /// <summary>
        /// Loops until stopped by StopCoroutine. A change is reported only against the last seen
        /// value, so handlers hear nothing until the status differs from the one stored at
        /// subscription.
        /// </summary>
        private IEnumerator CheckInternetStatus()
        {
            while (true)
            {
                yield return new WaitForSeconds(2.0f);

                if (_currentNetworkReachabilityStatus != Application.internetReachability)
                {
                    _currentNetworkReachabilityStatus = Application.internetReachability;
                    Debug.Log("New NetworkReachabilityStatus : " + _currentNetworkReachabilityStatus);
                    OnInternetStatusChanged(_currentNetworkReachabilityStatus);
                }
            }
        }
  
        /// <summary>
        /// Each call resets the baseline to the current status and starts another polling loop; the
        /// stored handle keeps only the newest loop.
        /// </summary>
        public void SubscribeToInternetStatusChange(System.Action<NetworkReachability> action)
        {
            _currentNetworkReachabilityStatus = Application.internetReachability;
            InternetStatusChanged += action;
            _checkInternetStatusCoroutine = StartCoroutine(CheckInternetStatus());
        }

        public void UnsubscribeFromInternetStatusChange(Action<NetworkReachability> action)
        {
            // Stops the stored polling loop even if other handlers remain subscribed.
            if (_checkInternetStatusCoroutine != null)
            {
                StopCoroutine(_checkInternetStatusCoroutine);
            }

            if (InternetStatusChanged != null)
            {
                InternetStatusChanged -= action;
            }
        }

        /// <summary>
        /// True only for NotReachable; each read also writes the current status to the debug log.
        /// </summary>
        public bool IsShowNeeded
        {
            get
            {
                DebugLogger.Log("Application.internetReachability = " + Application.internetReachability);
                return Application.internetReachability == NetworkReachability.NotReachable;
            }
        }

        /// <summary>
        /// Opens the popup unconditionally; ShowPopupIfNeeded below does the same only when offline
        /// and returns null otherwise.
        /// </summary>
        public PopupBase ShowPopup()
        {
            this.BlockTopPopup();
            return UIManager.Instance.CreateNewUIElement<PopupInternetNotReachable>(UIElementType.InternetNotReachable);
        }

        public PopupBase ShowPopupIfNeeded()
        {
            if (IsShowNeeded)
            {
                this.BlockTopPopup();
                return UIManager.Instance.CreateNewUIElement<PopupInternetNotReachable>(UIElementType.InternetNotReachable);
            }

            return null;
        }
  
        /// <summary>
        /// Blocks the buttons of the popup underneath so it cannot be used while the no-internet
        /// popup is shown; with no popup open nothing is blocked.
        /// </summary>
        private void BlockTopPopup()
        {
            PopupBase topPopup = UIManager.Instance.GetTopPopup();

            if (topPopup != null)
            {
                topPopup.BlockButtons(true);
            }
        }
    }
}
