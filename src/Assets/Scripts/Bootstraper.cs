/*
 * Runs the game's one-time start-up through a lazily created singleton, calling the Initialize
 * method of many singleton services in a fixed order. A flag makes later calls to Run return at
 * once. Server constants load first, then storage, content, UI, platform, ad and purchase
 * services, with the order kept wherever one service depends on another. A second group of
 * services is started either directly or, when the OS version parsed from SystemInfo is 5 or
 * higher, through a callback passed to PlatformServices.LateInitialization.
 */
using Assets.Scripts.Achievements;
using Assets.Scripts.Boosts;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Game.UI.MovingPopup;
using Assets.Scripts.Infinario;
using Assets.Scripts.Map.Manager;
using Assets.Scripts.Notifications;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server;
using Assets.Scripts.Server.ACS;
using Assets.Scripts.Server.DailyBonus;
using Assets.Scripts.Server.DailyEvent;
using Assets.Scripts.Server.Exchange;
using Assets.Scripts.Server.FacebookImageCacheManager;
using Assets.Scripts.Server.HiddenTreasure;
using Assets.Scripts.Server.Levels;
using Assets.Scripts.Server.PackagedDeals;
using Assets.Scripts.Server.Rating;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Server.Updates;
using Assets.Scripts.Settings.Application;
using Assets.Scripts.Settings.GlobalInfo;
using Assets.Scripts.Shared;
using Assets.UnityCrossPromo.Scripts.Manager;
using UnityEngine;
using Application = UnityEngine.Application;

namespace Assets.Scripts
{
    class Bootstraper
    {
        #region Initialization

        /// <summary>
        /// This is set only at the very end of Run, so an exception partway through leaves it
        /// false, and the next Run starts over from the first initializer.
        /// </summary>
        private bool _isLoaded = false;

        #endregion Initialization

        #region singleton realization

        private Bootstraper()
        {
        }

        private static Bootstraper _instance;

        public static Bootstraper Instance
        {
            get { return _instance ?? (_instance = new Bootstraper()); }
        }

        #endregion singleton realization

        #region Init

        public void Run()
        {
            if (_isLoaded)
            {
                return;
            }

            // This runs first because ServerConstants.ValidationUrl is read later in this method.
            ServerConstants.Load();
            ExceptionHandler.Instance.Initialize();

            //Initializing ManagerUserTime
            ManagerUserTime.Instance.StartTime();

            LevelsStorage.Instance.Initialize();

            //Date must be downloaded after server constants
            AppSettings.Instance.Initialize();

            UserStorage.Instance.Initialize();
            PurchaseStorage.Instance.Initialize();

            LevelsUpdater.Instance.Initialize();
            LevelsStorage.Instance.LoadLevelTypes();
            // After the levels storage and updater, whose events it follows.
            ACSController.Instance.Initialize();

            AudioManager.Instance.Initialize();
            PackagedDealsStorage.Instance.Initialize();

            RatingCache.Instance.Initialize();
            FbManager.Instance.Initialize();
            FacebookImageCacheManager.Instance.Initialize();
            ExchangeManager.Instance.Initialize();
            CrossPromoManager.Instance.Initialize();
            UpdatesManager.Instance.Initialize();
            DailyEventManager.Instance.Initialize();

            //UI
            UIMovementController.Instance.Initialize();
            LocalizationManager.Instance.Initialize();
            MovingPopupHelper.Instance.Initialize();
            //Location
            LocationHelper.Instance.Initialize();
            //DailyBonus
            DailyBonusManager.Instance.Initialize();
            //AD Map
            AdMapManager.Instance.Init();

            GlobalInfo.Instance.Initialize();

            PlatformServices.PlatformServices.Instance.AppsFlyerStart();
            PlatformServices.PlatformServices.Instance.MobileAppTrackerInitialize();

            // On version 5 or higher the extra services are deferred to the LateInitialization
            // callback; otherwise they start synchronously here.
            if (GetAndroidTopVersion() >= 5)
            {
                PlatformServices.PlatformServices.Instance.LateInitialization(InitAdditionalServises);
            }
            else
            {
                InitAdditionalServises();
            }

            PlatformServices.PlatformServices.Instance.InitAd();

            // The validation URL comes from the ServerConstants loaded at the start of Run.
            PurchaseValidator.Instance.ProjectKey = PlatformBuildSettings.Current.DatabaseName;
            PurchaseValidator.Instance.Url = ServerConstants.ValidationUrl;

            BoostsManager.Instance.Initialize();

            ScreenHelper.Initialize();

            //need to be initialized after ScreenHelper
            NotificationsManager.Instance.Initialize();

            // This check relies on CrossPromoManager having been initialized earlier in this
            // method.
            if (CrossPromoManager.Instance.IsCrossPromoActive)
            {
                ServerTools.Instance.ReceiveCalvevelDeviceId();
            }

            PlatformServices.PlatformServices.Instance.InitVideoAd();

            //Hidden Treasure Manager which should be initialized after ratingCache and purchaseStorage
            HiddenTreasureStorage.Instance.Initialize();

            DebugLogger.Log("DebugLogger");

            // Set only after every step has succeeded.
            _isLoaded = true;
        }

        /// <summary>
        /// Starts the Flurry session, logs the launch event and initializes achievements, either
        /// from Run or from the LateInitialization callback.
        /// </summary>
        private static void InitAdditionalServises()
        {

            PlatformServices.PlatformServices.Instance.StartFlurrySession();

            bool needShowEachScene = true;
            // This repeats the version check in Run, so ShowAd runs only on the synchronous path,
            // when the version is below 5.
            if (GetAndroidTopVersion() >= 5)
            {
                needShowEachScene = false;
            }

            if (needShowEachScene)
            {
                PlatformServices.PlatformServices.Instance.ShowAd();
            }

            PlatformServices.PlatformServices.Instance.LogAppLaunchedEvent();

            AchievementsManager.Instance.Initialize();

            DebugLogger.Log("Additional services initialized");
        }

        /// <summary>
        /// Takes the text before the first '.', then the last space-separated word of it, and
        /// parses that word as an int. For example, "Android OS 6.0.1 / API-23" becomes "Android OS
        /// 6", then "6", giving 6. int.Parse throws FormatException if that word is not numeric.
        /// </summary>
        private static int GetAndroidTopVersion()
        {
            string str = SystemInfo.operatingSystem;
            str = str.Split('.')[0];
            string[] array = str.Split(' ');
            str = array[array.Length - 1];
            int num = int.Parse(str);
            return num;
        }
        #endregion
    }
}
