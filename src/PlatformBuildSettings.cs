using Assets.Scripts.PlatformServices;

/// <summary>
/// What differs between platform builds: product name and version, store and community links,
/// SDK keys and feature switches. The values are fixed for the build; nothing changes them while
/// the game runs.
/// </summary>
public class PlatformBuildSettings
{
    #region Singleton

    private static PlatformBuildSettings _current;

    /// <summary>
    /// Settings of the running build. Only the Google Play build is made, so these are always its
    /// settings.
    /// </summary>
    public static PlatformBuildSettings Current
    {
        get { return _current ?? (_current = CreateGooglePlaySettings()); }
    }

    #endregion

    #region Build

    public string ProductName { get; private set; }
    public string BundleVersion { get; private set; }
    public int RevisionNumber { get; private set; }
    /// <summary>
    /// Key of this project's records on the purchase validation server.
    /// </summary>
    public string DatabaseName { get; private set; }

    #endregion

    #region Links

    /// <summary>
    /// The store page of the app, used for rating and for updating.
    /// </summary>
    public string RateLink { get; private set; }
    /// <summary>
    /// The link a Facebook share points to.
    /// </summary>
    public string ShareLink { get; private set; }
    public string CommunityLink { get; private set; }

    private string _shareIconLink;

    /// <summary>
    /// Picture shown with a Facebook share.
    /// </summary>
    public string GetShareIconLink()
    {
        return _shareIconLink;
    }

    #endregion

    #region Switches

    /// <summary>
    /// Test builds talk to the test servers.
    /// </summary>
    public bool IsTestServer { get; private set; }
    /// <summary>
    /// Opens every level on the map, whatever the player's progress.
    /// </summary>
    public bool IsLevelsOpened { get; private set; }
    /// <summary>
    /// Records and shows how ACS changed each level's move limit.
    /// </summary>
    public bool IsACSDebugMode { get; private set; }
    /// <summary>
    /// Shows the Christmas decorations.
    /// </summary>
    public bool IsCrysmass { get; private set; }
    public bool InvitesEnabled { get; private set; }
    public bool IsCrossPromoActive { get; private set; }
    public bool IsHelpshiftAvailable { get; private set; }

    #endregion

    #region SDK keys

    public string FlurryApiKey { get; private set; }
    public string AppsFlyerAppId { get; private set; }
    public string AppsFlyerKey { get; private set; }
    public string AppsFlyerCurrencyCode { get; private set; }
    public string MatAdvertiserId { get; private set; }
    public string MatConversionKey { get; private set; }
    public string MatSiteId { get; private set; }
    public string AppodealAppId { get; private set; }
    public string VungleAppId { get; private set; }
    public string InfinarioProductionCompanyToken { get; private set; }
    public string InfinarioTestCompanyToken { get; private set; }
    public string HelpshiftApiKey { get; private set; }
    public string HelpshiftDomain { get; private set; }
    public string HelpshiftAppId { get; private set; }

    #endregion

    #region Platforms

    /// <summary>
    /// Keys and links that PlatformServicesConstants holds per store are taken from its Google
    /// Play entries.
    /// </summary>
    private static PlatformBuildSettings CreateGooglePlaySettings()
    {
        return new PlatformBuildSettings
            {
                ProductName = "Gems and Dragons",
                BundleVersion = "1.0.0",
                RevisionNumber = 1,
                DatabaseName = "lilquest",

                RateLink = PlatformServicesConstants.GooglePlayAppLink,
                ShareLink = PlatformServicesConstants.GooglePlayAppLink,
                CommunityLink = "https://www.facebook.com/examplegamepage",
                _shareIconLink = "https://static.example/builds/lilquest/ShareIcons/Icon.png",

                IsTestServer = false,
                IsLevelsOpened = false,
                IsACSDebugMode = false,
                IsCrysmass = false,
                InvitesEnabled = true,
                IsCrossPromoActive = true,
                IsHelpshiftAvailable = true,

                FlurryApiKey = PlatformServicesConstants.FlurryApiKeyGooglePlay,
                AppsFlyerAppId = PlatformServicesConstants.AppsFlyerAppId,
                AppsFlyerKey = PlatformServicesConstants.AppsFlyerKey,
                AppsFlyerCurrencyCode = PlatformServicesConstants.AppsFlyerCurrencyCode,
                MatAdvertiserId = PlatformServicesConstants.MatAdvertiserId,
                MatConversionKey = PlatformServicesConstants.MatConversionKey,
                MatSiteId = PlatformServicesConstants.MatGooglePlaySiteId,
                AppodealAppId = PlatformServicesConstants.AppodealAppIdGooglePlay,
                VungleAppId = "YOUR_VUNGLE_APP_ID",
                InfinarioProductionCompanyToken = "YOUR_INFINARIO_PRODUCTION_COMPANY_TOKEN",
                InfinarioTestCompanyToken = "YOUR_INFINARIO_TEST_COMPANY_TOKEN",
                HelpshiftApiKey = "YOUR_HELPSHIFT_API_KEY",
                HelpshiftDomain = "YOUR_HELPSHIFT_DOMAIN",
                HelpshiftAppId = "YOUR_HELPSHIFT_APP_ID"
            };
    }

    #endregion
}
