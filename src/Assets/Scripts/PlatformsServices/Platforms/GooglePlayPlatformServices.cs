/*
 * Connects the platform services to Android SDKs: Flurry for events, MobileAppTracker for session
 * measurement, AppsFlyer for install attribution, Appodeal for banners and interstitials,
 * Chartboost for the more-apps screen, and Vungle for rewarded video. Keys and ids come from
 * PlatformBuildSettings.Current. SDK callbacks are attached in InitAd and InitVideoAd and
 * forwarded to inherited hooks such as OnMoreAppsOpened and OnVideoAdOpenedEvent, so those init
 * calls must run before shows can raise events. Banner-change listeners share one polling
 * coroutine on the PlatformServices singleton, and AdColony calls are inert apart from the reward
 * handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Analytics;
using Assets.Scripts.Boosts;
using Assets.Scripts.GUI.Popups.Shop;
using Assets.Scripts.InApps.Items;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server.DailyEvent;
using Assets.Scripts.Server.Requests;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.Server.UserRewards;
using Assets.Scripts.Tutorials.LevelTutorials;
using MATSDK.Android;
using MATSDK;
using Assets.Scripts.GameData;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.Infinario;
using Assets.Scripts.Navigation;
using Assets.Scripts.Navigation.Scenes.VideoAd;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Settings.Application;
using Assets.Scripts.Shared;
using UnityEngine;


namespace Assets.Scripts.PlatformsServices.Platforms
{
    public class GooglePlayPlatformServices : AbstractPlatformServices
    {
        /// <summary>
        /// Set on the first InitAd so later calls return early; a second pass would attach the
        /// Chartboost handlers again and forward each event twice.
        /// </summary>
        private bool _adInited;
        private int _oldBannerHeight;
        /// <summary>
        /// Multicast delegate of banner-change listeners; null when none are attached.
        /// </summary>
        private Action BannerChanged;
        /// <summary>
        /// Handle of the polling coroutine; null means it is not running.
        /// </summary>
        private Coroutine _checkBannerStateCoroutine;

        public GooglePlayPlatformServices()
        {
        }

        /// <summary>
        /// Init must come before OnStartSession, which opens the session that later LogEvent calls
        /// are recorded in.
        /// </summary>
        public override void StartFlurrySession()
        {
            FlurryAndroid.SetLogEnabled(true);
            FlurryAndroid.Init(PlatformBuildSettings.Current.FlurryApiKey);
            FlurryAndroid.OnStartSession();
        }

        public override void EndFlurrySession()
        {
            FlurryAndroid.OnEndSession();
        }

        public override void FlurryLogEvent(string eventName, Dictionary<string, string> paramsDictionary)
        {
            // The false argument marks the event as untimed.
            FlurryAndroid.LogEvent(eventName, paramsDictionary, false);
        }

        public override void FlurryLogEvent(string eventName)
        {
            FlurryAndroid.LogEvent(eventName);
        }

        /// <summary>
        /// Applies advertiser id, conversion key, site id, app version and user data first and
        /// calls MeasureSession last, so the measured session carries all of them.
        /// </summary>
        public override void MobileAppTrackerInitialize()
        {
            MATBinding.Init(PlatformBuildSettings.Current.MatAdvertiserId, PlatformBuildSettings.Current.MatConversionKey);
            MATBinding.SetSiteId(PlatformBuildSettings.Current.MatSiteId);
            MATBinding.SetAppVersion(AppSettings.AppVersion);
            MobileAppTrackerSetUserData();

            bool enableDebugMode = false;
            if (enableDebugMode)
            {
                MATBinding.SetDebugMode(enableDebugMode);

                bool allowDuplicates = enableDebugMode;
                MATBinding.SetAllowDuplicates(allowDuplicates);

                bool mobileAppTrackerDelegate = enableDebugMode;
                MATBinding.SetDelegate(mobileAppTrackerDelegate);
            }

            MATBinding.MeasureSession();
        }

        /// <summary>
        /// Runs once per instance. Passing INTERSTITIAL | BANNER as a bit mask has Appodeal set up
        /// both ad types in one initialize call.
        /// </summary>
        public override void InitAd()
        {
            if (_adInited)
                return;

            _adInited = true;

            DebugLogger.Log("PlatformServices.InitAds");

            AppodealAds.Unity.Api.Appodeal.initialize(PlatformBuildSettings.Current.AppodealAppId, AppodealAds.Unity.Api.Appodeal.INTERSTITIAL | AppodealAds.Unity.Api.Appodeal.BANNER);
            AppodealAds.Unity.Api.Appodeal.setLogging(true);

            ChartboostSDK.Chartboost.didDisplayMoreApps += Chartboost_DisplayMoreApps;
            ChartboostSDK.Chartboost.didCloseMoreApps += Chartboost_CloseMoreApps;
        }

        /// <summary>
        /// Chartboost reports opening and closing through the handlers attached in InitAd, so
        /// without InitAd the screen still shows but the inherited hooks are never told.
        /// </summary>
        public override void ShowMoreApps()
        {
            ChartboostSDK.Chartboost.showMoreApps(ChartboostSDK.CBLocation.Default);
        }

        void Chartboost_DisplayMoreApps(ChartboostSDK.CBLocation obj)
        {
            DebugLogger.Log("Chartboost.didDisplayMoreApps " + obj);
            OnMoreAppsOpened();
        }

        void Chartboost_CloseMoreApps(ChartboostSDK.CBLocation obj)
        {
            DebugLogger.Log("Chartboost.didCloseMoreApps " + obj);
            OnMoreAppsClosed();
        }


        public override void HideAd()
        {
            // Hides by ad type, so it removes the banner wherever ShowAd placed it.
            AppodealAds.Unity.Api.Appodeal.hide(AppodealAds.Unity.Api.Appodeal.BANNER);
        }

        public override void ShowAd()
        {
            AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.BANNER_BOTTOM);
        }

        /// <summary>
        /// Starts polling only for the first listener, so several listeners share one coroutine.
        /// </summary>
        public override void SubscribeToBannerChanged(Action action)
        {
            BannerChanged += action;
            if (_checkBannerStateCoroutine == null)
                _checkBannerStateCoroutine = PlatformServices.PlatformServices.Instance.StartCoroutine(CheckBannerState());
        }

        /// <summary>
        /// Stops the shared coroutine on any unsubscribe, even while other listeners remain; the
        /// next Subscribe starts a new one.
        /// </summary>
        public override void UnsubscribeFromBannerChanged(Action action)
        {
            BannerChanged -= action;
            if (_checkBannerStateCoroutine != null)
            {
                PlatformServices.PlatformServices.Instance.StopCoroutine(_checkBannerStateCoroutine);
                _checkBannerStateCoroutine = null;
            }
        }

        private void OnBannerChanged()
        {
            if (BannerChanged != null)
            {
                BannerChanged();
            }
        }

        private bool IsBannerChanged()
        {
            return false;
        }

        /// <summary>
        /// Checks every two seconds until stopped from UnsubscribeFromBannerChanged, logging each
        /// pass.
        /// </summary>
        IEnumerator CheckBannerState()
        {
            while (true)
            {
                yield return new WaitForSeconds(2);
                if (IsBannerChanged())
                {
                    OnBannerChanged();
                }
                Debug.Log("CheckBannerState");
            }
        }

        public override void SetBannerPositionX(int x)
        {
        }

        public override void SetBannerPositionY(int y)
        {
        }

        public override int GetBannerPositionX()
        {
            return 0;
        }

        public override int GetBannerPositionY()
        {
            return 0;
        }

        /// <summary>
        /// Uses the same pacing as NeedShowFullScreenAd: when it returns true, and so resets the
        /// attempt counter, the Appodeal interstitial is shown, logged as a full-screen banner
        /// presentation and registered with PopupsAutoShowHelper.
        /// </summary>
        public override void ShowFullscreenAd()
        {
            if (NeedShowFullScreenAd())
            {
                AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL);
                PlatformServices.PlatformServices.Instance.LogBannerPresented(AdType.FullScreen);
                DebugLogger.Log("ShowFullscreenAd");

                PopupsAutoShowHelper.Instance.RegisterFullScreenAdsShow();
            }
        }

        public override void HideFullscreenAd()
        {
            AppodealAds.Unity.Api.Appodeal.hide(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL);
        }

        /// <summary>
        /// A true answer also resets the attempt counter. Example: MaxOpenedLevel 9 gives 10, which
        /// is above 7, so with 4 attempts the result is true and later calls return false until
        /// three more attempts are counted.
        /// </summary>
        public override bool NeedShowFullScreenAd()
        {
            int maxOpenedLevel = LevelsStorage.Instance.MaxOpenedLevel + 1;
            if (maxOpenedLevel > 7 && _levelAttemptCounter >= 3)
            {
                ResetLevelAttemptCounter();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Asks Appodeal about load state for the combined mask, so the answer depends on loaded
        /// ads, not on whether InitAd ran.
        /// </summary>
        public override bool AdIsInit()
        {
            return AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL | AppodealAds.Unity.Api.Appodeal.BANNER);
        }

        public override int GetBannerWidth()
        {
            return 0;
        }

        public override int GetBannerHeight()
        {
            int bannerHeight = 0;
            return bannerHeight;
        }

        /// <summary>
        /// Scales a 75-pixel strip laid out for a 480-pixel-wide screen to the real width and
        /// centres the banner inside it, measured from the screen top. Example: 1080 by 1920 with
        /// banner height 0 gives hScale 2.25, realHeight 168.75, leftOverSpace 84.375 and offset
        /// 1920 - 168 + 84 = 1836, since each term is cast to int separately.
        /// </summary>
        public override void UpdateBannerPosition()
        {
            float hScale = Screen.width / 480.0f;
            float realHeight = 75 * hScale;

            int bannerHeight = PlatformServices.PlatformServices.Instance.GetBannerHeight();

            float leftOverSpace = (realHeight - bannerHeight) / 2;
            int offset = Screen.height - (int)realHeight + (int)leftOverSpace;

            SetBannerPositionY(offset);
        }

        /// <summary>
        /// App id, key, currency and customer user id are all set before trackAppLaunch, so the
        /// launch is reported with the id from UniqueUserIdHelper.
        /// </summary>
        public override void AppsFlyerStart()
        {
            AppsFlyer.setAppID(PlatformBuildSettings.Current.AppsFlyerAppId);
            AppsFlyer.setAppsFlyerKey(PlatformBuildSettings.Current.AppsFlyerKey);
            AppsFlyer.setCurrencyCode(PlatformBuildSettings.Current.AppsFlyerCurrencyCode);
            AppsFlyer.setCustomerUserID(Assets.Scripts.Infinario.UniqueUserIdHelper.GetUserID());
            AppsFlyer.trackAppLaunch();
        }

        public override void AppsFlyerTrackEvent(string eventName, string value)
        {
            AppsFlyer.trackEvent(eventName, value);
        }

        public override void InitAdColony()
        {
        }

        public override void OnAdColonyVideoStarted()
        {
        }

        public override void OnAdColonyVideoFinished(bool shown)
        {
        }

        /// <summary>
        /// A successful result restores energy, saves it, shows the reward popup with buttons
        /// enabled and logs the reward; a failed one does nothing.
        /// </summary>
        public override void OnAdColonyResult(bool success, string name, int amount)
        {
            if (success)
            {
                UserStorage.Instance.RestoreEnergy(amount, false);
                UserStorage.Instance.Save();

                PopupVideoAd popupVideoAd = UIManager.Instance.GetUiElement<PopupVideoAd>();
                popupVideoAd.SetPopupType(VideoAdPopupType.Reward);
                popupVideoAd.BlockButtons(false);

                PlatformServices.PlatformServices.Instance.LogVideoAdRewarded();
            }
        }

        public override void OnAdColonyAvailabilityChange(bool available, string zone_id)
        {
        }

        /// <summary>
        /// AdColony is off on this platform: it reports no availability, shows no video and gives a
        /// reward of 0.
        /// </summary>
        public override bool AdColonyV4VCAvailable()
        {
            return false;
        }

        public override void ShowAdColonyVideoAd()
        {

        }

        public override int GetAdColonyRewardAmount()
        {
            return 0;
        }

        public override bool NeedShowAdColonyVideoAd()
        {
            return _levelCompleteCounter >= 4;
        }

        /// <summary>
        /// Handlers are attached before init so callbacks raised once the SDK starts reach this
        /// class. There is no guard like _adInited here, so a second call attaches each handler
        /// again.
        /// </summary>
        public override void InitVideoAd()
        {
            Debug.Log("InitVideoAd");
            Debug.Log("VungleAppId : " + PlatformBuildSettings.Current.VungleAppId);

            Plugins.Vungle.VungleDroid.adPlayableEvent += OnVungleAdPlayable;
            Plugins.Vungle.VungleDroid.onAdStartedEvent += OnVungleAdOpened;
            Plugins.Vungle.VungleDroid.onAdFinishedEvent += OnVungleAdFinished;
            Plugins.Vungle.VungleDroid.init(PlatformBuildSettings.Current.VungleAppId, String.Empty, String.Empty);
        }

        public override void ShowVideoAd()
        {
            Debug.Log("ShowVideoAd");
            Plugins.Vungle.VungleDroid.playAd(false, string.Empty, 6);
        }

        public override void HideVideoAd()
        {
            Debug.Log("HideVideoAd");
        }

        /// <summary>
        /// Queried from Vungle on every call rather than cached, so it reflects the latest load
        /// state.
        /// </summary>
        public override bool IsVideoAdAvailable()
        {
            var isAdvertAvailable = Plugins.Vungle.VungleDroid.isAdvertAvailable();
            Debug.Log("IsVideoAdAvailable : " + isAdvertAvailable);

            return isAdvertAvailable;
        }

        /// <summary>
        /// Forwards Vungle's readiness flag to the inherited OnVideoAdLoaded.
        /// </summary>
        private void OnVungleAdPlayable(bool isReady)
        {
            OnVideoAdLoaded(isReady);
        }

        private void OnVungleAdOpened()
        {
            OnVideoAdOpenedEvent();
        }

        /// <summary>
        /// The reward is always 5; whether the view counted as complete is passed through as done
        /// for the inherited handler to act on.
        /// </summary>
        private void OnVungleAdFinished(AdFinishedEventArgs args)
        {
            var done = args.IsCompletedView;
            int rewardAmount = 5;

            OnVideoAdViewedResultEvent(done, rewardAmount);
        }


        public override string GetPlatformName()
        {
            return "googleplay";
        }
    }
}
