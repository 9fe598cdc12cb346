/*
 * Holds the per-store keys, identifiers, analytics attribute names and event names that the
 * analytics, attribution and advertising integrations use, grouped into regions by service. Most
 * services carry one entry per store (Google Play, Amazon, iOS), and the reader picks the one that
 * matches its build. Every field is a public static string without readonly, so any code can
 * reassign a value at runtime and every later reader sees the change.
 */
namespace Assets.Scripts.PlatformServices
{
    /// <summary>
    /// Only holds values and has no methods, so choosing between the per-store variants is left to
    /// whoever reads them.
    /// </summary>
    public static class PlatformServicesConstants
    {
        #region Flurry

        /// <summary>
        /// One Flurry key per store, so each store build can report under its own key.
        /// </summary>
        public static string FlurryApiKeyGooglePlay = "YOUR_FLURRY_API_KEY_GOOGLE_PLAY";
        public static string FlurryApiKeyAmazon = "YOUR_FLURRY_API_KEY_AMAZON";
        public static string FlurryApiKeyIOS = "YOUR_FLURRY_API_KEY_IOS";

        #endregion

        #region AppsFlyer

        /// <summary>
        /// A single AppsFlyer app id and dev key serve every store, unlike most other services
        /// here.
        /// </summary>
        public static string AppsFlyerAppId = "YOUR_APPSFLYER_APP_ID";
        public static string AppsFlyerKey = "YOUR_APPSFLYER_DEV_KEY";
        /// <summary>
        /// ISO 4217 code, so revenue reported with it is read as US dollars.
        /// </summary>
        public static string AppsFlyerCurrencyCode = "USD";

        #endregion

        #region Infinario
        /// <summary>
        /// Live and test endpoints share the same log path and differ only in host, so switching
        /// between them leaves the request path unchanged.
        /// </summary>
        public static string MDLiveServerURL = "http://analytics.live-server.example/log";
        public static string MDTestServerURL = "http://analytics.test-server.example/log";

        public static string MDAppId = "YOUR_INFINARIO_APP_ID";
        /// <summary>
        /// The string value, not the field name, is what becomes the attribute name, so renaming a
        /// field is harmless while editing a value changes the recorded attribute.
        /// </summary>
        public static string MDLevelNumberKey = "level_number";
        public static string MDLevelResultKey = "result";
        public static string MDStarsAmountKey = "number_of_stars";
        public static string MDCurrencyAmountKey = "number_of_currency";
        public static string MDHardCurrencyAmountKey = "number_of_hard_currency";
        public static string MDEnergyAmountKey = "number_of_energy";
        public static string MDBoostUsedKey = "boosts_used";
        public static string MDMovesLeftKey = "moves_left";
        public static string MDObjectivesLeftKey = "objectives_left";
        public static string MDMovesBoughKey = "moves_bought";
        public static string MDProgressKey = "progress";
        public static string MDUserId = "user_id";
        public static string MDDeviceId = "deviceId";
        public static string MDPlaceFromKey = "place_from";
        public static string MDLivesKey = "lives";
        public static string MDHardCurrencyKey = "hard_currency";
        public static string MDSoftCurrencyKey = "soft_currency";
        public static string MDListBoostsKey = "list_boosts";
        public static string MDTimeSpentKey = "time_spent";
        public static string MDStepKey = "step";
        public static string MDBoostNameKey = "boost_name";
        public static string MDElementsNumberKey = "number_of_elements";
        public static string MDSpecialElementsNumberKey = "number_of_specials";
        public static string MDTimeKey = "time";
        public static string MDFbIdKey = "fb_id";
        public static string MDBannerTypeKey = "banner_type";
        public static string MDProductIdKey = "name_of_purchase";
        public static string MDPurchasePlaceKey = "place_of_purchase";
        public static string MDPurchasePriceKey = "money_spent";
        public static string MDPurchaseTransactionKey = "transaction_id";
        public static string MDPurchaseHardCurrencyPriceKey = "hard_currency_spent";
        public static string MDPurchaseSoftCurrencyPriceKey = "soft_currency_spent";
        public static string MDPurchaseVerificationSkuKey = "SKU";
        public static string MDTypeOfPurchaseKey = "type_of_purchase";
        /// <summary>
        /// The key name marks the value as seconds, which fits the float timeLeft taken by
        /// InfinarioLogHiddenTreasurePurchasedEvent.
        /// </summary>
        public static string MDHiddenTreasureTimeLeftKey = "time_left_sec";
        public static string MDHiddenTreasureKeyTypeKey = "key_type";
        /// <summary>
        /// These four keys line up with the duration, timestamp, success and error parameters of
        /// InfinarioLogLoadingGameAttemptedEvent.
        /// </summary>
        public static string MDLoadingGameDuration = "loading_duration";
        public static string MDLoadingGameTimeStamp = "loading_timestamp";
        public static string MDLoadingGameAttemptedSuccess = "loading_success";
        public static string MDLoadingGameAttemptedError = "loading_error";


        #endregion

        #region Advertisement

        /// <summary>
        /// Google Play has its own short name, while iOS and Amazon share one value.
        /// </summary>
        public static string AdShortNameGooglePlay = "lil_quest_gp";
        public static string AdShortNameIOS = "lil_quest";
        public static string AdShortNameAmazon = "lil_quest";

        #region AdColony

        /// <summary>
        /// AdColony needs both an app id and a zone id, and each store has its own pair.
        /// </summary>
        public static string AdColonyAppIdGooglePlay = "YOUR_ADCOLONY_APP_ID_GOOGLE_PLAY";
        public static string AdColonyZoneIdGooglePlay = "YOUR_ADCOLONY_ZONE_ID_GOOGLE_PLAY";
        public static string AdColonyAppIdIOS = "YOUR_ADCOLONY_APP_ID_IOS";
        public static string AdColonyZoneIdIOS = "YOUR_ADCOLONY_ZONE_ID_IOS";
        public static string AdColonyAppIdAmazon = "YOUR_ADCOLONY_APP_ID_AMAZON";
        public static string AdColonyZoneIdAmazon = "YOUR_ADCOLONY_ZONE_ID_AMAZON";

        #endregion
        
        #region MobileAppTracker

        /// <summary>
        /// One advertiser id and conversion key serve every store, while the site ids below are
        /// split per store.
        /// </summary>
        public static string MatAdvertiserId = "YOUR_MAT_ADVERTISER_ID";
        public static string MatConversionKey = "YOUR_MAT_CONVERSION_KEY";
        /// <summary>
        /// iOS and Amazon share the same package identifier and Google Play's differs, so the three
        /// cannot be folded into one field.
        /// </summary>
        public static string IOSPackageName = "com.calvevel.lilquest";
        public static string GooglePlayPackageName = "com.valvavio.lilquest";
        public static string AmazonPackageName = "com.calvevel.lilquest";
        public static string MatIOSSiteId = "YOUR_MAT_SITE_ID_IOS";
        public static string MatGooglePlaySiteId = "YOUR_MAT_SITE_ID_GOOGLE_PLAY";
        public static string MatAmazonSiteId = "YOUR_MAT_SITE_ID_AMAZON";
        /// <summary>
        /// As with the attribute keys, these string values are the event names the service records.
        /// </summary>
        public static string MatLoginEventName = "login";
        public static string MatPurchaseEventName = "purchase";
        public static string MatLevelAchievedEventName = "level_achieved";
        public static string MatLevelAchievementUnlockedEventName = "achievement_unlocked";
        public static string MatInviteEventName = "invite";
        public static string MatRatedEventName = "rated";
        public static string MatShareEventName = "share";
        /// <summary>
        /// Item-level attribute names that go with the events above, one for a purchased SKU and
        /// one for a score.
        /// </summary>
        public static string MatSkuItemName = "sku";
        public static string MatScoresItemName = "scores";
        #endregion


		#region MNectar

        /// <summary>
        /// Split by iOS device class, iPhone and iPad, rather than by store.
        /// </summary>
        public static string MNectarKeyIOSIPhone = "YOUR_MNECTAR_KEY_IPHONE";
        public static string MNectarKeyIOSIPad = "YOUR_MNECTAR_KEY_IPAD";

		#endregion

        #region Mobfox

        /// <summary>
        /// One store page link per store, kept under the Mobfox region inside the advertisement
        /// group.
        /// </summary>
        public static string IOSAppLink = "https://itunes.apple.com/ru/app/lil-quest/id881865738?mt=8";
        public static string GooglePlayAppLink = "https://play.google.com/store/apps/details?id=com.valvavio.lilquest";
        public static string AmazonAppLink = "http://www.amazon.com/CALVEVEL-INC-Lil-Quest/dp/B00M0FI9T2";

        #endregion

        #endregion

        /// <summary>
        /// Appodeal app ids exist only for Google Play and Amazon and sit outside the Advertisement
        /// region.
        /// </summary>
        public static string AppodealAppIdGooglePlay = "YOUR_APPODEAL_APP_ID_GOOGLE_PLAY";
        public static string AppodealAppIdAmazon = "YOUR_APPODEAL_APP_ID_AMAZON";
    }
}
