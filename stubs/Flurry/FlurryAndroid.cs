// Stand-in for the Flurry analytics SDK's Android binding (FlurryAndroid in namespace Analytics):
// records and logs the session and the events logged. Nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

namespace Analytics
{
    public static class FlurryAndroid
    {
        private static readonly List<KeyValuePair<string, Dictionary<string, string>>> _events = new List<KeyValuePair<string, Dictionary<string, string>>>();
        private static bool _logEnabled;

        public static void SetLogEnabled(bool enabled)
        {
            _logEnabled = enabled;
        }

        public static void Init(string apiKey)
        {
            Debug.Log("Flurry: init " + apiKey);
        }

        public static void OnStartSession()
        {
            StandInSessionStarted = true;
            Debug.Log("Flurry: session started");
        }

        public static void OnEndSession()
        {
            StandInSessionStarted = false;
            Debug.Log("Flurry: session ended");
        }

        public static void LogEvent(string eventName)
        {
            LogEvent(eventName, new Dictionary<string, string>(), false);
        }

        /// <summary>
        /// timed is ignored here. In Flurry, a timed event stays open until it is ended.
        /// </summary>
        public static void LogEvent(string eventName, Dictionary<string, string> parameters, bool timed)
        {
            _events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, new Dictionary<string, string>(parameters)));
            if (_logEnabled)
            {
                List<string> pairs = new List<string>();
                foreach (KeyValuePair<string, string> parameter in parameters)
                {
                    pairs.Add(parameter.Key + "=" + parameter.Value);
                }
                Debug.Log("Flurry: event " + eventName + " {" + string.Join(", ", pairs) + "}");
            }
        }

        #region stand-in

        /// <summary>
        /// The events logged so far, in order: name and parameters.
        /// </summary>
        public static IList<KeyValuePair<string, Dictionary<string, string>>> StandInEvents { get { return _events; } }

        public static bool StandInSessionStarted { get; private set; }

        public static void StandInReset()
        {
            _events.Clear();
            StandInSessionStarted = false;
        }

        #endregion
    }
}
