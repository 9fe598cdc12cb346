// Stand-in for the Chartboost ads SDK (namespace ChartboostSDK): the more-apps page is shown only
// when a test has readied one; then didDisplayMoreApps is raised, and didCloseMoreApps when the
// test closes it. Otherwise showing logs that no page is ready.
using System;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        private readonly string _name;

        private CBLocation(string name)
        {
            _name = name;
        }

        public override string ToString()
        {
            return _name;
        }
    }

    public static class Chartboost
    {
        private static bool _moreAppsReady;
        private static CBLocation _shownLocation;

        public static event Action<CBLocation> didDisplayMoreApps;
        public static event Action<CBLocation> didCloseMoreApps;

        public static void showMoreApps(CBLocation location)
        {
            if (!_moreAppsReady)
            {
                Debug.Log("Chartboost: no more-apps page ready at " + location);
                return;
            }

            _moreAppsReady = false;
            _shownLocation = location;
            if (didDisplayMoreApps != null)
            {
                didDisplayMoreApps(location);
            }
        }

        #region stand-in

        /// <summary>
        /// Readies one more-apps page for the next showMoreApps.
        /// </summary>
        public static void StandInReadyMoreApps()
        {
            _moreAppsReady = true;
        }

        /// <summary>
        /// The player closes the shown more-apps page.
        /// </summary>
        public static void StandInCloseMoreApps()
        {
            if (_shownLocation == null)
            {
                return;
            }

            CBLocation location = _shownLocation;
            _shownLocation = null;
            if (didCloseMoreApps != null)
            {
                didCloseMoreApps(location);
            }
        }

        public static void StandInReset()
        {
            _moreAppsReady = false;
            _shownLocation = null;
            didDisplayMoreApps = null;
            didCloseMoreApps = null;
        }

        #endregion
    }
}
