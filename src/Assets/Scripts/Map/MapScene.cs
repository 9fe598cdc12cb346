/*
 * Entry point of the map scene. OnNavigatedTo runs the bootstrapper, sets up MapManager with the
 * navigation arguments, then starts server checks and storage refreshes. Rating, exchange, friends
 * and daily-bonus work runs at once when logged in and is otherwise left to a login. Popups are
 * sequenced so the daily bonus waits for an open Rate-It popup to close. Achievement buttons stay
 * hidden until AchievementsManager reports success, and a hidden-treasure chest is added once
 * level 5 is opened. OnNavigatedFrom detaches the sync, back-button, daily-bonus, login, update,
 * achievement and treasure handlers.
 */
using Assets.Scripts.Achievements;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.GUI.Popups.DailyBonus;
using Assets.Scripts.Navigation;
using Assets.Scripts.Navigation.Scenes;
using Assets.Scripts.Navigation.Scenes.Map;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Server;
using Assets.Scripts.Server.DailyBonus;
using Assets.Scripts.Server.DailyEvent;
using Assets.Scripts.Server.Exchange;
using Assets.Scripts.Server.Friends;
using Assets.Scripts.Server.HiddenTreasure;
using Assets.Scripts.Server.Levels;
using Assets.Scripts.Server.PackagedDeals;
using Assets.Scripts.Server.Rating;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Server.Updates;
using Assets.Scripts.Settings.GlobalInfo;
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Storage;

using Assets.Scripts.GUI.Managers;
using Assets.Scripts.Map.Manager;
using Assets.Scripts.Navigation.Scenes.VideoAd;
using Assets.Scripts.PlatformServices;
using Assets.UnityCrossPromo.Scripts.Manager;
using UnityEngine;
using Application = UnityEngine.Application;

namespace Assets.Scripts.Map
{

    class MapScene : BaseScene
    {

        /// <summary>
        /// Found by tag once per visit and shown or hidden together.
        /// </summary>
        private GameObject[] _achievementsButtons;

        public override SceneType SceneType
        {
            get { return SceneType.Map; }
        }

        public override void OnNavigatedTo(NavigationArgs args)
        {
            Bootstraper.Instance.Run();
            // Initialize subscribes MapManager and rebuilds icon states before InitMap raises the
            // map events.
            MapManager.Instance.Initialize();
            MapManager.Instance.InitMap(args);

            // Each completed progress sync reruns MapManager.Initialize so the icons reflect
            // server data.
            ServerTools.Instance.ProgressSynchronized += MapManager.Instance.Initialize;
            PlatformServices.PlatformServices.Instance.ShowAd();

            if (ServerTools.Instance.IsLogged)
            {
                RatingCache.Instance.DownloadTotalRating();

                ExchangeManager.Instance.CheckState();
                FriendsManager.Instance.Init();

                // Subscribed before CheckState so that an Updated raised during the check is
                // handled.
                DailyBonusManager.Instance.Updated += DailyBonusManager_Updated;
                DailyBonusManager.Instance.CheckState();
            }
            else
            {
                // When not logged in, the daily-bonus subscription waits until LoginStateChanged
                // reports a login.
                ServerTools.Instance.LoginStateChanged += ServerTools_LoginStateChanged;
            }
            //Show rate it popup if some conditions is true

            RateItController.Instance.ShowPopupIfNeeded();

            PurchaseStorage.Instance.UpdateStorage();
            PackagedDealsStorage.Instance.UpdateStorage();
            LevelsUpdater.Instance.UpdateLevels();
            GlobalInfo.Instance.UpdateState();

            UnitySingleton<AchievementsManager>.Instance.SaveDataInStorage();

            // Same order as the daily bonus: subscribe first, then check.
            UpdatesManager.Instance.Updated += UpdatesManager_Updated;
            UpdatesManager.Instance.CheckUpdates();

            DailyEventManager.Instance.CheckState();

            DebugLogger.Log("Cross promo active " + CrossPromoManager.Instance.IsCrossPromoActive);
            // While cross promo is active, the scene must contain "ButtonXCoins" with an
            // "XDealsText" child, or the lookups throw NullReferenceException.
            if (CrossPromoManager.Instance.IsCrossPromoActive)
            {
                GameObject XCoinsButton = GameObject.Find("ButtonXCoins");
                CrossPromoManager.Instance.ButtonXCoins = XCoinsButton;

                GameObject XDealsText = XCoinsButton.transform.FindChild("XDealsText").gameObject;
                XDealsText.gameObject.SetActive(true);
            }

            _achievementsButtons = GameObject.FindGameObjectsWithTag("AchievemetsButton");
            if (AchievementsManager.Instance.IsInitialized())
                SetAchievementButtonsEnable(true);
            else
            {
                SetAchievementButtonsEnable(false);
                AchievementsManager.Instance.SubscribeToInitializeComplete(OnAchievementsInitiated);
            }

            // Treasure data is checked and generated before AddHiddenTreasureChest. Subscribing
            // afterwards retries the chest on later opening, expiry or regeneration.
            AdMapManager.Instance.ShowPopupAd();
            HiddenTreasureStorage.Instance.CheckUpdate();
            HiddenTreasureStorage.Instance.CheckTreasureDataGenerate();
            AddHiddenTreasureChest();
            SubscribeToHiddenTreasureStorage();
        }

        private void AddHiddenTreasureChest()
        {
            // Chests start at MaxOpenedLevel 5; a value of 4 adds nothing.
            if (LevelsStorage.Instance.MaxOpenedLevel >= 5)
            {
                HiddenTreasureStorage.Instance.AddChest();
            }
        }

        private void SubscribeToHiddenTreasureStorage()
        {
            HiddenTreasureStorage.Instance.TreasureOpenedAction += AddHiddenTreasureChest;
            HiddenTreasureStorage.Instance.TreasureExpiredAction += AddHiddenTreasureChest;
            HiddenTreasureStorage.Instance.TreasureDataGeneratedAction += AddHiddenTreasureChest;
        }

        private void UnsubscribeFromHiddenTreasureStorage()
        {
            HiddenTreasureStorage.Instance.TreasureOpenedAction -= AddHiddenTreasureChest;
            HiddenTreasureStorage.Instance.TreasureExpiredAction -= AddHiddenTreasureChest;
            HiddenTreasureStorage.Instance.TreasureDataGeneratedAction -= AddHiddenTreasureChest;
        }

        /// <summary>
        /// Tracks login changes after a logged-out start. A login attaches the daily-bonus handler
        /// and checks; a logout detaches it.
        /// </summary>
        private void ServerTools_LoginStateChanged()
        {
            
            if (ServerTools.Instance.IsLogged)
            {
                DailyBonusManager.Instance.Updated += DailyBonusManager_Updated;
                DailyBonusManager.Instance.CheckState();
            }
            else
            {
                DailyBonusManager.Instance.Updated -= DailyBonusManager_Updated;
            }
        }

        public override void OnNavigatedFrom()
        {
            ServerTools.Instance.ProgressSynchronized -= MapManager.Instance.Initialize;

            UnitySingleton<BackButtonManager>.Instance.BackButtonAction -= BackButtonActions;

            DailyBonusManager.Instance.Updated -= DailyBonusManager_Updated;

            ServerTools.Instance.LoginStateChanged -= ServerTools_LoginStateChanged;

            UpdatesManager.Instance.Updated -= UpdatesManager_Updated;

            AchievementsManager.Instance.UnsubscribeFromInitializeComplete(OnAchievementsInitiated);
            UnsubscribeFromHiddenTreasureStorage();
        }

        /// <summary>
        /// When popups are open and a Rate-It popup exists, the bonus waits for RaitItPopupClosed;
        /// otherwise it is shown now.
        /// </summary>
        private void DailyBonusManager_Updated()
        {
            var raitItPopup = UIManager.Instance.GetUiElement<PopupRateIt>();
            if (UIManager.Instance.IsOpenedPopups && raitItPopup != null)
            {
                UIManager.Instance.PopupClosed += RaitItPopupClosed;
            }
            else
            {
                ShowDailyBonus();
            }
        }

        /// <summary>
        /// Ignores other popups closing and stays subscribed until a RateIt close. It then
        /// unsubscribes itself before showing the bonus.
        /// </summary>
        void RaitItPopupClosed(UIElementType type)
        {
            if (type == UIElementType.RateIt)
            {
                UIManager.Instance.PopupClosed -= RaitItPopupClosed;
                ShowDailyBonus();
            }
        }

        /// <summary>
        /// Creates the popup only when DailyBonusManager still reports a bonus available.
        /// </summary>
        void ShowDailyBonus()
        {
            if (DailyBonusManager.Instance.DailyBonusAvailable)
            {
                DebugLogger.Log("MapScene DailyBonusManager_Updated");
                UIManager.Instance.CreateNewUIElement<PopupDailyBonus>(UIElementType.PopupDailyBonus, true, true);
                DebugLogger.Log("Daily bonus available");
            }
        }

        private void UpdatesManager_Updated()
        {
            if (UpdatesManager.Instance.IsUpdateAvailable)
            {
                UpdatesManager.Instance.ShowUpdate();
            }
        }

        /// <summary>
        /// Back on the map quits the application.
        /// </summary>
        public override void BackButtonActions()
        {
            DebugLogger.Log("back button on " + SceneType);
            Application.Quit();
        }

        /// <summary>
        /// Callback from AchievementsManager: an error keeps the buttons hidden, success shows
        /// them.
        /// </summary>
        private void OnAchievementsInitiated(bool error, string errorMessage)
        {
            if (error)
            {
                Debug.Log("Achievements initialize error : " + errorMessage);
                SetAchievementButtonsEnable(false);
            }
            else
                SetAchievementButtonsEnable(true);
        }

        private void SetAchievementButtonsEnable(bool enable)
        {
            foreach (var button in _achievementsButtons)
            {
                button.SetActive(enable);
            }
        }
    }
}
