// Stand-in for the Appodeal ads SDK's API (AppodealAds.Unity.Api.Appodeal): no ad is loaded
// until a test loads one; show then shows it (an interstitial once, a banner until hidden) and
// returns true, and otherwise shows nothing and returns false.
using System.Collections.Generic;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int NONE = 0;
        public const int INTERSTITIAL = 1;
        public const int BANNER = 4;
        public const int BANNER_BOTTOM = 8;

        private static int _initializedTypes;
        private static int _loadedTypes;
        private static bool _bannerShowing;
        private static readonly List<int> _shown = new List<int>();

        public static void initialize(string appKey, int adTypes)
        {
            _initializedTypes |= adTypes;
            Debug.Log("Appodeal: initialized " + appKey + " for ad types " + adTypes);
        }

        public static void setLogging(bool logging)
        {
        }

        /// <summary>
        /// True when an ad of any of the given types is loaded.
        /// </summary>
        public static bool isLoaded(int adTypes)
        {
            return (_loadedTypes & ToLoadType(adTypes)) != 0;
        }

        public static bool show(int adTypes)
        {
            int type = ToLoadType(adTypes);
            if ((_initializedTypes & type) == 0 || (_loadedTypes & type) == 0)
            {
                Debug.Log("Appodeal: no ad ready for " + adTypes);
                return false;
            }

            if (type == INTERSTITIAL)
            {
                _loadedTypes &= ~INTERSTITIAL;
            }
            else
            {
                _bannerShowing = true;
            }
            _shown.Add(type);
            Debug.Log("Appodeal: shown " + adTypes);
            return true;
        }

        public static void hide(int adTypes)
        {
            if ((ToLoadType(adTypes) & BANNER) != 0)
            {
                _bannerShowing = false;
            }
        }

        /// <summary>
        /// A banner position (BANNER_BOTTOM) stands for the banner itself.
        /// </summary>
        private static int ToLoadType(int adTypes)
        {
            return (adTypes & BANNER_BOTTOM) != 0 ? (adTypes & ~BANNER_BOTTOM) | BANNER : adTypes;
        }

        #region stand-in

        /// <summary>
        /// Loads an ad of the given types (INTERSTITIAL, BANNER).
        /// </summary>
        public static void StandInLoad(int adTypes)
        {
            _loadedTypes |= adTypes;
        }

        public static bool StandInBannerShowing { get { return _bannerShowing; } }

        /// <summary>
        /// The ads shown so far, in order (INTERSTITIAL or BANNER).
        /// </summary>
        public static IList<int> StandInShown { get { return _shown; } }

        public static void StandInReset()
        {
            _initializedTypes = NONE;
            _loadedTypes = NONE;
            _bannerShowing = false;
            _shown.Clear();
        }

        #endregion
    }
}
