// Stand-in for the Facebook session that the native plugin keeps on the device: this device's
// local identity (an id and a name, made on the first login and kept from then on) and the access
// token of the open session, which is the identity's own, so that every login signs the same
// person in. Both live in PlayerPrefs, as the plugin keeps them in the device's preferences;
// logging out drops the token, not the identity.
using System;
using System.Globalization;
using UnityEngine;

namespace Prime31
{
    internal static class FacebookSession
    {
        private const string UserIdKey = "facebook_local_user_id";
        private const string UserNameKey = "facebook_local_user_name";
        private const string AccessTokenKey = "facebook_access_token";

        public static bool IsOpen
        {
            get { return !string.IsNullOrEmpty(AccessToken); }
        }

        public static string AccessToken
        {
            get { return PlayerPrefs.GetString(AccessTokenKey, string.Empty); }
        }

        public static string UserId
        {
            get { return PlayerPrefs.GetString(UserIdKey, string.Empty); }
        }

        public static string UserName
        {
            get { return PlayerPrefs.GetString(UserNameKey, string.Empty); }
        }

        /// <summary>
        /// Signs in the local identity, making it on the first login: a numeric id as the network
        /// gives, and the name of the person using this machine.
        /// </summary>
        public static void Open()
        {
            if (string.IsNullOrEmpty(UserId))
            {
                var random = new System.Random();
                PlayerPrefs.SetString(UserIdKey, "10000" + random.Next(0, 1000000000).ToString("D10", CultureInfo.InvariantCulture));
                PlayerPrefs.SetString(UserNameKey, Environment.UserName);
            }
            PlayerPrefs.SetString(AccessTokenKey, "local-" + UserId);
            PlayerPrefs.Save();
        }

        public static void Close()
        {
            PlayerPrefs.DeleteKey(AccessTokenKey);
            PlayerPrefs.Save();
        }
    }
}
