// Stand-in for the Vungle video ads SDK's Android binding (Plugins.Vungle.VungleDroid): no video
// is available until a test readies one (adPlayableEvent then reports it). playAd plays a ready
// video (onAdStartedEvent); it ends when the test finishes it, as a completed view or not
// (onAdFinishedEvent), and is then used up.
using System;
using UnityEngine;

namespace Plugins.Vungle
{
    public static class VungleDroid
    {
        private static bool _adAvailable;
        private static bool _adPlaying;

        public static event Action<bool> adPlayableEvent;
        public static event Action onAdStartedEvent;
        public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

        public static void init(string appId, string iosAppId, string winAppId)
        {
            Debug.Log("Vungle: init " + appId);
        }

        public static bool isAdvertAvailable()
        {
            return _adAvailable;
        }

        public static void playAd(bool incentivized, string user, int orientation)
        {
            if (!_adAvailable || _adPlaying)
            {
                Debug.Log("Vungle: no video ready");
                return;
            }

            _adPlaying = true;
            if (onAdStartedEvent != null)
            {
                onAdStartedEvent();
            }
        }

        #region stand-in

        /// <summary>
        /// A video finishes loading and becomes playable.
        /// </summary>
        public static void StandInReadyAd()
        {
            _adAvailable = true;
            if (adPlayableEvent != null)
            {
                adPlayableEvent(true);
            }
        }

        /// <summary>
        /// The playing video ends: watched to the end, or closed early.
        /// </summary>
        public static void StandInFinishAd(bool completedView)
        {
            if (!_adPlaying)
            {
                return;
            }

            _adPlaying = false;
            _adAvailable = false;
            if (onAdFinishedEvent != null)
            {
                onAdFinishedEvent(new AdFinishedEventArgs { IsCompletedView = completedView });
            }
        }

        public static bool StandInAdPlaying { get { return _adPlaying; } }

        public static void StandInReset()
        {
            _adAvailable = false;
            _adPlaying = false;
            adPlayableEvent = null;
            onAdStartedEvent = null;
            onAdFinishedEvent = null;
        }

        #endregion
    }
}
