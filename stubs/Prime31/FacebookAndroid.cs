// Stand-in for Prime31's FacebookAndroid, the Android Facebook plugin: a plain sign-in. A login
// signs in this device's local identity (FacebookSession) and opens its session with the
// identity's access token; FacebookManager tells of it on the next frame. The session stays valid,
// across runs too, until logout.
using UnityEngine;

namespace Prime31
{
    public static class FacebookAndroid
    {
        public static void init(bool printDebugLogs)
        {
            FacebookManager.EnsureCreated();
        }

        public static bool isSessionValid()
        {
            return FacebookSession.IsOpen;
        }

        /// <summary>
        /// The open session's token, or an empty string with no session.
        /// </summary>
        public static string getAccessToken()
        {
            return FacebookSession.AccessToken;
        }

        public static void loginWithReadPermissions(string[] permissions)
        {
            Debug.Log("Facebook: login with read permissions " + string.Join(", ", permissions));
            FacebookSession.Open();
            FacebookManager.RaiseSessionOpened();
        }

        public static void logout()
        {
            FacebookSession.Close();
        }
    }
}
