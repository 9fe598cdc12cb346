/*
 * Sends gameplay, purchase and profile analytics to an Infinario client. Initialize builds the
 * client with a production or test token and identifies the user. It then pushes a full set of
 * player attributes and subscribes to storage, location and login events, so later changes go out
 * one attribute at a time. Each public Log method builds a fresh parameter dictionary, adds its
 * event values plus shared helpers for bank balances and game version, and hands it to Track under
 * a fixed event name. Session count, last played level and its fail streak persist in PlayerPrefs
 * across launches, and Initialize must run before any other call because every method uses the
 * client it creates.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Assets.Scripts.Boosts;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Game.LevelTarget;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GameData;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.GUI.Popups.Shop;
using Assets.Scripts.Infinario;
using Assets.Scripts.InApps.Items;
using Assets.Scripts.Navigation;
using Assets.Scripts.Navigation.Scenes;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server;
using Assets.Scripts.Server.DailyEvent;
using Assets.Scripts.Server.PackagedDeals;
using Assets.Scripts.Server.Requests;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.Server.UserRewards;
using Assets.Scripts.Settings.Application;
using Assets.Scripts.Shared;
using Assets.Scripts.Tutorials.LevelTutorials;

namespace Infinario
{
    /// <summary>
    /// The client, session counter and fail-streak state live on this one instance, reached through
    /// the UnitySingleton base.
    /// </summary>
    class InfinarioManager : UnitySingleton<InfinarioManager>
    {
        /// <summary>
        /// Holds the production token unless the server is a test server, in which case the test
        /// token replaces it; it is set only in Initialize.
        /// </summary>
        private string CompanyToken;

        #region events
        /// <summary>
        /// Event names passed to Track; each Log method below tracks under exactly one of them.
        /// </summary>
        private const string FirstSessionEvent = "first_session";
        private const string HardPurchaseEvent = "hard_purchase";
        private const string SoftPurchaseEvent = "soft_purchase";
        private const string StartSessionEvent = "session_start";
        private const string EndSessionEvent = "session_end";
        private const string TutorialEvent = "tutorial";
        private const string LevelStartEvent = "level start";
        private const string LevelEndEvent = "level_end";
        private const string LoginEvent = "login";
        private const string BoostUsedEvent = "boost_used";
        private const string InvitedFriendEvent = "invited_friend";
        private const string AskedForEnergyEvent = "asked_for_energy";
        private const string EnergyReceivedEvent = "energy_received";
        private const string EnergySentEvent = "energy_sent";
        private const string PurchaseVerificationFailedEvent = "purchase_verification_failed";
        private const string LevelPresentedEvent = "level_presented";
        private const string BoostsDetailPresentedEvent = "boost_detail_presented";
        private const string NotEnoughScreenPresentedEvent = "not_enough_screen_presented";
        private const string ReviewPresentedEvent = "review_presented";
        private const string ReviewSubmittedEvent = "review_submitted";
        private const string VideoAdPresentedEvent = "video_ad_presented";
        private const string VideoAdClickedEvent = "video_ad_clicked";
        private const string VideoAdRewardedEvent = "video_ad_rewarded";
        private const string FBConnectionPresentedEvent = "facebook_connection_presented";
        private const string BoostCreatedEvent = "boost_created";
        private const string StorePresentedEvent = "store_presented";
        private const string WinScreenRestartEvent = "win_screen_restart";
        private const string BannerPresentedEvent = "banner_presented";
        private const string ElementsMatchEvent = "elements_match";
        private const string JewelCrazeEndEvent = "jewel_craze_end";
        private const string PauseScreenPresentedEvent = "pause_screen_presented";
        private const string PauseScreenReplayEvent = "pause_screen_replay";
        private const string PauseScreenQuitEvent = "pause_screen_quit";
        private const string PauseScreenSettingsEvent = "pause_screen_settings";
        private const string PauseScreenPlayEvent = "pause_screen_play";
        private const string PauseScreenCloseEvent = "pause_screen_close";
        private const string SettingsClickEvent = "settings_click";
        private const string StoreOpenEvent = "store_open";
        private const string FailedScreenCloseEvent = "failed_screen_close";
        private const string FailedScreenReplayEvent = "failed_screen_replay";
        private const string LevelPopupStartEvent = "level_popup_start";
        private const string LevelPopupCloseEvent = "level_popup_close";
        private const string AdsEnabledEvent = "ads_enabled";
        private const string AdsDisabledEvent = "ads_disabled";
        private const string DailyEventStartEvent = "daily_event_start";
        private const string DailyEventEndEvent = "daily_event_end";
        private const string HiddenTreasureFoundEvent = "hidden_treasure_found";
        private const string HiddenTreasurePurchasedEvent = "hidden_treasure_purchased";
        private const string HiddenTreasureDescriptionOpenedEvent = "hidden_treasure_description_opened";
        private const string LoadingGameEvent = "loading_game";
        private const string LoadingGameAttemptedEvent = "loading_game_attempted";

        #endregion events

        #region parameters

        /// <summary>
        /// Keys for event parameters and login attributes. Some share a string with another
        /// constant (PurchaseTypeKey and TypeKey are both "type"), so one dictionary must not
        /// receive both, as Dictionary.Add throws on a repeated key.
        /// </summary>
        private const string PlatformXSFKey = "platform_key";
        private const string AnonymousIdKey = "anonymous_id";

        private const string FacebookNetworkKey = "facebook_network";
        private const string FacebookNetworkValue = "facebook";

        private const string AnonymousNetworkKey = "anonymous_network";
        private const string AnonymousNetworkValue = "anonymous";

        private const string PlatformKey = "platform";
        private const string DeviceKey = "device";
        private const string DeviceIdKey = "device_id";
        private const string CountryKey = "country";
        private const string PaymentSystemKey = "payment_system";
        private const string ProductIdKey = "product_id";
        private const string PurchaseReceiptKey = "receipt";
        private const string PurchaseSignatureKey = "signature";
        private const string PurchaseTokenKey = "purchase_token";
        private const string PurchaseUserIdKey = "user_id";
        private const string AttibutionKey = "attribution";
        private const string CampaignKey = "campaign";
        private const string PriceKey = "price";
        private const string NameKey = "name";
        private const string AmountKey = "amount";
        private const string LocationKey = "location";
        private const string PurchaseTypeKey = "type";
        private const string AmountBoughtKey = "amount_bought";
        private const string EnergyKey = "number_of_energy";
        private const string GemsKey = "number_of_gems";
        private const string XcoinsKey = "number_of_xcoins";
        private const string ProgressKey = "progress";
        private const string GemsBalanceBefore = "gems_balance_before";
        private const string GemsBalanceAfter = "gems_balance_after";
        private const string XCoinsBalanceBefore = "xcoins_balance_before";
        private const string XCoinsBalanceAfter = "xcoins_balance_after";
        private const string XCoinsSpentKey = "xcoins_spent";
        private const string GemsSpentKey = "gems_spent";
        private const string LevelNumberKey = "level_number";
        private const string LevelVersionKey = "level_version";
        private const string TutorialVersionKey = "tutorial_version";
        private const string TimeOnLevelKey = "time_on_level";
        private const string DailyEventLevelKey = "is_daily_event_level";
        private const string StagesKey = "stages";
        private const string GemsRewardKey = "gems_reward";
        private const string XCoinsRewardKey = "xcoins_reward";
        private const string EnergyRewardKey = "energy_reward";
        private const string BoostsRewardKey = "boosts_reward";
        private const string CauseKey = "cause";
        private const string LevelResultKey = "result";
        private const string LevelResultPassedKey = "passed";
        private const string LevelResultFailedKey = "failed";
        private const string LevelResultNotFinishedKey = "not finished";
        private const string ACSWorkedKey = "acs_worked";
        private const string StarsAmountKey = "stars";
        private const string ScoresAmountKey = "score";
        private const string MovesLeftKey = "moves_left";
        private const string MovesBoughtKey = "moves_bought";
        private const string BoostsUsedKey = "boosts_used";
        private const string HealthLeftKey = "health_left";
        private const string StartMovesKey = "start_moves";
        private const string StartHealthKey = "start_health";
        private const string Objective = "objective";
        private const string ObjectivesLeftKey = "objectives_left";
        private const string StatusKey = "status";
        private const string StepKey = "step";
        private const string StepNameKey = "step_name";
        private const string StepTimeKey = "step_time";
        private const string TransactionIdKey = "transaction_id";
        private const string SkuKey = "sku";
        private const string BoostPlayerBankKey = "number_in_player_bank";
        private const string SentToSmbKey = "sent_to";
        private const string ReceivedFromSmbKey = "received_from";
        private const string PlaceOfJoinKey = "place_of_join";
        private const string CurrencyKey = "currency";
        private const string TypeKey = "type";


        private const string SourceKey = "source";
        private const string PlaceFromKey = "place_from";

        /// <summary>
        /// Unlike the constants above, these keys are static fields and not const; the code here
        /// only reads them.
        /// </summary>
        private static string BannerTypeKey = "banner_type";
        private static string ElementsNumberKey = "number_of_elements";
        private static string SpecialElementsNumberKey = "number_of_specials";
        private static string TimeKey = "time";
        private static string FbIdKey = "fb_id";
        private static string HiddenTreasureKeyTypeKey = "key_type";
        private static string HiddenTreasureTimeLeftKey = "time_left_sec";

        private static string LoadingGameDurationKey = "duration";
        private static string LoadingGameTimeStampKey = "time_stamp";
        private static string LoadingGameUserIdKey = "user_id";
        private static string LoadingGameAttemptedSuccessKey = "success";
        private static string LoadingGameAttemptedErrorKey = "error";

        private static string SessionNumber = "session_number";

        #endregion parameters

        #region player parameters
        /// <summary>
        /// Keys for profile attributes sent through Update rather than Track; each partial update
        /// below sends a dictionary holding only the keys it changes.
        /// </summary>
        private const string FirstNamePlayerAttribute = "first_name";
        private const string LastNamePlayerAttribute = "last_name";
        private const string FacebookIdPlayerAttribute = "facebook_id";
        private const string EmailAttribute = "email";
        private const string GameVersionAttribute = "game_version";
        private const string CountryAttribute = "country";
        private const string PlatformAttribute = "platform";
        private const string TotalStarsAttribute = "total_stars";
        private const string GemsAttribute = "gems";
        private const string XCoinsAttribute = "xcoins";
        private const string EnergyAttribute = "energy";
        private const string LevelAttribute = "level";
        private const string NameAttribute = "name";
        private const string GenderAttribute = "gender";
        private const string FailedSameLevelAttribute = "failed_the_same_level";
        #endregion player parameters

        /// <summary>
        /// Created in Initialize; every Update and Track call goes through it, so calling any other
        /// method first would hit a null reference.
        /// </summary>
        private Infinario _infirnario;
        /// <summary>
        /// Unique user id read in Initialize; when it is empty the client is not identified, and
        /// UpdatePlayerFacebookId and UpdatePlayerInfo send nothing.
        /// </summary>
        private string _userId;
        /// <summary>
        /// Raw JSON stored by LoadConversionDataComplete; a non-empty value ends the wait coroutine
        /// and adds attribution fields to the first-session event.
        /// </summary>
        private string _conversionData;
        /// <summary>
        /// Cleared by LogFirstSession and checked by ServerTools_AnonymousIdReceived; Initialize
        /// keeps its own first-session decision in a local variable of the same name instead of
        /// this field.
        /// </summary>
        private bool _needLogFirstSession;
        /// <summary>
        /// Consecutive non-win endings of _lastPlayedLevel, restored from PlayerPrefs in Initialize
        /// and saved after each level end.
        /// </summary>
        private int _lastLevelFailsCount;
        /// <summary>
        /// Raw LevelData.LevelNumber of the last ended level, before the +1 used in events;
        /// LogLevelReplaying compares against it to extend or reset the streak.
        /// </summary>
        private int _lastPlayedLevel;
        /// <summary>
        /// Launch count, computed as the stored value plus one and written back in Initialize, so
        /// the first launch is 1; attached to purchase and level events.
        /// </summary>
        private int _sessionNumber;

        /// <summary>
        /// Order matters here. The client and identity come first, then restored state and the full
        /// attribute push, then the optional first-session event, and subscriptions come last so no
        /// change handler can reach a null client.
        /// </summary>
        public void Initialize()
        {
            CompanyToken = PlatformBuildSettings.Current.InfinarioProductionCompanyToken;
            if (ServerConstants.IsTestServer)
                CompanyToken = PlatformBuildSettings.Current.InfinarioTestCompanyToken;
            // Every later Update and Track call goes to this one instance.
            _infirnario = new Infinario(CompanyToken);

            // Identify is called only with a non-empty id; profile-level pushes further down also
            // check this id.
            _userId = UniqueUserIdHelper.GetUserID();
            if (!string.IsNullOrEmpty(_userId))
            {
                _infirnario.Identify(_userId);
                DebugLogger.Log("Infinario: user identified " + _userId);
            }

            // A logged-in user gets the Facebook id pushed. Otherwise an empty
            // FBUserDataRequestResult is pushed, which sends only the Facebook id attribute with
            // whatever its UserId holds, and only when _userId is set.
            if (ServerTools.Instance.IsLogged)
                UpdatePlayerFacebookId(ServerTools.Instance.User.Id);
            else UpdatePlayerInfo(new FBUserDataRequestResult());

            // A missing key means a first launch, so the event is logged; a stored 1 also logs it.
            // Example: a fresh install has no key, logs once and writes 0, and the next launch
            // reads 0 and skips.
            bool needLogFirstSession = true;
            if (PlayerPrefs.HasKey("infinario_first_session"))
                needLogFirstSession = PlayerPrefs.GetInt("infinario_first_session") == 1;
            // Written before the event is tracked, so a crash between here and LogFirstSession
            // means that first session is never logged.
            PlayerPrefs.SetInt("infinario_first_session", 0);
            // Restores the fail streak so the first level end of this launch continues counting
            // from where the previous launch stopped.
            if (PlayerPrefs.HasKey("last_played_level"))
                _lastPlayedLevel = PlayerPrefs.GetInt("last_played_level");
            if (PlayerPrefs.HasKey("last_level_fails_count"))
                _lastLevelFailsCount = PlayerPrefs.GetInt("last_level_fails_count");

            // Example: a stored 4 becomes 5 and is saved at once, so the launch counts even if the
            // app stops later in this session.
            _sessionNumber = PlayerPrefs.GetInt("session_number", 0) + 1;
            PlayerPrefs.SetInt("session_number", _sessionNumber);
            // Runs before LogFirstSession, so version, country, progress and balances are sent
            // ahead of the first-session event.
            UpdatePlayerAttributes();
            if (needLogFirstSession)
                LogFirstSession();

            // Each handler pushes only its own attribute. Nothing in this class unsubscribes, so
            // calling Initialize twice would attach every handler twice.
            UserStorage.Instance.EnergyChanged += UpdatePlayerEnergy;
            UserStorage.Instance.GemsChanged += UpdatePlayerGems;
            UserStorage.Instance.XCoinsChanged += UpdatePlayerXCoins;
            UserStorage.Instance.UserNameChanged += UpdatePlayerName;
            UserStorage.Instance.GenderChanged += UpdatePlayerGender;
            LevelsStorage.Instance.Updated += UpdateProgressAttributes;
            LocationHelper.instance.LocationUpdated += UpdatePlayerCountry;
            ServerTools.Instance.LoginStateChanged += ServerTools_LoginStateChanged;
        }

        /// <summary>
        /// Coroutine that polls once per frame until conversion data is stored or 60 seconds pass,
        /// then tracks the first-session event once and ends. Example: data arriving after 12 s
        /// logs at that frame with attribution, and no data by 60 s logs without it. It checks
        /// neither _needLogFirstSession nor the PlayerPrefs flag, so the caller decides whether a
        /// first session is due.
        /// </summary>
        public IEnumerator WaitConversionDataLoading()
        {
            var sended = false;
            var startTime = DateTime.Now;
            while (!sended)
            {
                var conversionDataLoaded = !string.IsNullOrEmpty(_conversionData);
                // Uses wall-clock DateTime.Now, so the limit counts real seconds regardless of
                // Time.timeScale, though a system clock change during the wait shifts it.
                var isTimedOut = (DateTime.Now - startTime).TotalSeconds > 60d;
                if (conversionDataLoaded || isTimedOut)
                {
                    DebugLogger.Log("conversionDataLoaded " + conversionDataLoaded);
                    DebugLogger.Log("isTimedOut " + isTimedOut);
                    LogFirstSession();
                    sended = true;
                }

                // Yielding null resumes on the next frame, so the wait never blocks the main
                // thread.
                yield return null;
            }
        }

        /// <summary>
        /// Only logs; conversion data arrives later through LoadConversionDataComplete.
        /// </summary>
        private void Start()
        {
            DebugLogger.Log("AppsFlyer conversion data request start");
        }

        /// <summary>
        /// Called with the attribution JSON; it only stores the text, and the first-session event
        /// picks it up whenever it is next tracked.
        /// </summary>
        public void LoadConversionDataComplete(string json)
        {
            DebugLogger.Log("AppsFlyer conversion data: " + json);
            _conversionData = json;
        }

        /// <summary>
        /// Failure only logs; _conversionData stays empty, so a running wait coroutine falls
        /// through to its 60-second limit.
        /// </summary>
        public void LoadConversionDataFail()
        {
            DebugLogger.Log("LoadConversionDataFailАail");
        }

        /// <summary>
        /// The gate is the stored unique id, not the argument: with no identified user nothing is
        /// sent, even when userId is set.
        /// </summary>
        public void UpdatePlayerFacebookId(string userId)
        {
            if (!string.IsNullOrEmpty(_userId))
            {
                var attributes = new Dictionary<string, object>();
                attributes[FacebookIdPlayerAttribute] = userId;
                _infirnario.Update(attributes);
            }
        }

        /// <summary>
        /// Sends the full profile snapshot in one Update at startup: version, optional country,
        /// platform, star ratio, progress level, three balances, name, gender, login fields and
        /// fail streak.
        /// </summary>
        private void UpdatePlayerAttributes()
        {
            var attributes = new Dictionary<string, object>();
            attributes[GameVersionAttribute] = AppSettings.AppVersion;
            if (!string.IsNullOrEmpty(LocationHelper.Instance.CountryKode))
                attributes[CountryAttribute] = LocationHelper.instance.CountryKode;
            attributes[PlatformAttribute] = InfinarioSessionHelper.GetPlatform();

            // Stars earned over stars available; for example, 42 of 90 goes out as "42/90".
            var totalStarsString = string.Format("{0}/{1}", LevelsStorage.Instance.Stars, LevelsStorage.Instance.TotalStars);
            attributes[TotalStarsAttribute] = totalStarsString;

            // If the highest opened level is already finished, the next one is reported, otherwise
            // that level itself. Example: MaxOpenedLevel 7 finished gives 8, unfinished gives 7.
            // LevelsProgress must hold an entry at MaxOpenedLevel, or the lookup throws.
            var levelNumber = LevelsStorage.Instance.LevelsProgress[LevelsStorage.Instance.MaxOpenedLevel].IsFinished
                ? LevelsStorage.Instance.MaxOpenedLevel + 1
                : LevelsStorage.Instance.MaxOpenedLevel;
            attributes[LevelAttribute] = levelNumber;

            attributes[GemsAttribute] = UserStorage.Instance.Gems.TotalValue;
            attributes[XCoinsAttribute] = UserStorage.Instance.XCoins.TotalValue;
            attributes[EnergyAttribute] = UserStorage.Instance.Energy.TotalValue;

            // The exact text "Your name" is treated as no name and sent as an empty string.
            if (UserStorage.Instance.UserName != "Your name")
            {
                attributes[NameAttribute] = UserStorage.Instance.UserName;
            }
            else
            {
                attributes[NameAttribute] = string.Empty;
            }

            // Sends the enum member name in lower case.
            attributes[GenderAttribute] = UserStorage.Instance.Gender.ToString().ToLower();
            AddLoginParams(attributes);
            attributes[FailedSameLevelAttribute] = _lastLevelFailsCount;

            _infirnario.Update(attributes);
        }

        /// <summary>
        /// Both network keys and both id keys are always written, with the inactive side set to an
        /// empty string, so every update carries an explicit blank for the login mode not in use.
        /// It uses indexer assignment, so callers may already hold these keys.
        /// </summary>
        private void AddLoginParams(Dictionary<string, object> attributes)
        {
            attributes[PlatformXSFKey] = "googleplay";
            if (ServerTools.Instance.IsLogged)
            {
                attributes[AnonymousNetworkKey] = string.Empty;
                attributes[FacebookNetworkKey] = FacebookNetworkValue;
                attributes[AnonymousIdKey] = string.Empty;
                attributes[FacebookIdPlayerAttribute] = ServerTools.Instance.User.Id;
            }
            else
            {
                attributes[AnonymousNetworkKey] = AnonymousNetworkValue;
                attributes[FacebookNetworkKey] = string.Empty;
                attributes[AnonymousIdKey] = ServerTools.Instance.AnonymousId;
                attributes[FacebookIdPlayerAttribute] = string.Empty;
            }
        }

        /// <summary>
        /// Re-sends only the login fields when the login state flips; other attributes are left to
        /// their own handlers.
        /// </summary>
        private void ServerTools_LoginStateChanged()
        {
            var attributes = new Dictionary<string, object>();
            AddLoginParams(attributes);

            _infirnario.Update(attributes);
        }

        /// <summary>
        /// Does nothing while a Facebook login is active or while
        /// ServerTools.Instance.IsCalvevelDeviceIdReceived is false. Otherwise it pushes the
        /// anonymous id, read from ServerTools rather than the argument, and tracks a first session
        /// if the field says one is pending.
        /// </summary>
        private void ServerTools_AnonymousIdReceived(string anonymousId)
        {
            if (ServerTools.Instance.IsLogged || !ServerTools.Instance.IsCalvevelDeviceIdReceived) return;

            UpdatePlayerAnonymousId();
            if (_needLogFirstSession) LogFirstSession();
        }

        private void UpdatePlayerAnonymousId()
        {
            var attributes = new Dictionary<string, object>();
            attributes[AnonymousIdKey] = ServerTools.Instance.AnonymousId;
            _infirnario.Update(attributes);
        }

        /// <summary>
        /// Sends nothing when the country code is empty.
        /// </summary>
        private void UpdatePlayerCountry()
        {
            if (!string.IsNullOrEmpty(LocationHelper.Instance.CountryKode))
            {
                var attributes = new Dictionary<string, object>();
                attributes[CountryKey] = LocationHelper.instance.CountryKode;
                _infirnario.Update(attributes);
            }
        }

        /// <summary>
        /// The change event carries no value, so the current total is read from UserStorage; the
        /// gems and xcoins handlers below work the same way.
        /// </summary>
        private void UpdatePlayerEnergy()
        {
            var attributes = new Dictionary<string, object>();
            attributes[EnergyAttribute] = UserStorage.Instance.Energy.TotalValue;
            _infirnario.Update(attributes);
        }

        private void UpdatePlayerGems()
        {
            var attributes = new Dictionary<string, object>();
            attributes[GemsAttribute] = UserStorage.Instance.Gems.TotalValue;
            _infirnario.Update(attributes);
        }

        private void UpdatePlayerXCoins()
        {
            var attributes = new Dictionary<string, object>();
            attributes[XCoinsAttribute] = UserStorage.Instance.XCoins.TotalValue;
            _infirnario.Update(attributes);
        }

        /// <summary>
        /// Unlike UpdatePlayerAttributes, a name equal to "Your name" sends nothing here rather
        /// than an empty string.
        /// </summary>
        private void UpdatePlayerName()
        {
            if (UserStorage.Instance.UserName != "Your name")
            {
                var attributes = new Dictionary<string, object>();
                attributes[NameAttribute] = UserStorage.Instance.UserName;
                _infirnario.Update(attributes);
            }
        }

        private void UpdatePlayerGender()
        {
            var attributes = new Dictionary<string, object>();
            attributes[GenderAttribute] = UserStorage.Instance.Gender.ToString().ToLower();
            _infirnario.Update(attributes);
        }

        /// <summary>
        /// Uses the same star ratio and level rule as UpdatePlayerAttributes and re-sends them on
        /// every LevelsStorage update, so the two copies must be changed together.
        /// </summary>
        private void UpdateProgressAttributes()
        {
            var attributes = new Dictionary<string, object>();
            var totalStarsString = string.Format("{0}/{1}", LevelsStorage.Instance.Stars, LevelsStorage.Instance.TotalStars);
            attributes[TotalStarsAttribute] = totalStarsString;
            var levelNumber = LevelsStorage.Instance.LevelsProgress[LevelsStorage.Instance.MaxOpenedLevel].IsFinished
                ? LevelsStorage.Instance.MaxOpenedLevel + 1
                : LevelsStorage.Instance.MaxOpenedLevel;
            attributes[LevelAttribute] = levelNumber;

            _infirnario.Update(attributes);
        }

        /// <summary>
        /// First name, last name and email are added only when non-null, and the Facebook id
        /// always, even when null; nothing is sent when no unique id was found.
        /// </summary>
        public void UpdatePlayerInfo(FBUserDataRequestResult userData)
        {
            if (!string.IsNullOrEmpty(_userId))
            {
                var attributes = new Dictionary<string, object>();

                if (userData.FirstName != null)
                    attributes[FirstNamePlayerAttribute] = userData.FirstName;
                if (userData.LastName != null)
                    attributes[LastNamePlayerAttribute] = userData.LastName;
                if (userData.Email != null)
                    attributes[EmailAttribute] = userData.Email;
                attributes[FacebookIdPlayerAttribute] = userData.UserId;

                _infirnario.Update(attributes);
            }
        }

        /// <summary>
        /// Fixed store name reported for every hard purchase; no platform check is made here.
        /// </summary>
        private string GetPaymentSystem()
        {
            return "Google Play Store";
        }

        /// <summary>
        /// Every tracked event passes through this, so game_version appears on all of them; Add
        /// throws if the key is already present.
        /// </summary>
        private void AddCommonParams(Dictionary<string, object> parameters)
        {
            parameters.Add(GameVersionAttribute, AppSettings.AppVersion);
        }

        /// <summary>
        /// Snapshot of the three balances as they stand at tracking time.
        /// </summary>
        private void AddPlayerBankParams(Dictionary<string, object> parameters)
        {
            parameters.Add(EnergyKey, UserStorage.Instance.Energy.TotalValue);
            parameters.Add(GemsKey, UserStorage.Instance.Gems.TotalValue);
            parameters.Add(XcoinsKey, UserStorage.Instance.XCoins.TotalValue);
        }

        /// <summary>
        /// Rebuilds before and after balances on the assumption that the purchase is already
        /// credited, so before equals current minus the bought amount. Example: 150 gems after a
        /// 100-gem pack gives before 50 and after 150. Deal purchases subtract each offered
        /// currency separately, and other types add no balance keys.
        /// </summary>
        private void AddHardPurchaseBalanceParams(Dictionary<string, object> parameters, Purchase purchase)
        {
            switch (purchase.Type)
            {
                case PurchaseType.GemPackTiny:
                case PurchaseType.GemPackSmall:
                case PurchaseType.GemPackMedium:
                case PurchaseType.GemPackLarge:
                case PurchaseType.GemPackHuge:
                    // These pack types must be ItemDiscountPurchase instances; the as-cast gives
                    // null for anything else, and reading TotalValue would then throw.
                    parameters.Add(GemsBalanceBefore, UserStorage.Instance.Gems.TotalValue - (purchase as ItemDiscountPurchase).TotalValue);
                    parameters.Add(GemsBalanceAfter, UserStorage.Instance.Gems.TotalValue);
                    break;
                case PurchaseType.XCoinsPackTiny:
                case PurchaseType.XCoinsPackMini:
                case PurchaseType.XCoinsPackSmall:
                case PurchaseType.XCoinsPackMedium:
                case PurchaseType.XCoinsPackLarge:
                    parameters.Add(XCoinsBalanceBefore, UserStorage.Instance.XCoins.TotalValue - (purchase as ItemDiscountPurchase).TotalValue);
                    parameters.Add(XCoinsBalanceAfter, UserStorage.Instance.XCoins.TotalValue);
                    break;
                default:
                    // A deal may carry gems, xcoins, both or neither; each offer present gets its
                    // own before and after pair.
                    var dealPurchase = purchase as DealPurchase;
                    if (dealPurchase != null)
                    {
                        if (dealPurchase.Offers.ContainsKey(DealOfferType.Gems))
                        {
                            parameters.Add(GemsBalanceBefore, UserStorage.Instance.Gems.TotalValue - dealPurchase.Offers[DealOfferType.Gems]);
                            parameters.Add(GemsBalanceAfter, UserStorage.Instance.Gems.TotalValue);
                        }

                        if (dealPurchase.Offers.ContainsKey(DealOfferType.XCoins))
                        {
                            parameters.Add(XCoinsBalanceBefore, UserStorage.Instance.XCoins.TotalValue - dealPurchase.Offers[DealOfferType.XCoins]);
                            parameters.Add(XCoinsBalanceAfter, UserStorage.Instance.XCoins.TotalValue);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Mirrors the hard-purchase case: the price is assumed already deducted, so before equals
        /// current plus price. Example: 40 xcoins left after a 10-xcoin buy gives spent 10, before
        /// 50 and after 40. Prices in any other currency add nothing.
        /// </summary>
        private void AddSoftPurchaseBalanceParams(Dictionary<string, object> parameters, Purchase purchase)
        {
            switch (purchase.Price.Currency)
            {
                case Currency.Gems:
                    parameters.Add(GemsSpentKey, purchase.Price.Value);
                    parameters.Add(GemsBalanceBefore, UserStorage.Instance.Gems.TotalValue + purchase.Price.Value);
                    parameters.Add(GemsBalanceAfter, UserStorage.Instance.Gems.TotalValue);
                    break;
                case Currency.XCoins:
                    parameters.Add(XCoinsSpentKey, purchase.Price.Value);
                    parameters.Add(XCoinsBalanceBefore, UserStorage.Instance.XCoins.TotalValue + purchase.Price.Value);
                    parameters.Add(XCoinsBalanceAfter, UserStorage.Instance.XCoins.TotalValue);
                    break;
            }
        }

        /// <summary>
        /// Copies entries with Add, so a key already in parameters, or present in both objective
        /// dictionaries, throws ArgumentException.
        /// </summary>
        private void AddLevelObjectiveParameters(Dictionary<string, object> parameters, Dictionary<string, object> levelObjectiveParameters)
        {
            foreach (var levelObjective in levelObjectiveParameters)
            {
                parameters.Add(levelObjective.Key, levelObjective.Value);
            }
        }

        /// <summary>
        /// Group label for soft purchases: health continue, moves continue, energy refill and the
        /// six boost types; any other type yields an empty string.
        /// </summary>
        private object GetPurchaseGroupType(Purchase purchase)
        {
            switch (purchase.Type)
            {
                case PurchaseType.ContinueHealth:
                    return "health";
                case PurchaseType.ContinueMoves:
                    return "moves";
                case PurchaseType.RefillEnergy:
                    // Reuses the energy attribute constant, so the label is "energy".
                    return EnergyAttribute;
                case PurchaseType.BoostBomb:
                case PurchaseType.BoostArrow:
                case PurchaseType.BoostPrism:
                case PurchaseType.BoostFeedDragonling:
                case PurchaseType.BoostOpenPrison:
                case PurchaseType.BoostClearDragon:
                    return "boosts";
            }

            return string.Empty;
        }

        /// <summary>
        /// Readable objective text for level_end; a target not listed returns null, which is then
        /// stored as the objective value.
        /// </summary>
        private string GetObjectiveDescription(LevelTargetEnum levelTarget)
        {
            switch (levelTarget)
            {
                case LevelTargetEnum.BossFight:
                    return "defeat the dragon boss";
                case LevelTargetEnum.DefeatDragons:
                    return "clear dragons";
                case LevelTargetEnum.Digging:
                    return "digging";
                case LevelTargetEnum.FeedDragonlings:
                    return "feed dragonlings";
                case LevelTargetEnum.FillBar:
                    return "fill bars";
                case LevelTargetEnum.HatchDragonlingEggs:
                    return "hatch dragonling eggs";
                case LevelTargetEnum.Prison:
                    return "free dragonlings";
                case LevelTargetEnum.Score:
                    return "reach the target score";
                case LevelTargetEnum.Collect:
                    return "collect items";
            }

            return null;
        }
        #region events loggers

        /// <summary>
        /// Clears the pending flag, then tracks platform and device. When conversion JSON is
        /// present, it also adds the raw JSON plus the campaign and media_source fields copied from
        /// it; without that JSON, only platform, device and version are sent.
        /// </summary>
        public void LogFirstSession()
        {
            _needLogFirstSession = false;
            var parameters = new Dictionary<string, object>();
            parameters.Add(PlatformKey, InfinarioSessionHelper.GetPlatform());
            parameters.Add(DeviceKey, InfinarioSessionHelper.GetDevice());
            if (!string.IsNullOrEmpty(_conversionData))
            {
                parameters.Add(AttibutionKey, _conversionData);
                // Fields whose lookup comes back null are skipped, so partial attribution data
                // still sends the raw JSON.
                var json = new JSONObject(_conversionData);
                if (json[CampaignKey] != null) parameters.Add(CampaignKey, json[CampaignKey]);
                if (json["media_source"] != null) parameters.Add(SourceKey, json["media_source"]);
            }

            AddCommonParams(parameters);
            _infirnario.Track(FirstSessionEvent, parameters);
        }

        /// <summary>
        /// Real-money purchase event. Inside the Game scene the level and version come from the
        /// running level; elsewhere the level is MaxOpenedLevel + 1 with no version. Balance pairs
        /// are added before the bank snapshot and the store receipt data.
        /// </summary>
        public void LogHardPurchase(Purchase purchase, string place, InAppSuccessTransactionData transactionData)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(SessionNumber, _sessionNumber);
            parameters.Add(PriceKey, purchase.Price.Value);
            parameters.Add(NameKey, purchase.Name);
            parameters.Add(ProductIdKey, purchase.ProductId);
            parameters.Add(LocationKey, place);
            // ItemDiscountPurchase is tested first, so a purchase matching both checks reports
            // TotalValue rather than Value; other purchase kinds send no amount.
            if (purchase is ItemDiscountPurchase)
                parameters.Add(AmountKey, (purchase as ItemDiscountPurchase).TotalValue);
            else if (purchase is ItemPurchase)
                parameters.Add(AmountKey, (purchase as ItemPurchase).Value);
            if (!string.IsNullOrEmpty(LocationHelper.Instance.CountryKode))
                parameters.Add(CountryKey, LocationHelper.Instance.CountryKode);
            parameters.Add(PaymentSystemKey, GetPaymentSystem());

            // Nullable so that outside a level the version key is left out rather than sent as
            // zero.
            int? levelVersion = null;
            var levelNumber = LevelsStorage.Instance.MaxOpenedLevel + 1;
            if (NavigationService.CurrentSceneType == SceneType.Game)
            {
                levelNumber = GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelNumber + 1;
                levelVersion = GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelVersion;
            }

            parameters.Add(LevelNumberKey, levelNumber);
            if (levelVersion.HasValue)
                parameters.Add(LevelVersionKey, levelVersion);

            AddHardPurchaseBalanceParams(parameters, purchase);
            AddPlayerBankParams(parameters);
            AddPurchaseValidationData(parameters, transactionData);
            AddCommonParams(parameters);
            _infirnario.Track(HardPurchaseEvent, parameters);
        }

        /// <summary>
        /// Attaches receipt, signature and purchase token; it expects
        /// GooglePlayInAppSuccessTransactionData, since the as-cast gives null for any other type.
        /// </summary>
        private void AddPurchaseValidationData(Dictionary<string, object> eventParams, InAppSuccessTransactionData transactionData)
        {
            var androidData = transactionData as GooglePlayInAppSuccessTransactionData;
            eventParams.Add(PurchaseReceiptKey, androidData.Receipt);
            eventParams.Add(PurchaseSignatureKey, androidData.Signature);
            eventParams.Add(PurchaseTokenKey, androidData.PurchaseToken);
        }

        /// <summary>
        /// The caller supplies a zero-based level number, sent as +1, and an optional version. The
        /// amount is chosen as in LogHardPurchase, and the spent, before and after figures come
        /// from AddSoftPurchaseBalanceParams.
        /// </summary>
        public void LogSoftPurchase(Purchase purchase, string place, int levelNumber, int? levelVersion)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(SessionNumber, _sessionNumber);
            parameters.Add(TypeKey, GetPurchaseGroupType(purchase));
            parameters.Add(NameKey, purchase.Name);
            parameters.Add(LocationKey, place);
            parameters.Add(LevelNumberKey, levelNumber + 1);
            if (levelVersion.HasValue)
                parameters.Add(LevelVersionKey, levelVersion);
            if (purchase is ItemDiscountPurchase)
                parameters.Add(AmountBoughtKey, (purchase as ItemDiscountPurchase).TotalValue);
            else if (purchase is ItemPurchase)
                parameters.Add(AmountBoughtKey, (purchase as ItemPurchase).Value);

            AddSoftPurchaseBalanceParams(parameters, purchase);
            AddCommonParams(parameters);
            _infirnario.Track(SoftPurchaseEvent, parameters);
        }

        /// <summary>
        /// The fail streak is updated and sent before level_end, so the profile count already
        /// includes this attempt.
        /// </summary>
        public void LogLevelEnd(LevelData levelData, LevelResult levelResult)
        {
            LogLevelReplaying(levelData, levelResult);
            var parameters = new Dictionary<string, object>();
            parameters.Add(SessionNumber, _sessionNumber);
            parameters.Add(LevelNumberKey, levelData.LevelNumber + 1);
            parameters.Add(LevelVersionKey, levelData.LevelVersion);
            // Not finished gives "not finished", finished and lost gives "failed", and won with no
            // bought moves gives "passed". Won after buying any moves also gives "failed"; for
            // example, a win with MovesBought 2 is reported as failed.
            var levelResultAsString = levelResult.IsFinished
                ? levelResult.IsWin
                    ? levelResult.MovesBought > 0 ? LevelResultFailedKey : LevelResultPassedKey
                    : LevelResultFailedKey
                : LevelResultNotFinishedKey;
            parameters.Add(LevelResultKey, levelResultAsString);
            parameters.Add(StarsAmountKey, levelResult.Stars);
            parameters.Add(ScoresAmountKey, levelResult.Score);
            parameters.Add(MovesBoughtKey, levelResult.MovesBought);
            parameters.Add(BoostsUsedKey, levelResult.BoostsUsed);
            parameters.Add(Objective, GetObjectiveDescription(levelData.LevelType));
            // Both objective sets are merged flat into the event, so their keys must differ from
            // each other and from the fixed keys above.
            AddLevelObjectiveParameters(parameters, levelResult.ObjectivesLeft);
            AddLevelObjectiveParameters(parameters, levelResult.StartObjectives);
            parameters.Add(StartMovesKey, levelResult.StartMoves);
            parameters.Add(MovesLeftKey, levelResult.MovesLeft);
            parameters.Add(StartHealthKey, levelResult.StartHealth);
            parameters.Add(HealthLeftKey, levelResult.HealthLeft);
            parameters.Add(TimeOnLevelKey, levelResult.TimeOnLevel);
            parameters.Add(DailyEventLevelKey, levelResult.IsDailyEventLevel);
            parameters.Add(ACSWorkedKey, levelData.ACS.IsWorked);

            AddPlayerBankParams(parameters);
            AddCommonParams(parameters);
            _infirnario.Track(LevelEndEvent, parameters);
        }

        /// <summary>
        /// A further non-win on the same level adds one and a win resets to 0. Moving to a
        /// different level also resets to 0, even if that attempt lost. Example: fail index 3 twice
        /// gives 2 and winning it gives 0; failing 3 then failing 4 gives 0.
        /// </summary>
        private void LogLevelReplaying(LevelData levelData, LevelResult levelResult)
        {
            if (levelData.LevelNumber == _lastPlayedLevel)
            {
                if (!levelResult.IsWin)
                {
                    _lastLevelFailsCount++;
                }
                else
                {
                    _lastLevelFailsCount = 0;
                }
            }
            else
            {
                _lastPlayedLevel = levelData.LevelNumber;
                _lastLevelFailsCount = 0;
            }

            var attributes = new Dictionary<string, object>();
            attributes[FailedSameLevelAttribute] = _lastLevelFailsCount;
            _infirnario.Update(attributes);

            // Pairs with the restores in Initialize; without these writes the streak would restart
            // at 0 on every launch.
            PlayerPrefs.SetInt("last_played_level", _lastPlayedLevel);
            PlayerPrefs.SetInt("last_level_fails_count", _lastLevelFailsCount);
        }

        /// <summary>
        /// The cause is the start type's enum name in lower case, alongside the session number and
        /// bank snapshot.
        /// </summary>
        public void LogLevelStart(LevelData levelData, LevelStartType levelStartType)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(SessionNumber, _sessionNumber);
            parameters.Add(LevelNumberKey, levelData.LevelNumber + 1);
            parameters.Add(LevelVersionKey, levelData.LevelVersion);
            parameters.Add(CauseKey, levelStartType.ToString().ToLower());
            AddPlayerBankParams(parameters);
            AddCommonParams(parameters);
            _infirnario.Track(LevelStartEvent, parameters);
        }

        /// <summary>
        /// Tracked under the login event name; it reads ServerTools.Instance.User, so a logged-in
        /// user must exist when it is called.
        /// </summary>
        public void LogJoinToFacebook(JoinToFbType joinPlace)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(PlaceOfJoinKey, JoinToFbHelper.GetPlaceName(joinPlace));
            parameters.Add(ProgressKey, LevelsStorage.Instance.MaxOpenedLevel + 1);
            parameters.Add(FbIdKey, ServerTools.Instance.User.Id);
            AddPlayerBankParams(parameters);
            AddCommonParams(parameters);
            _infirnario.Track(LoginEvent, parameters);
        }

        /// <summary>
        /// Reads the level from GameManager and moves and objectives from CellSuperVisor, so it
        /// only works while a level is loaded; the bank count is how many of that boost are held at
        /// tracking time.
        /// </summary>
        public void LogBoostUsing(BoostType boostType)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(NameKey, BoostsHelper.GetBoostNameByType(boostType));
            var levelNumber = GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelNumber + 1;
            parameters.Add(LevelNumberKey, levelNumber);
            var levelVersion = GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelVersion;
            parameters.Add(LevelVersionKey, levelVersion);
            parameters.Add(BoostPlayerBankKey, BoostsManager.Instance.GetBoostByType(boostType).Amount.TotalValue);
            var levelTarget = CellSuperVisor.Instance.LevelTarget;
            parameters.Add(MovesLeftKey, levelTarget.Moves);
            parameters.Add(ObjectivesLeftKey, levelTarget.ObjectivesRemaining);
            AddPlayerBankParams(parameters);
            AddCommonParams(parameters);
            _infirnario.Track(BoostUsedEvent, parameters);
        }

        /// <summary>
        /// The recipient is optional here: a null or empty id leaves sent_to out, unlike the energy
        /// methods below, which always add their friend value.
        /// </summary>
        public void LogFriendInviting(string userId)
        {
            var parameters = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(userId))
            {
                parameters.Add(SentToSmbKey, userId);
            }

            parameters.Add(ProgressKey, LevelsStorage.Instance.MaxOpenedLevel + 1);
            AddPlayerBankParams(parameters);
            AddCommonParams(parameters);
            _infirnario.Track(InvitedFriendEvent, parameters);
        }

        /// <summary>
        /// The energy social events share one shape: the friend under sent_to or received_from,
        /// progress as MaxOpenedLevel + 1, then the bank snapshot and version.
        /// </summary>
        public void LogAskForEnergy(string userId)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(SentToSmbKey, userId);
            parameters.Add(ProgressKey, LevelsStorage.Instance.MaxOpenedLevel + 1);
            AddPlayerBankParams(parameters);
            AddCommonParams(parameters);
            _infirnario.Track(AskedForEnergyEvent, parameters);
        }

        public void LogEnergyReceiving(string friend)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(ReceivedFromSmbKey, friend);
            parameters.Add(ProgressKey, LevelsStorage.Instance.MaxOpenedLevel + 1);
            AddPlayerBankParams(parameters);
            AddCommonParams(parameters);
            _infirnario.Track(EnergyReceivedEvent, parameters);
        }

        public void LogEnergySent(string friend)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(SentToSmbKey, friend);
            parameters.Add(ProgressKey, LevelsStorage.Instance.MaxOpenedLevel + 1);
            AddPlayerBankParams(parameters);
            AddCommonParams(parameters);
            _infirnario.Track(EnergySentEvent, parameters);
        }

        /// <summary>
        /// Step status is sent in lower case and the level as +1, with both level and tutorial
        /// versions taken from the step data.
        /// </summary>
        public void LogTutorialLevelAction(TutorialStepData stepData)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(StatusKey, stepData.Status.ToString().ToLower());
            parameters.Add(StepKey, stepData.Step);
            parameters.Add(StepNameKey, stepData.StepName);
            parameters.Add(StepTimeKey, stepData.StepTime);
            parameters.Add(LevelNumberKey, stepData.LevelNumber + 1);
            parameters.Add(LevelVersionKey, stepData.LevelVersion);
            parameters.Add(TutorialVersionKey, stepData.TutorialVersion);
            AddCommonParams(parameters);
            _infirnario.Track(TutorialEvent, parameters);
        }

        /// <summary>
        /// Carries the store sku, transaction id and SystemInfo.deviceUniqueIdentifier, with no
        /// purchase object or balances.
        /// </summary>
        public void LogPurchaseVerificationFail(string sku, string transactionId)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(SkuKey, sku);
            parameters.Add(TransactionIdKey, transactionId);
            parameters.Add(DeviceIdKey, SystemInfo.deviceUniqueIdentifier);
            AddCommonParams(parameters);
            _infirnario.Track(PurchaseVerificationFailedEvent, parameters);
        }

        /// <summary>
        /// Same payload as LogLevelStart minus the session number, under its own event name.
        /// </summary>
        public void LogLevelPresented(LevelData levelData, LevelStartType levelStartType)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(LevelNumberKey, levelData.LevelNumber + 1);
            parameters.Add(LevelVersionKey, levelData.LevelVersion);
            parameters.Add(CauseKey, levelStartType.ToString().ToLower());
            AddPlayerBankParams(parameters);
            AddCommonParams(parameters);
            _infirnario.Track(LevelPresentedEvent, parameters);
        }

        /// <summary>
        /// The caller's zero-based level is sent as +1, and source is passed through unchanged.
        /// </summary>
        public void LogBoostDetailPresented(BoostType boostType, int levelNumber, string source)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(LevelNumberKey, levelNumber + 1);
            parameters.Add(NameKey, BoostsHelper.GetBoostNameByType(boostType));
            parameters.Add(SourceKey, source);
            AddPlayerBankParams(parameters);
            AddCommonParams(parameters);
            _infirnario.Track(BoostsDetailPresentedEvent, parameters);
        }

        /// <summary>
        /// The currency that ran short is sent as the lowercased enum name.
        /// </summary>
        public void LogNotEnoughScreenPresented(NotEnoughType notEnoughType, LevelData levelData)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(CurrencyKey, notEnoughType.ToString().ToLower());
            parameters.Add(LevelNumberKey, levelData.LevelNumber + 1);
            parameters.Add(LevelVersionKey, levelData.LevelVersion);
            AddCommonParams(parameters);
            _infirnario.Track(NotEnoughScreenPresentedEvent, parameters);
        }

        public void LogReviewPresented(int levelNumber)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(LevelNumberKey, levelNumber + 1);
            AddCommonParams(parameters);
            _infirnario.Track(ReviewPresentedEvent, parameters);
        }

        /// <summary>
        /// Review, video ad and similar argument-less events carry only the game version.
        /// </summary>
        public void LogReviewSubmitted()
        {
            var parameters = new Dictionary<string, object>();
            AddCommonParams(parameters);
            _infirnario.Track(ReviewSubmittedEvent, parameters);
        }

        public void LogVideoAdPresented()
        {
            var parameters = new Dictionary<string, object>();
            AddCommonParams(parameters);
            _infirnario.Track(VideoAdPresentedEvent, parameters);
        }

        public void LogVideoAdClicked()
        {
            var parameters = new Dictionary<string, object>();
            AddCommonParams(parameters);
            _infirnario.Track(VideoAdClickedEvent, parameters);
        }

        public void LogVideoAdRewarded()
        {
            var parameters = new Dictionary<string, object>();
            AddCommonParams(parameters);
            _infirnario.Track(VideoAdRewardedEvent, parameters);
        }

        /// <summary>
        /// The place is named through JoinToFbHelper, the same mapping the login event uses.
        /// </summary>
        public void LogFBConnectionPresented(int levelNumber, JoinToFbType joinToFbType)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(LevelNumberKey, levelNumber + 1);
            parameters.Add(PlaceFromKey, JoinToFbHelper.GetPlaceName(joinToFbType));
            AddCommonParams(parameters);
            _infirnario.Track(FBConnectionPresentedEvent, parameters);
        }

        /// <summary>
        /// Reads the level loaded in GameManager, so like LogBoostUsing it needs an active level.
        /// </summary>
        public void LogBoostCreation(BoostType boostType)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(NameKey, BoostsHelper.GetBoostNameByType(boostType));
            var levelNumber = GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelNumber + 1;
            parameters.Add(LevelNumberKey, levelNumber);
            var levelVersion = GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelVersion;
            parameters.Add(LevelVersionKey, levelVersion);
            AddCommonParams(parameters);
            _infirnario.Track(BoostCreatedEvent, parameters);
        }

        /// <summary>
        /// Tab and source names come from helpers, and on the Deals tab the available package's
        /// name is added when one exists. The level follows the LogHardPurchase rule: the current
        /// level inside the Game scene, otherwise MaxOpenedLevel + 1.
        /// </summary>
        public void LogStorePresented(ShopTabType shopType, ShopOpenType openType)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(TypeKey, ShopTabHelper.GetTabName(shopType));
            parameters.Add(SourceKey, ShopOpenTypeHelper.GetDescription(openType));
            if (shopType == ShopTabType.Deals)
            {
                var package = PackagedDealsStorage.Instance.GetAvailablePackage();
                if (package != null)
                {
                    parameters.Add(NameKey, package.Purchase.Name);
                }
            }

            if (!string.IsNullOrEmpty(LocationHelper.Instance.CountryKode))
                parameters.Add(CountryKey, LocationHelper.Instance.CountryKode);
            var levelNumber = LevelsStorage.Instance.MaxOpenedLevel + 1;
            if (NavigationService.CurrentSceneType == SceneType.Game)
            {
                levelNumber = GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelNumber + 1;
            }

            parameters.Add(LevelNumberKey, levelNumber);
            AddPlayerBankParams(parameters);
            AddCommonParams(parameters);
            _infirnario.Track(StorePresentedEvent, parameters);
        }

        /// <summary>
        /// The caller's zero-based level is sent as +1 together with the bank snapshot.
        /// </summary>
        public void LogWinScreenRestart(int levelNumber)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(LevelNumberKey, levelNumber + 1);
            AddPlayerBankParams(parameters);
            AddCommonParams(parameters);
            _infirnario.Track(WinScreenRestartEvent, parameters);
        }

        /// <summary>
        /// Uses the progress level (MaxOpenedLevel + 1) and the ad type's enum name, which is not
        /// lowercased.
        /// </summary>
        public void LogBannerPresented(AdType adType)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(LevelNumberKey, LevelsStorage.Instance.MaxOpenedLevel + 1);
            parameters.Add(BannerTypeKey, adType.ToString());
            AddCommonParams(parameters);
            _infirnario.Track(BannerPresentedEvent, parameters);
        }

        /// <summary>
        /// The level number comes from the caller but the version from GameManager, so both need to
        /// describe the same level.
        /// </summary>
        public void LogElementsMatch(int levelNumber, int elementsCount, int specialElementsCount)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(LevelNumberKey, levelNumber + 1);
            var levelVersion = GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelVersion;
            parameters.Add(LevelVersionKey, levelVersion);
            parameters.Add(ElementsNumberKey, elementsCount);
            parameters.Add(SpecialElementsNumberKey, specialElementsCount);
            AddCommonParams(parameters);
            _infirnario.Track(ElementsMatchEvent, parameters);
        }

        /// <summary>
        /// The time value is passed through as given; the version is read from GameManager, so a
        /// level must be loaded.
        /// </summary>
        public void LogJewelCrazeEnd(int levelNumber, int time)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(LevelNumberKey, levelNumber + 1);
            parameters.Add(TimeKey, time);
            var levelVersion = GameManager<BaseGameObject>.Instance.CurrentLevelData.LevelVersion;
            parameters.Add(LevelVersionKey, levelVersion);
            AddCommonParams(parameters);
            _infirnario.Track(JewelCrazeEndEvent, parameters);
        }

        /// <summary>
        /// The pause screen events below each send only the one-based level and version, differing
        /// only in event name.
        /// </summary>
        public void LogPauseScreenPresented(int levelNumber)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(LevelNumberKey, levelNumber + 1);
            AddCommonParams(parameters);
            _infirnario.Track(PauseScreenPresentedEvent, parameters);
        }

        public void LogPauseScreenRestart(int levelNumber)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(LevelNumberKey, levelNumber + 1);
            AddCommonParams(parameters);
            _infirnario.Track(PauseScreenReplayEvent, parameters);
        }

        public void LogPauseScreenQuit(int levelNumber)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(LevelNumberKey, levelNumber + 1);
            AddCommonParams(parameters);
            _infirnario.Track(PauseScreenQuitEvent, parameters);
        }

        public void LogPauseScreenSettings(int levelNumber)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(LevelNumberKey, levelNumber + 1);
            AddCommonParams(parameters);
            _infirnario.Track(PauseScreenSettingsEvent, parameters);
        }

        public void LogPauseScreenPlay(int levelNumber)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(LevelNumberKey, levelNumber + 1);
            AddCommonParams(parameters);
            _infirnario.Track(PauseScreenPlayEvent, parameters);
        }

        public void LogPauseScreenClose(int levelNumber)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(LevelNumberKey, levelNumber + 1);
            AddCommonParams(parameters);
            _infirnario.Track(PauseScreenCloseEvent, parameters);
        }

        /// <summary>
        /// The source argument is stored under place_from, not source.
        /// </summary>
        public void LogSettingsClick(int levelNumber, string source)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(LevelNumberKey, levelNumber + 1);
            parameters.Add(PlaceFromKey, source);
            AddCommonParams(parameters);
            _infirnario.Track(SettingsClickEvent, parameters);
        }

        /// <summary>
        /// Carries only the level, unlike LogStorePresented, which adds tab, source, country and
        /// balances.
        /// </summary>
        public void LogStoreOpen(int levelNumber)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(LevelNumberKey, levelNumber + 1);
            AddCommonParams(parameters);
            _infirnario.Track(StoreOpenEvent, parameters);
        }

        /// <summary>
        /// The failed-screen events send the level and version from LevelData plus the bank
        /// snapshot.
        /// </summary>
        public void LogFailedScreenClose(LevelData levelData)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(LevelNumberKey, levelData.LevelNumber + 1);
            parameters.Add(LevelVersionKey, levelData.LevelVersion);
            AddPlayerBankParams(parameters);
            AddCommonParams(parameters);
            _infirnario.Track(FailedScreenCloseEvent, parameters);
        }

        public void LogFailedScreenReplay(LevelData levelData)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(LevelNumberKey, levelData.LevelNumber + 1);
            parameters.Add(LevelVersionKey, levelData.LevelVersion);
            AddPlayerBankParams(parameters);
            AddCommonParams(parameters);
            _infirnario.Track(FailedScreenReplayEvent, parameters);
        }

        /// <summary>
        /// Each bought boost becomes its own key, "bought_boost_" plus the lowercased enum name,
        /// with the count as value; an empty dictionary adds none. Example: 2 of a member named Xyz
        /// gives bought_boost_xyz = 2.
        /// </summary>
        public void LogLevelPopupStart(LevelData levelData, Dictionary<BoostType, int> boughtBoosts)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(LevelNumberKey, levelData.LevelNumber + 1);
            parameters.Add(LevelVersionKey, levelData.LevelVersion);
            foreach (var boosterPair in boughtBoosts)
            {
                var boosterKey = string.Format("bought_boost_{0}", boosterPair.Key.ToString().ToLower());
                parameters.Add(boosterKey, boosterPair.Value);
            }

            AddPlayerBankParams(parameters);
            AddCommonParams(parameters);
            _infirnario.Track(LevelPopupStartEvent, parameters);
        }

        /// <summary>
        /// Same payload as LogLevelPopupStart, under the close event name.
        /// </summary>
        public void LogLevelPopupClose(LevelData levelData, Dictionary<BoostType, int> boughtBoosts)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(LevelNumberKey, levelData.LevelNumber + 1);
            parameters.Add(LevelVersionKey, levelData.LevelVersion);
            foreach (var boosterPair in boughtBoosts)
            {
                var boosterKey = string.Format("bought_boost_{0}", boosterPair.Key.ToString().ToLower());
                parameters.Add(boosterKey, boosterPair.Value);
            }

            AddPlayerBankParams(parameters);
            AddCommonParams(parameters);
            _infirnario.Track(LevelPopupCloseEvent, parameters);
        }

        /// <summary>
        /// The ads toggles carry no state beyond game version; which one is tracked is the only
        /// signal.
        /// </summary>
        public void LogAdsEnable()
        {
            var parameters = new Dictionary<string, object>();
            AddCommonParams(parameters);
            _infirnario.Track(AdsEnabledEvent, parameters);
        }

        public void LogAdsDisable()
        {
            var parameters = new Dictionary<string, object>();
            AddCommonParams(parameters);
            _infirnario.Track(AdsDisabledEvent, parameters);
        }

        /// <summary>
        /// The timestamp is formatted by DateTime.ToString, so its text follows the device's
        /// current culture.
        /// </summary>
        public void LogLoadingGameEvent(string userId, double duration, DateTime timeStamp)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(LoadingGameUserIdKey, userId);
            parameters.Add(LoadingGameDurationKey, duration);
            parameters.Add(LoadingGameTimeStampKey, timeStamp.ToString());
            AddCommonParams(parameters);
            _infirnario.Track(LoadingGameEvent, parameters);
        }

        /// <summary>
        /// success is sent as the text "True" or "False" rather than a boolean, and error is added
        /// even when null.
        /// </summary>
        public void LogLoadingGameAttemptedEvent(string userId, double duration, DateTime timeStamp, bool success,
            string error)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(LoadingGameUserIdKey, userId);
            parameters.Add(LoadingGameDurationKey, duration);
            parameters.Add(LoadingGameTimeStampKey, timeStamp.ToString());
            parameters.Add(LoadingGameAttemptedSuccessKey, success.ToString());
            parameters.Add(LoadingGameAttemptedErrorKey, error);
            AddCommonParams(parameters);
            _infirnario.Track(LoadingGameAttemptedEvent, parameters);
        }

        /// <summary>
        /// Carries nothing but version; stage and reward details go with the end event.
        /// </summary>
        public void LogDailyEventStart()
        {
            var parameters = new Dictionary<string, object>();
            AddCommonParams(parameters);
            _infirnario.Track(DailyEventStartEvent, parameters);
        }

        /// <summary>
        /// Stages are completed over available, so 3 of 5 gives "3/5". Gems, XCoins and Energy
        /// rewards go under their own keys, and every other reward type is summed into
        /// boosts_reward, sent only when above 0. Each of those three types may appear at most once
        /// per list, as a second Add of the same key throws.
        /// </summary>
        public void LogDailyEventEnd(DailyEvent dailyEvent, List<UserReward> rewards)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(StagesKey, string.Format("{0}/{1}", dailyEvent.CompletedLevels, dailyEvent.AvailableLevels));
            if (rewards != null)
            {
                var boostsReward = 0;
                foreach (var userReward in rewards)
                {
                    switch (userReward.Type)
                    {
                        case RewardType.Gems:
                            parameters.Add(GemsRewardKey, userReward.Amount);
                            break;
                        case RewardType.XCoins:
                            parameters.Add(XCoinsRewardKey, userReward.Amount);
                            break;
                        case RewardType.Energy:
                            parameters.Add(EnergyRewardKey, userReward.Amount);
                            break;
                        default:
                            boostsReward += userReward.Amount;
                            break;
                    }
                }

                if (boostsReward > 0)
                    parameters.Add(BoostsRewardKey, boostsReward);
            }

            AddCommonParams(parameters);
            _infirnario.Track(DailyEventEndEvent, parameters);
        }

        /// <summary>
        /// The hidden-treasure found and description events carry only the game version.
        /// </summary>
        public void LogHiddenTreasureFoundEvent()
        {
            var parameters = new Dictionary<string, object>();
            AddCommonParams(parameters);
            _infirnario.Track(HiddenTreasureFoundEvent, parameters);
        }

        /// <summary>
        /// keyType is added as the enum value itself, not a string, and timeLeft as the float
        /// passed in.
        /// </summary>
        public void LogHiddenTreasurePurchasedEvent(HiddenTreasureKeyType keyType, float timeLeft)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add(HiddenTreasureKeyTypeKey, keyType);
            parameters.Add(HiddenTreasureTimeLeftKey, timeLeft);
            AddCommonParams(parameters);
            _infirnario.Track(HiddenTreasurePurchasedEvent, parameters);
        }

        public void LogHiddenTreasureDescriptionOpenedEvent()
        {
            var parameters = new Dictionary<string, object>();
            AddCommonParams(parameters);
            _infirnario.Track(HiddenTreasureDescriptionOpenedEvent, parameters);
        }
        #endregion events loggers
    }
}
