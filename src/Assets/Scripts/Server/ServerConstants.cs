using UnityEngine;

namespace Assets.Scripts.Server
{
    /// <summary>
    /// Addresses of the game server and the keys that go with them, read at launch from the
    /// settings resource Settings/ServerConstants. Every server address is built from ServerHost, so
    /// one host serves the game requests, the sign-in, the purchase validation and the cross
    /// promotion; the asset bundles have an address of their own.
    /// </summary>
    public static class ServerConstants
    {
        #region Fields

        private const string SettingsPath = "Settings/ServerConstants";
        private const string JsonIsTestServer = "IsTestServer";
        private const string JsonServerHost = "ServerHost";
        private const string JsonAssetBundlesUrl = "AssetBundlesUrl";
        private const string JsonFacebookAppId = "FacebookAppId";

        #endregion

        #region Properties

        /// <summary>
        /// A test server talks plain HTTP; any other is reached over HTTPS.
        /// </summary>
        public static bool IsTestServer { get; private set; }

        /// <summary>
        /// Host and port of the game server, for example "127.0.0.1:8642".
        /// </summary>
        public static string ServerHost { get; internal set; }

        /// <summary>
        /// The folder on the asset bundles' host below which each platform's bundles lie.
        /// </summary>
        public static string AssetBundlesUrl { get; private set; }

        public static string FacebookAppId { get; private set; }

        /// <summary>
        /// The game requests go to this address plus "/" and the protocol name.
        /// </summary>
        public static string XSFUrl
        {
            get { return string.Format("{0}://{1}/xsf", Scheme, ServerHost); }
        }

        /// <summary>
        /// The sign-in: a posted token answers with the session cookie.
        /// </summary>
        public static string AutorizationUrl
        {
            get { return XSFUrl + "/login"; }
        }

        public static string ValidationUrl
        {
            get { return string.Format("{0}://{1}/validate", Scheme, ServerHost); }
        }

        /// <summary>
        /// The cross promotion's host, without the scheme: the cross promotion adds its own.
        /// </summary>
        public static string UCPHost
        {
            get { return ServerHost; }
        }

        private static string Scheme
        {
            get { return IsTestServer ? "http" : "https"; }
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Reads the settings resource; a value it lacks keeps its default (no test server, no host).
        /// </summary>
        public static void Load()
        {
            var settings = new JSONObject(((TextAsset)Resources.Load(SettingsPath)).text);

            IsTestServer = settings[JsonIsTestServer] != null && settings[JsonIsTestServer].b;
            ServerHost = settings[JsonServerHost] != null ? settings[JsonServerHost].str : null;
            AssetBundlesUrl = settings[JsonAssetBundlesUrl] != null ? settings[JsonAssetBundlesUrl].str : null;
            FacebookAppId = settings[JsonFacebookAppId] != null ? settings[JsonFacebookAppId].str : null;
        }

        #endregion
    }
}
