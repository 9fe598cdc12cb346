// Stand-in for the Infinario analytics SDK (class Infinario in namespace Infinario): records and
// logs the player identified, the profile attributes updated and the events tracked. Nothing is
// sent anywhere.
using System.Collections.Generic;
using UnityEngine;

namespace Infinario
{
    public class Infinario
    {
        private static readonly List<KeyValuePair<string, Dictionary<string, object>>> _tracked = new List<KeyValuePair<string, Dictionary<string, object>>>();
        private static readonly Dictionary<string, object> _attributes = new Dictionary<string, object>();

        public Infinario(string companyToken)
        {
            Debug.Log("Infinario: started with token " + companyToken);
        }

        public void Identify(string customerId)
        {
            Debug.Log("Infinario: identify " + customerId);
        }

        public void Update(Dictionary<string, object> attributes)
        {
            foreach (KeyValuePair<string, object> attribute in attributes)
            {
                _attributes[attribute.Key] = attribute.Value;
            }
            Debug.Log("Infinario: update " + Describe(attributes));
        }

        public void Track(string eventName, Dictionary<string, object> properties)
        {
            _tracked.Add(new KeyValuePair<string, Dictionary<string, object>>(eventName, new Dictionary<string, object>(properties)));
            Debug.Log("Infinario: track " + eventName + " " + Describe(properties));
        }

        private static string Describe(Dictionary<string, object> values)
        {
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, object> value in values)
            {
                pairs.Add(value.Key + "=" + value.Value);
            }
            return "{" + string.Join(", ", pairs) + "}";
        }

        #region stand-in

        /// <summary>
        /// The events tracked so far, in order: name and properties.
        /// </summary>
        public static IList<KeyValuePair<string, Dictionary<string, object>>> StandInTracked { get { return _tracked; } }

        /// <summary>
        /// The player's profile attributes as the updates left them.
        /// </summary>
        public static IDictionary<string, object> StandInAttributes { get { return _attributes; } }

        public static void StandInReset()
        {
            _tracked.Clear();
            _attributes.Clear();
        }

        #endregion
    }
}
