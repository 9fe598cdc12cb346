/*
 * Keeps the state and event plumbing that the platform ad, analytics and tracking code share,
 * while each platform subclass supplies its own SDK calls through the abstract members. The level
 * counters, the last played level with its loss streak, the ads state, the no-ads flags and the
 * video recovery count are all kept in PlayerPrefs: the constructor reads them back and the
 * methods that change them write them straight away. The protected On... methods let subclasses
 * raise the ad events, and each checks for listeners before it raises. Every Infinario call goes
 * through one InfinarioManager that starts on first use, and the MobileAppTracker events are built
 * here and sent through MATBinding.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts.Achievements;
using Assets.Scripts.Boosts;
using Assets.Scripts.Configuration;
using Assets.Scripts.GameData;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.GUI.Popups.Shop;
using Assets.Scripts.InApps.Items;
using Assets.Scripts.Infinario;
using Assets.Scripts.PlatformServices.AnalyticEvents;
using Assets.Scripts.PubNative;
using Assets.Scripts.Server.Requests;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.Server.UserRewards;
using Assets.Scripts.Shared;
using Assets.Scripts.Tutorials.LevelTutorials;
using Infinario;
using MATSDK;
using MATSDK.Android;
using UnityEngine;

namespace Assets.Scripts.PlatformServices
{
    /// <summary>
    /// The base of the platform handlers that PlatformServices drives. It holds what every platform
    /// shares: the no-ads flags and the ads state, the level counters that space the full screen
    /// ads, the video ad and mNectar callbacks, the limit of video recoveries, the MD events, the
    /// MobileAppTracker events and the hand-over of every Infinario event to InfinarioManager. The
    /// SDK calls that differ by platform are left to the subclasses.
    /// </summary>
    public abstract class AbstractPlatformServices
    {
        #region Fields

        /// <summary>
        /// The banner height that layout leaves room for when the platform cannot measure its
        /// banner: the 75 px slot of a 480 px wide screen.
        /// </summary>
        protected int _defaultAdBannerHeight = 75;

        /// <summary>
        /// Only the Increase and Reset methods below change these two counters, and each change is
        /// written to PlayerPrefs under its own key.
        /// </summary>
        protected int _levelAttemptCounter;
        protected int _levelCompleteCounter;

        /// <summary>
        /// The music and sound settings saved while a video ad plays muted.
        /// </summary>
        protected bool _lastMusicState;
        /// <summary>
        /// Paired with _lastMusicState above; like it, it is only declared here, for subclasses to
        /// fill and read.
        /// </summary>
        protected bool _lastSoundsState;

        /// <summary>
        /// This and the fails count are the loss-streak state that UpdateLastPlayedLevel keeps;
        /// both are 0 on a fresh install.
        /// </summary>
        private int _lastPlayedLevel;
        private int _lastLevelFailsCount;
        /// <summary>
        /// Undefined until CheckAdsState first stores a state, so on a fresh install the first
        /// CheckAdsState call always differs from it, stores Enabled or Disabled and raises
        /// AdsStateUpdated.
        /// </summary>
        private AdsState _adsState;
        /// <summary>
        /// Null until InfinarioInitialize runs; after that the same manager serves every Infinario
        /// call.
        /// </summary>
        private InfinarioManager _infinarioManager;

        /// <summary>
        /// At most this many levels can be continued by watching a video ad in one period.
        /// </summary>
        private const int _maxRecoveryAmountInPeriod = 3;
        /// <summary>
        /// The period is counted from the date that SaveLastRecoveryDate stores, not as a rolling
        /// window over separate recoveries.
        /// </summary>
        private static readonly TimeSpan _recoveryPeriod = TimeSpan.FromDays(1);

        /// <summary>
        /// The native ads show from this 1-based level on, past the levels that show no banner
        /// either.
        /// </summary>
        private const int _firstLevelWithPubNativeAd = 7;

        #endregion

        #region Events

        /// <summary>
        /// Raised by OnAdInitComplete with the result that a subclass passes in.
        /// </summary>
        public event Action<bool> AdInitComplete;
        public event Action AdsStateUpdated;
        public event Action MoreAppsOpened;
        public event Action MoreAppsClosed;

        /// <summary>
        /// Raised by the OnMNectar... methods below; handlers get no arguments, because the ad id,
        /// type and url are dropped.
        /// </summary>
        public event Action MNectarAdLoadedActions;
        public event Action MNectarAdClosedActions;
        public event Action UserInteractedWithMNectarAd;

        /// <summary>
        /// Private, so outside code can only attach through SubscribeToVideoAdEvents and detach
        /// through UnsubscribeFromVideoAdEvents.
        /// </summary>
        private event Action<bool> VideoAdLoaded;
        private event Action VideoAdOpened;
        private event Action VideoAdClosed;
        private event Action<bool, int> VideoAdViewedResult;

        #endregion

        /// <summary>
        /// The counters, the last played level and the ads state are read back from PlayerPrefs,
        /// so they carry over between launches.
        /// </summary>
        protected AbstractPlatformServices()
        {
            _levelAttemptCounter = PlayerPrefs.GetInt(PlayerPrefsKeys.LevelAttemptCounterKey, 0);
            _levelCompleteCounter = PlayerPrefs.GetInt(PlayerPrefsKeys.LevelCompleteCounterKey, 0);
            _lastPlayedLevel = PlayerPrefs.GetInt(PlayerPrefsKeys.LastPlayedLevel, 0);
            _lastLevelFailsCount = PlayerPrefs.GetInt(PlayerPrefsKeys.LastLevelFailsCount, 0);
            // The stored int is cast back to AdsState; with no stored value the default turns into
            // AdsState.Undefined.
            _adsState = (AdsState)PlayerPrefs.GetInt(PlayerPrefsKeys.AdsStateKey, (int)AdsState.Undefined);
        }

        #region Flurry

        /// <summary>
        /// The losses in a row on LastPlayedLevel, as UpdateLastPlayedLevel counts them.
        /// </summary>
        public int LastLevelFailsCount
        {
            get { return _lastLevelFailsCount; }
        }

        public int LastPlayedLevel
        {
            get { return _lastPlayedLevel; }
        }

        /// <summary>
        /// Unlike CheckAdsState and SetNoAds, these counter writes make no PlayerPrefs.Save call of
        /// their own.
        /// </summary>
        public void IncreaseLevelCompleteCounter()
        {
            _levelCompleteCounter++;
            PlayerPrefs.SetInt(PlayerPrefsKeys.LevelCompleteCounterKey, _levelCompleteCounter);
        }

        public void ResetLevelCompleteCounter()
        {
            _levelCompleteCounter = 0;
            PlayerPrefs.SetInt(PlayerPrefsKeys.LevelCompleteCounterKey, _levelCompleteCounter);
        }

        public void IncreaseLevelAttemptCounter()
        {
            _levelAttemptCounter++;
            PlayerPrefs.SetInt(PlayerPrefsKeys.LevelAttemptCounterKey, _levelAttemptCounter);
        }

        public void ResetLevelAttemptCounter()
        {
            _levelAttemptCounter = 0;
            PlayerPrefs.SetInt(PlayerPrefsKeys.LevelAttemptCounterKey, _levelAttemptCounter);
        }

        /// <summary>
        /// Counts the losses in a row on one level, the rule Infinario uses for its
        /// failed_the_same_level attribute: a loss on the last played level adds one, a win there
        /// clears it, and any other level starts again from 0.
        /// </summary>
        public void UpdateLastPlayedLevel(LevelData levelData, LevelResult levelResult)
        {
            // Example: last played level 5 with 2 fails. A loss on 5 makes 3, a win on 5 makes 0,
            // and any result on level 6 makes the last played level 6 with 0 fails. A first loss
            // on a new level therefore leaves 0, and the next loss there makes 1.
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

            // Both values are written on every call, whichever branch ran, so PlayerPrefs always
            // holds the pair that the constructor will read back.
            PlayerPrefs.SetInt(PlayerPrefsKeys.LastPlayedLevel, _lastPlayedLevel);
            PlayerPrefs.SetInt(PlayerPrefsKeys.LastLevelFailsCount, _lastLevelFailsCount);
        }

        /// <summary>
        /// Flurry itself is left to each platform; MDLogEvent below also ends in FlurryLogEvent.
        /// </summary>
        public abstract void StartFlurrySession();
        public abstract void EndFlurrySession();
        public abstract void FlurryLogEvent(string eventName, Dictionary<string, string> paramsDictionary);
        public abstract void FlurryLogEvent(string eventName);

        #endregion

        #region Ads

        public AdsState AdsState
        {
            get { return _adsState; }
        }

        /// <summary>
        /// Ads are Disabled once all ads or the banner are bought away, Enabled otherwise. A change
        /// is stored and raises AdsStateUpdated; the same state again raises nothing.
        /// </summary>
        public void CheckAdsState()
        {
            // Example: with All at 0 and Banner at 1 the state is Disabled. Buying away only full
            // screen or video ads leaves it Enabled, since those two flags are not checked here.
            AdsState state = GetNoAds(AdType.All) || GetNoAds(AdType.Banner) ? AdsState.Disabled : AdsState.Enabled;
            // An unchanged state returns early, so nothing is saved and listeners hear only real
            // changes.
            if (state == _adsState)
                return;

            _adsState = state;
            PlayerPrefs.SetInt(PlayerPrefsKeys.AdsStateKey, (int)_adsState);
            PlayerPrefs.Save();

            if (AdsStateUpdated != null)
                AdsStateUpdated();
        }

        /// <summary>
        /// Stores the flag of one ad type (1 bought away, 0 shown) and checks the ads state again,
        /// so removing the banner hides it at once.
        /// </summary>
        public void SetNoAds(AdType type, int val)
        {
            // The value is stored as given, but GetNoAds counts only 1 as bought away, so 0 or any
            // other value means the ad type still shows.
            PlayerPrefs.SetInt(GetNoAdsKey(type), val);
            PlayerPrefs.Save();
            CheckAdsState();
        }

        public bool GetNoAds(AdType type)
        {
            return PlayerPrefs.GetInt(GetNoAdsKey(type), 0) == 1;
        }

        private static string GetNoAdsKey(AdType type)
        {
            // Video and any other AdType value fall to the default branch and share the video key.
            switch (type)
            {
                case AdType.All:
                    return PlayerPrefsKeys.NoAllAdsKey;
                case AdType.Banner:
                    return PlayerPrefsKeys.NoBannerAdsKey;
                case AdType.FullScreen:
                    return PlayerPrefsKeys.NoFullScreenAdsKey;
                default:
                    return PlayerPrefsKeys.NoVideoAdsKey;
            }
        }

        /// <summary>
        /// Virtual so that a subclass can add its own steps; a subclass that overrides it must call
        /// it to keep AdInitComplete raised.
        /// </summary>
        protected virtual void OnAdInitComplete(bool success)
        {
            if (AdInitComplete != null)
                AdInitComplete(success);
        }

        /// <summary>
        /// The banner, full screen ad and their layout are all platform SDK calls, so each subclass
        /// implements them.
        /// </summary>
        public abstract void InitAd();
        public abstract void HideAd();
        public abstract void ShowAd();
        public abstract void ShowFullscreenAd();
        public abstract void HideFullscreenAd();
        public abstract bool NeedShowFullScreenAd();
        public abstract bool AdIsInit();
        public abstract int GetBannerWidth();
        public abstract int GetBannerHeight();
        public abstract void SubscribeToBannerChanged(Action action);
        public abstract void UnsubscribeFromBannerChanged(Action action);
        public abstract void SetBannerPositionX(int x);
        public abstract void SetBannerPositionY(int y);
        public abstract int GetBannerPositionX();
        public abstract int GetBannerPositionY();
        public abstract void UpdateBannerPosition();

        /// <summary>
        /// Native ads are ads like the banner: none once all ads or the banner are bought away, and
        /// none on the first levels. levelNumber is 0-based. The location does not change the rule.
        /// </summary>
        public virtual bool NeedShowPubNativeAd(PubNativeAdLocation adLocation, int levelNumber)
        {
            if (GetNoAds(AdType.All) || GetNoAds(AdType.Banner))
                return false;

            // Example: levelNumber 5 is level 6, and 6 < 7 gives false; levelNumber 6 is level 7,
            // which gives true. Native ads so show from 0-based index 6 on.
            return levelNumber + 1 >= _firstLevelWithPubNativeAd;
        }

        #endregion

        #region Distribution platforms

        /// <summary>
        /// For subclasses to call when their store's more-apps screen opens or closes; nothing is
        /// raised without a listener.
        /// </summary>
        protected void OnMoreAppsOpened()
        {
            if (MoreAppsOpened != null)
                MoreAppsOpened();
        }

        protected void OnMoreAppsClosed()
        {
            if (MoreAppsClosed != null)
                MoreAppsClosed();
        }

        public abstract void ShowMoreApps();

        /// <summary>
        /// Each platform names itself; the base class has no default.
        /// </summary>
        public abstract string GetPlatformName();

        #endregion

        #region Tracking services

        public abstract void AppsFlyerStart();
        public abstract void AppsFlyerTrackEvent(string eventName, string value);

        /// <summary>
        /// The base version only logs the app id; a platform with an MD SDK overrides it.
        /// </summary>
        public virtual void MDInitialize()
        {
            DebugLogger.Log("MD tracker: " + PlatformServicesConstants.MDAppId);
        }

        /// <summary>
        /// Logs the event and hands its parameters to Flurry under the event's type name.
        /// </summary>
        public virtual void MDLogEvent(AppEvent appEvent)
        {
            DebugLogger.Log("MD event: " + appEvent);
            // FlurryLogEvent is abstract, so what happens to the event depends on the platform
            // subclass.
            FlurryLogEvent(appEvent.Type.ToString(), appEvent.GetCustomParameters());
        }

        #endregion

        #region MobileAppTracker

        public abstract void MobileAppTrackerInitialize();

        /// <summary>
        /// Sends the same user id as AppsFlyer and Infinario, so that their records can be joined.
        /// </summary>
        protected void MobileAppTrackerSetUserData()
        {
            MATBinding.SetUserId(UniqueUserIdHelper.GetUserID());
        }

        public void MobileAppTrackerLogEvent(string eventName)
        {
            // The event name goes to MATBinding as is; the overload below sends a fully built
            // MATEvent.
            MATBinding.MeasureEvent(eventName);
        }

        public void MobileAppTrackerLogEvent(MATEvent matEvent)
        {
            MATBinding.MeasureEvent(matEvent);
        }

        public void MobileAppTrackerLogPurchaseEvent(double price, string productId, string transactionId)
        {
            // Without a receipt the purchase event goes out with a null receipt field.
            MobileAppTrackerLogPurchaseEvent(price, productId, transactionId, null);
        }

        /// <summary>
        /// The price is in dollars; the product goes in as the sku content.
        /// </summary>
        public void MobileAppTrackerLogPurchaseEvent(double price, string productId, string transactionId, string receipt)
        {
            MATEvent matEvent = new MATEvent(PlatformServicesConstants.MatPurchaseEventName);
            matEvent.revenue = price;
            // The currency code comes from the build settings, so it matches what AppsFlyer is
            // given for the same purchase.
            matEvent.currencyCode = PlatformBuildSettings.Current.AppsFlyerCurrencyCode;
            matEvent.advertiserRefId = transactionId;
            matEvent.receipt = receipt;
            matEvent.contentType = PlatformServicesConstants.MatSkuItemName;
            matEvent.contentId = productId;
            MATBinding.MeasureEvent(matEvent);
        }

        /// <summary>
        /// levelNumber is 1-based; the score goes in as the scores content.
        /// </summary>
        public void MobileAppTrackerLogLevelAchievedEvent(int levelNumber, int score)
        {
            MATEvent matEvent = new MATEvent(PlatformServicesConstants.MatLevelAchievedEventName);
            matEvent.level = levelNumber;
            matEvent.contentType = PlatformServicesConstants.MatScoresItemName;
            // InvariantCulture keeps the score text the same whatever the device locale.
            matEvent.contentId = score.ToString(CultureInfo.InvariantCulture);
            MATBinding.MeasureEvent(matEvent);
        }

        public void MobileAppTrackerLogAchievementUnlockedEvent(AchievementType type)
        {
            MATEvent matEvent = new MATEvent(PlatformServicesConstants.MatLevelAchievementUnlockedEventName);
            // The achievement goes out as the enum member's name, so renaming a member changes
            // what the tracker records.
            matEvent.contentId = type.ToString();
            MATBinding.MeasureEvent(matEvent);
        }

        /// <summary>
        /// friend is null when the invite went to several friends at once.
        /// </summary>
        public void MobileAppTrackerLogInviteEvent(string friend)
        {
            MATEvent matEvent = new MATEvent(PlatformServicesConstants.MatInviteEventName);
            matEvent.contentId = friend;
            MATBinding.MeasureEvent(matEvent);
        }

        public void MobileAppTrackerLogLoginEvent()
        {
            MATBinding.MeasureEvent(PlatformServicesConstants.MatLoginEventName);
        }

        public void MobileAppTrackerLogRatedEvent()
        {
            MATBinding.MeasureEvent(PlatformServicesConstants.MatRatedEventName);
        }

        public void MobileAppTrackerLogShareEvent()
        {
            MATBinding.MeasureEvent(PlatformServicesConstants.MatShareEventName);
        }

        #endregion

        #region Infinario

        /// <summary>
        /// Starts InfinarioManager once. Every Infinario event below starts it on first use, so
        /// events reach Infinario whether or not this ran before.
        /// </summary>
        public virtual void InfinarioInitialize()
        {
            // A second call returns here, so InfinarioManager.Initialize runs once per instance of
            // this class.
            if (_infinarioManager != null)
                return;

            _infinarioManager = InfinarioManager.Instance;
            _infinarioManager.Initialize();
        }

        /// <summary>
        /// Every Infinario wrapper goes through this getter, which calls InfinarioInitialize first;
        /// that is what lets events be logged before anyone starts Infinario by hand.
        /// </summary>
        private InfinarioManager InfinarioService
        {
            get
            {
                InfinarioInitialize();
                return _infinarioManager;
            }
        }

        /// <summary>
        /// These wrappers pass their arguments on unchanged; they are virtual so that a platform
        /// can override one event, for instance to skip it or add its own call.
        /// </summary>
        public virtual void InfinarioUpdatePlayerInfo(FBUserDataRequestResult userData)
        {
            InfinarioService.UpdatePlayerInfo(userData);
        }

        public virtual void InfinarioLogHardPurchase(Purchase purchase, string place, InAppSuccessTransactionData transactionData)
        {
            InfinarioService.LogHardPurchase(purchase, place, transactionData);
        }

        public virtual void InfinarioLogSoftPurchase(Purchase purchase, string place, int levelNumber, int? levelVersion)
        {
            InfinarioService.LogSoftPurchase(purchase, place, levelNumber, levelVersion);
        }

        public virtual void InfinarioLogLevelEnd(LevelData levelData, LevelResult levelResult)
        {
            InfinarioService.LogLevelEnd(levelData, levelResult);
        }

        public virtual void InfinarioLogJoinToFacebook(JoinToFbType joinPlace)
        {
            InfinarioService.LogJoinToFacebook(joinPlace);
        }

        public virtual void InfinarioLogBoostUsing(BoostType boostType)
        {
            InfinarioService.LogBoostUsing(boostType);
        }

        public virtual void InfinarioLogFriendInviting(string userId)
        {
            InfinarioService.LogFriendInviting(userId);
        }

        public virtual void InfinarioLogAskForEnergy(string userId)
        {
            InfinarioService.LogAskForEnergy(userId);
        }

        public virtual void InfinarioLogEnergyReceiving(string friend)
        {
            InfinarioService.LogEnergyReceiving(friend);
        }

        public virtual void InfinarioLogEnergySent(string friend)
        {
            InfinarioService.LogEnergySent(friend);
        }

        public virtual void InfinarioLogTutorialLevelAction(TutorialStepData stepData)
        {
            InfinarioService.LogTutorialLevelAction(stepData);
        }

        public virtual void InfinarioLogPurchaseVerificationFail(string sku, string transactionId)
        {
            InfinarioService.LogPurchaseVerificationFail(sku, transactionId);
        }

        public virtual void InfinarioLogLevelPresented(LevelData levelData, LevelStartType levelStartType)
        {
            InfinarioService.LogLevelPresented(levelData, levelStartType);
        }

        /// <summary>
        /// The method names here drop the Log prefix that the InfinarioManager methods they call
        /// have.
        /// </summary>
        public virtual void InfinarioBoostDetailPresented(BoostType boostType, int levelNumber, string source)
        {
            InfinarioService.LogBoostDetailPresented(boostType, levelNumber, source);
        }

        public virtual void InfinarioReviewPresented(int levelNumber)
        {
            InfinarioService.LogReviewPresented(levelNumber);
        }

        public virtual void InfinarioReviewSubmitted()
        {
            InfinarioService.LogReviewSubmitted();
        }

        public virtual void InfinarioVideoAdPresented()
        {
            InfinarioService.LogVideoAdPresented();
        }

        public virtual void InfinarioVideoAdClicked()
        {
            InfinarioService.LogVideoAdClicked();
        }

        public virtual void InfinarioVideoAdRewarded()
        {
            InfinarioService.LogVideoAdRewarded();
        }

        public virtual void InfinarioFBConnectionPresented(int levelNumber, JoinToFbType joinToFbType)
        {
            InfinarioService.LogFBConnectionPresented(levelNumber, joinToFbType);
        }

        public virtual void InfinarioLogLevelStart(LevelData levelData, LevelStartType levelStartType)
        {
            InfinarioService.LogLevelStart(levelData, levelStartType);
        }

        public virtual void InfinarioNotEnoughScreenPresented(NotEnoughType notEnoughType, LevelData levelData)
        {
            InfinarioService.LogNotEnoughScreenPresented(notEnoughType, levelData);
        }

        public virtual void InfinarioLogBoostCreation(BoostType boostType)
        {
            InfinarioService.LogBoostCreation(boostType);
        }

        public virtual void InfinarioLogStorePresented(ShopTabType shopType, ShopOpenType shopOpenType)
        {
            InfinarioService.LogStorePresented(shopType, shopOpenType);
        }

        public virtual void InfinarioLogWinScreenRestart(int levelNumber)
        {
            InfinarioService.LogWinScreenRestart(levelNumber);
        }

        public virtual void InfinarioLogBannerPresented(AdType adType)
        {
            InfinarioService.LogBannerPresented(adType);
        }

        public virtual void InfinarioLogElementsMatch(int levelNumber, int elementsCount, int specialElementsCount)
        {
            InfinarioService.LogElementsMatch(levelNumber, elementsCount, specialElementsCount);
        }

        public virtual void InfinarioLogJewelCrazeEnd(int levelNumber, int time)
        {
            InfinarioService.LogJewelCrazeEnd(levelNumber, time);
        }

        public virtual void InfinarioLogPauseScreenPresented(int levelNumber)
        {
            InfinarioService.LogPauseScreenPresented(levelNumber);
        }

        public virtual void InfinarioLogPauseScreenRestart(int levelNumber)
        {
            InfinarioService.LogPauseScreenRestart(levelNumber);
        }

        public virtual void InfinarioLogPauseScreenQuit(int levelNumber)
        {
            InfinarioService.LogPauseScreenQuit(levelNumber);
        }

        public virtual void InfinarioLogPauseScreenSettings(int levelNumber)
        {
            InfinarioService.LogPauseScreenSettings(levelNumber);
        }

        public virtual void InfinarioLogPauseScreenPlay(int levelNumber)
        {
            InfinarioService.LogPauseScreenPlay(levelNumber);
        }

        public virtual void InfinarioLogPauseScreenClose(int levelNumber)
        {
            InfinarioService.LogPauseScreenClose(levelNumber);
        }

        public virtual void InfinarioLogSettingsClick(int levelNumber, string source)
        {
            InfinarioService.LogSettingsClick(levelNumber, source);
        }

        public virtual void InfinarioLogStoreOpen(int levelNumber)
        {
            InfinarioService.LogStoreOpen(levelNumber);
        }

        public virtual void InfinarioLogFailedScreenClose(LevelData levelData)
        {
            InfinarioService.LogFailedScreenClose(levelData);
        }

        public virtual void InfinarioLogFailedScreenReplay(LevelData levelData)
        {
            InfinarioService.LogFailedScreenReplay(levelData);
        }

        public virtual void InfinarioLogLevelPopupStart(LevelData levelData, Dictionary<BoostType, int> boughtBoosts)
        {
            InfinarioService.LogLevelPopupStart(levelData, boughtBoosts);
        }

        public virtual void InfinarioLogLevelPopupClose(LevelData levelData, Dictionary<BoostType, int> boughtBoosts)
        {
            InfinarioService.LogLevelPopupClose(levelData, boughtBoosts);
        }

        public virtual void InfinarioLogAdsEnable()
        {
            InfinarioService.LogAdsEnable();
        }

        public virtual void InfinarioLogAdsDisable()
        {
            InfinarioService.LogAdsDisable();
        }

        public virtual void InfinarioLogDailyEventStart()
        {
            InfinarioService.LogDailyEventStart();
        }

        /// <summary>
        /// DailyEvent is named through its namespace, which this file does not import.
        /// </summary>
        public virtual void InfinarioLogDailyEventEnd(Server.DailyEvent.DailyEvent dailyEvent, List<UserReward> rewards)
        {
            InfinarioService.LogDailyEventEnd(dailyEvent, rewards);
        }

        public virtual void InfinarioLogHiddenTreasureFoundEvent()
        {
            InfinarioService.LogHiddenTreasureFoundEvent();
        }

        public virtual void InfinarioLogHiddenTreasurePurchasedEvent(HiddenTreasureKeyType keyType, float timeLeft)
        {
            InfinarioService.LogHiddenTreasurePurchasedEvent(keyType, timeLeft);
        }

        public virtual void InfinarioLogHiddenTreasureDescriptionOpenedEvent()
        {
            InfinarioService.LogHiddenTreasureDescriptionOpenedEvent();
        }

        /// <summary>
        /// Passes the attempt's user, duration, time stamp, success flag and error straight
        /// through; nothing here checks or formats them.
        /// </summary>
        public virtual void InfinarioLogLoadingGameAttemptedEvent(string userId, double duration, DateTime timeStamp, bool success, string error)
        {
            InfinarioService.LogLoadingGameAttemptedEvent(userId, duration, timeStamp, success, error);
        }

        #endregion

        #region AdColony

        /// <summary>
        /// AdColony video ads and their reward are left entirely to the platform subclasses.
        /// </summary>
        public abstract void InitAdColony();
        public abstract void OnAdColonyVideoStarted();
        public abstract void OnAdColonyVideoFinished(bool shown);
        public abstract void OnAdColonyResult(bool success, string name, int amount);
        public abstract void OnAdColonyAvailabilityChange(bool available, string zone_id);
        public abstract bool AdColonyV4VCAvailable();
        public abstract void ShowAdColonyVideoAd();
        public abstract bool NeedShowAdColonyVideoAd();
        public abstract int GetAdColonyRewardAmount();

        #endregion

        #region MNectar

        /// <summary>
        /// Starts a new period in which video recoveries are counted, from none.
        /// </summary>
        public void SaveLastRecoveryDate()
        {
            // The "o" round-trip format with InvariantCulture is read back with RoundtripKind in
            // GetRecoveryAmountInLastPeriod, so the stored time keeps its kind and does not depend
            // on the device locale.
            PlayerPrefs.SetString(PlayerPrefsKeys.LastVideoAdContinueDate, DateTime.Now.ToString("o", CultureInfo.InvariantCulture));
            PlayerPrefs.SetInt(PlayerPrefsKeys.RecoveryAmountInLastPeriodKey, 0);
            PlayerPrefs.Save();
        }

        public void IncreaseRecoveryAmountInLastPeriod()
        {
            // Builds on the count that GetRecoveryAmountInLastPeriod reports, so a period that has
            // run out counts as 0 before the one is added.
            PlayerPrefs.SetInt(PlayerPrefsKeys.RecoveryAmountInLastPeriodKey, GetRecoveryAmountInLastPeriod() + 1);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The recoveries since the saved date; once the period since that date has passed, none.
        /// </summary>
        public int GetRecoveryAmountInLastPeriod()
        {
            DateTime lastRecoveryDate;
            string storedDate = PlayerPrefs.GetString(PlayerPrefsKeys.LastVideoAdContinueDate, string.Empty);
            // An empty or unparsable stored date also gives 0. Example: a date saved at 10:00
            // still returns the stored count at 9:59 the next day, and 0 from 10:00 on.
            if (!DateTime.TryParse(storedDate, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out lastRecoveryDate) ||
                DateTime.Now - lastRecoveryDate >= _recoveryPeriod)
            {
                return 0;
            }

            return PlayerPrefs.GetInt(PlayerPrefsKeys.RecoveryAmountInLastPeriodKey, 0);
        }

        public bool RecoveryWithVideoAdAvailable()
        {
            // With the limit of 3, counts 0, 1 and 2 allow a recovery and a count of 3 does not,
            // until the period runs out.
            return GetRecoveryAmountInLastPeriod() < _maxRecoveryAmountInPeriod;
        }

        /// <summary>
        /// Continuing with a video ad is offered unless video ads are bought away.
        /// </summary>
        public bool RecoveryWithVideoAdEnabled()
        {
            // Only the All and Video flags matter here; buying away the banner or full screen ads
            // leaves video recovery on.
            return !GetNoAds(AdType.All) && !GetNoAds(AdType.Video);
        }

        /// <summary>
        /// mNectar is not on this platform unless a subclass says otherwise.
        /// </summary>
        public virtual bool MNectarAvailableForPlatform()
        {
            // The mNectar methods below are no-ops or return false in the base class, so without
            // an override no mNectar ad is requested, loaded or shown.
            return false;
        }

        public virtual void InitMNectarAd()
        {
        }

        public virtual void RequestMNectarAd()
        {
        }

        public virtual bool IsMNectarAdLoaded()
        {
            return false;
        }

        public virtual void ShowMNectarAd()
        {
        }

        /// <summary>
        /// The ad id is not passed on; listeners of MNectarAdLoadedActions get no arguments.
        /// </summary>
        protected void OnMNectarAdLoaded(string adId)
        {
            if (MNectarAdLoadedActions != null)
                MNectarAdLoadedActions();
        }

        /// <summary>
        /// The ad id, interaction type and url are all dropped, so a listener only learns that an
        /// interaction happened.
        /// </summary>
        protected void OnMNectarUserInteractedWithAd(string adId, string type, string url)
        {
            if (UserInteractedWithMNectarAd != null)
                UserInteractedWithMNectarAd();
        }

        protected void OnMNectarAdClosed(string adId)
        {
            if (MNectarAdClosedActions != null)
                MNectarAdClosedActions();
        }

        #endregion

        #region Video Ad

        /// <summary>
        /// Virtual with an empty body, for platforms that need no setup before a video ad;
        /// IsVideoAdAvailable and ShowVideoAd must be implemented by each.
        /// </summary>
        public virtual void InitVideoAd()
        {
        }

        public abstract bool IsVideoAdAvailable();
        public abstract void ShowVideoAd();

        public virtual void HideVideoAd()
        {
        }

        /// <summary>
        /// All four handlers attach together; to detach, pass the same delegate instances to
        /// UnsubscribeFromVideoAdEvents, or the handlers stay attached.
        /// </summary>
        public void SubscribeToVideoAdEvents(Action<bool> videoAdLoaded, Action videoAdOpenedEvent, Action videoAdClosedEvent, Action<bool, int> videoAdViewedResultEvent)
        {
            VideoAdLoaded += videoAdLoaded;
            VideoAdOpened += videoAdOpenedEvent;
            VideoAdClosed += videoAdClosedEvent;
            VideoAdViewedResult += videoAdViewedResultEvent;
        }

        public void UnsubscribeFromVideoAdEvents(Action<bool> videoAdLoaded, Action videoAdOpenedEvent, Action videoAdClosedEvent, Action<bool, int> videoAdViewedResultEvent)
        {
            VideoAdLoaded -= videoAdLoaded;
            VideoAdOpened -= videoAdOpenedEvent;
            VideoAdClosed -= videoAdClosedEvent;
            VideoAdViewedResult -= videoAdViewedResultEvent;
        }

        /// <summary>
        /// loaded carries whether the video ad loaded; the value reaches subscribers unchanged.
        /// </summary>
        protected void OnVideoAdLoaded(bool loaded)
        {
            if (VideoAdLoaded != null)
                VideoAdLoaded(loaded);
        }

        protected void OnVideoAdOpenedEvent()
        {
            if (VideoAdOpened != null)
                VideoAdOpened();
        }

        /// <summary>
        /// Raised apart from the viewed result, so a listener may hear the close and the result as
        /// two separate calls.
        /// </summary>
        protected void OnVideoAdClosedEvent()
        {
            if (VideoAdClosed != null)
                VideoAdClosed();
        }

        /// <summary>
        /// needReward is true only for a video watched to the end; amount is what it earns.
        /// </summary>
        protected void OnVideoAdViewedResultEvent(bool needReward, int amount)
        {
            if (VideoAdViewedResult != null)
                VideoAdViewedResult(needReward, amount);
        }

        #endregion
    }
}
