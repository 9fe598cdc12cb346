// Stand-in for the Helpshift support SDK (Helpshift.HelpshiftSdk) as a device without Helpshift
// answers: each call is logged, nothing opens, and there are never unread messages.
using System.Collections.Generic;
using UnityEngine;

namespace Helpshift
{
    public class HelpshiftSdk
    {
        private static HelpshiftSdk _instance;

        private HelpshiftSdk()
        {
        }

        public static HelpshiftSdk getInstance()
        {
            return _instance ?? (_instance = new HelpshiftSdk());
        }

        /// <summary>
        /// Only logs: apiKey is never used and nothing is set up, whereas the real SDK initializes
        /// itself with these three values.
        /// </summary>
        public void install(string apiKey, string domainName, string appId)
        {
            Debug.Log("Helpshift: install asked for " + appId + " at " + domainName);
        }

        public void setNameAndEmail(string userName, string email)
        {
            Debug.Log("Helpshift: user " + userName + " <" + email + ">");
        }

        public void showFAQs(Dictionary<string, object> configMap)
        {
            Debug.Log("Helpshift: FAQs asked; Helpshift is not available on this device");
        }

        public void showConversation(Dictionary<string, object> configMap)
        {
            Debug.Log("Helpshift: conversation asked; Helpshift is not available on this device");
        }

        public int getNotificationCount(bool isAsync)
        {
            return 0;
        }

        public void updateMetaData(Dictionary<string, object> metaData)
        {
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, object> value in metaData)
            {
                pairs.Add(value.Key + "=" + value.Value);
            }
            Debug.Log("Helpshift: metadata {" + string.Join(", ", pairs) + "}");
        }
    }
}
