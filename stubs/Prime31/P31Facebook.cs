// Stand-in for Prime31's P31Facebook, the Graph API client, and its HTTPVerb. The Graph answers
// the signed-in person's profile ("me") for the open session's token from the local identity
// (FacebookSession); any other token gets an error. The answer arrives on the next frame, as the
// web request's would.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prime31
{
    public enum HTTPVerb
    {
        GET
    }

    public class P31Facebook
    {
        private static P31Facebook _instance;

        public static P31Facebook instance
        {
            get { return _instance ?? (_instance = new P31Facebook()); }
        }

        public string accessToken { get; set; }

        public string appAccessToken { get; set; }

        /// <summary>
        /// Calls back with an error text or the answer's data, never both.
        /// </summary>
        public void graphRequest(string graphPath, HTTPVerb httpMethod, Action<string, object> completionHandler)
        {
            string error = null;
            object data = null;
            if (!FacebookSession.IsOpen || accessToken != FacebookSession.AccessToken)
            {
                error = "Invalid OAuth access token.";
            }
            else if (graphPath.Split('?')[0].TrimEnd('/').Split('/').Last() == "me")
            {
                data = new Dictionary<string, object>
                    {
                        { "id", FacebookSession.UserId },
                        { "first_name", FacebookSession.UserName },
                        { "last_name", string.Empty },
                        { "email", string.Empty }
                    };
            }
            else
            {
                error = "Unknown path components: /" + graphPath;
            }
            FacebookManager.Post(() => completionHandler(error, data));
        }
    }
}
