// Stand-in for the MobileAppTracker (MAT) SDK's Android binding: records and logs the settings,
// the session and the events measured. Nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

namespace MATSDK.Android
{
    public static class MATBinding
    {
        private static readonly List<MATEvent> _events = new List<MATEvent>();

        public static void Init(string advertiserId, string conversionKey)
        {
            Debug.Log("MAT: init " + advertiserId);
        }

        public static void SetSiteId(string siteId)
        {
            Debug.Log("MAT: site id " + siteId);
        }

        public static void SetAppVersion(string appVersion)
        {
            Debug.Log("MAT: app version " + appVersion);
        }

        public static void SetUserId(string userId)
        {
            Debug.Log("MAT: user id " + userId);
        }

        /// <summary>
        /// Empty, like the two setters below: the real SDK turns on debug output, allows duplicate
        /// measurements and enables delegate callbacks with these, but here they change nothing.
        /// </summary>
        public static void SetDebugMode(bool debugMode)
        {
        }

        public static void SetAllowDuplicates(bool allowDuplicates)
        {
        }

        public static void SetDelegate(bool enableDelegate)
        {
        }

        public static void MeasureSession()
        {
            StandInSessionMeasured = true;
            Debug.Log("MAT: session");
        }

        public static void MeasureEvent(string eventName)
        {
            MeasureEvent(new MATEvent(eventName));
        }

        public static void MeasureEvent(MATEvent matEvent)
        {
            _events.Add(matEvent);
            Debug.Log("MAT: event " + matEvent);
        }

        #region stand-in

        /// <summary>
        /// The events measured so far, in order.
        /// </summary>
        public static IList<MATEvent> StandInEvents { get { return _events; } }

        public static bool StandInSessionMeasured { get; private set; }

        public static void StandInReset()
        {
            _events.Clear();
            StandInSessionMeasured = false;
        }

        #endregion
    }
}
