/*
 * Routes taps and button presses on the level map to popups, scene navigation, the shop and
 * external actions. Most handlers return at once while _handlerPaused is set, which the
 * MoreAppsOpened and MoreAppsClosed events from PlatformServices switch on and off. Many also
 * refuse to act while UIManager reports an open popup, but the shop-style buttons still open when
 * a PopupBuyBoost is among the shown popups. TouchLevel has the longest path: it drops taps that
 * hit UI colliders, then checks energy, the level lock, a video-ad offer and daily-event levels
 * before it opens the loadout popup.
 */
namespace Assets.Scripts.Map.UI
{
    #region

    using Assets.Scripts.Achievements;
    using Assets.Scripts.Game;
    using Assets.Scripts.GUI;
    using Assets.Scripts.GUI.Managers;
    using Assets.Scripts.GUI.Popups;
    using Assets.Scripts.GUI.Popups.Shop;
    using Assets.Scripts.Map.Class;
    using Assets.Scripts.Map.Constants;
    using Assets.Scripts.Map.Manager;
    using Assets.Scripts.Navigation;
    using Assets.Scripts.Navigation.Scenes.VideoAd;
    using Assets.Scripts.PlatformServices;
    using Assets.Scripts.Progress.Levels;
    using Assets.Scripts.Server;
    using Assets.Scripts.Server.DailyEvent;
    using Assets.Scripts.Server.Friends;
    using Assets.Scripts.Server.HiddenTreasure;
    using Assets.Scripts.Shared;
    using Assets.UnityCrossPromo.Scripts.Manager;
    using UnityEngine;
    using SystemMath = System.Math;

    #endregion

    /// <summary>
    /// Map-specific implementation of the TouchManager callbacks; the empty overrides (TouchNoAds,
    /// TouchOther, TouchMap) make those inputs do nothing on the map.
    /// </summary>
    public class UITouchMapAction : TouchManager
    {
        #region Fields

        /// <summary>
        /// True while the more-apps screen is open and false after it closes; most handlers below
        /// return immediately while it is true.
        /// </summary>
        private bool _handlerPaused;

        #endregion
        #region Unity lifecycle

        protected override void Awake()
        {
            base.Awake();
            // These subscriptions pair with the removals in OnDestroy; without them the
            // singleton's events would keep holding delegates to this destroyed component.
            PlatformServices.Instance.MoreAppsOpened += MoreAppsOpened;
            PlatformServices.Instance.MoreAppsClosed += MoreAppsClosed;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            PlatformServices.Instance.MoreAppsOpened -= MoreAppsOpened;
            PlatformServices.Instance.MoreAppsClosed -= MoreAppsClosed;
        }

        #endregion

        #region Methods
        #region Buttons methods

        private void MoreAppsOpened()
        {
            _handlerPaused = true;
        }

        private void MoreAppsClosed()
        {
            _handlerPaused = false;
        }
        /// <summary>
        /// Checks run in order and the first match decides: paused, any popup open, tap over a UI
        /// collider, frozen input, then no energy, locked level, video-ad offer, unfinished
        /// daily-event level, and finally the loadout popup. ConstLevel.TestMode skips the energy
        /// and lock checks. Example: with MaxOpenedLevel 12 and energy 3, tapping level 15 does
        /// nothing, while tapping level 12 goes on to the ad and daily-event checks.
        /// </summary>
        public override void TouchLevel(int level)
        {

            if (_handlerPaused)
            {
                return;
            }

            if (UIManager.Instance.IsOpenedPopups)
            {
                return;
            }

            // No touch when UI shows.
            Ray levelRay = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit levelHoverHit;
            // The ray runs from UICamera.currentCamera through the pointer position, and the mask
            // (1 shifted by the layer index) limits hits to the "UI" layer, so any hit means the
            // tap landed on an interface element drawn over the map.
            if (Physics.Raycast(levelRay.origin, levelRay.direction, out levelHoverHit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("UI")))
            {
                return;
            }

            if (!InputHandler.Instance.IsFreezeInput)
            {
                // Energy is checked before the lock, so with zero energy even a locked level opens
                // the buy-energy popup; ShowNotEnoughEnergy then clamps the reported level to
                // MaxOpenedLevel.
                if (!ConstLevel.TestMode && Progress.User.UserStorage.Instance.Energy.TotalValue <= 0)
                {
                    ShowNotEnoughEnergy(level);
                }
                else if (!ConstLevel.TestMode && level > LevelsStorage.Instance.MaxOpenedLevel)
                {
                    // Do nothing if locked level press.
                }
                else
                {
                    var isVideoAdAvailable = PlatformServices.Instance.AdColonyV4VCAvailable();
                    var needShowVideoAd = PlatformServices.Instance.NeedShowVideoAd();

                    DebugLogger.Log("videoAdAvailable = " + isVideoAdAvailable);
                    DebugLogger.Log("needShowVideoAd = " + needShowVideoAd);

                    // The offer needs both an available ad and NeedShowVideoAd to be true. When it
                    // is shown, the level-complete counter is reset and the tapped level is handed
                    // to the popup, and the normal start path in the else branch does not run for
                    // this tap.
                    if (isVideoAdAvailable && needShowVideoAd)
                    {
                        PlatformServices.Instance.ResetLevelCompleteCounter();
                        int rewardAmount = PlatformServices.Instance.GetAdColonyRewardAmount();

                        var popupVideoAd = UIManager.Instance.CreateNewUIElement<PopupVideoAd>(UIElementType.PopupVideoAd);

                        popupVideoAd.Initialize(VideoAdPopupType.Offer, rewardAmount, level);
                    }
                    else
                    {
                        // Registers the map as the level start source.
                        PlatformServices.Instance.RegisterLevelStartType(LevelStartType.Map);

                        // Opens daily event for unfinished event levels.
                        if (MapManager.Instance.DailyEventLevels.Contains(level)
                            && !DailyEventManager.Instance.DailyEvent.IsDailyEventLevelIsFinished(level))
                        {
                            // The tapped level goes into the navigation args here;
                            // ButtonDailyEvent uses the parameterless args instead.
                            NavigationService.Navigate(new DailyEventNavigationArgs(level));
                        }
                        else
                        {
                            // Regular start path: the loadout popup receives the level number, and
                            // the start type was already registered as Map above.
                            var popUpLoadout = UIManager.Instance.CreateNewUIElement<PopupLoadOut>(UIElementType.PopupLoadOut);

                            popUpLoadout.Initialize(level, false);
                            DebugLogger.Log("Start Level : " + level);
                        }
                    }
                }
            }
        }

        public override void TouchSettings()
        {
            if (_handlerPaused)
            {
                return;
            }

            // No open if other popups open.
            if (!UIManager.Instance.IsOpenedPopups)
            {
                UIManager.Instance.CreateNewUIElement<PopupSettings>(UIElementType.Settings);
            }
        }

        /// <summary>
        /// Two cases, not logged in and logged in with invites enabled, both register
        /// FacebookMapButton as the join source and call ShowFacebookPopup with false. Only a
        /// logged-in player with invites disabled reaches ButtonFBCommunity, which applies its own
        /// pause and popup checks.
        /// </summary>
        public override void TouchFacebook()
        {
            if (_handlerPaused)
            {
                return;
            }

            if (!ServerTools.Instance.IsLogged)
            {
                PlatformServices.Instance.RegisterJoinToFacebookType(JoinToFbType.FacebookMapButton);
                ShowFacebookPopup(false);
            }
            else if (PlatformBuildSettings.Current.InvitesEnabled)
            {
                PlatformServices.Instance.RegisterJoinToFacebookType(JoinToFbType.FacebookMapButton);
                ShowFacebookPopup(false);
            }
            else
            {
                ButtonFBCommunity();
            }
        }

        /// <summary>
        /// Shared by the map buttons that need a login. A pending notice from
        /// InternetReachabilityController comes first. Otherwise, and only if no popup is open, the
        /// flag is stored under "show_Popup_FaceBook" as 1 or 0 before PopupFaceBook is created.
        /// TouchFacebook passes false; the send-energy, messages and invite buttons pass true.
        /// </summary>
        private void ShowFacebookPopup(bool isNeedShowView)
        {
            if (InternetReachabilityController.Instance.IsShowNeeded)
            {
                InternetReachabilityController.Instance.ShowPopup();
            }
            else if (!UIManager.Instance.IsOpenedPopups)
            {
                PlayerPrefs.SetInt("show_Popup_FaceBook", isNeedShowView ? 1 : 0);
                // PlayerPrefs.Save writes the value to storage right away instead of when the
                // application quits.
                PlayerPrefs.Save();

                UIManager.Instance.CreateNewUIElement<PopupFaceBook>(UIElementType.PopupFaceBook);
            }
        }

        /// <summary>
        /// Uses the cross-promo action list while cross promo is active, otherwise the platform
        /// more-apps screen; there is no open-popup check here.
        /// </summary>
        public override void TouchXCoins()
        {
            if (_handlerPaused)
            {
                return;
            }

            if (CrossPromoManager.Instance.IsCrossPromoActive)
            {
                CrossPromoManager.Instance.OpenActionList();
            }
            else
            {
                PlatformServices.Instance.ShowMoreApps();
            }
        }

        /// <summary>
        /// This handler and the two hidden-treasure buttons do not check _handlerPaused, only
        /// whether a popup is open.
        /// </summary>
        public override void ButtonDailyEvent()
        {
            // Opens daily event.
            if (!UIManager.Instance.IsOpenedPopups)
            {
                NavigationService.Navigate(new DailyEventNavigationArgs());
            }
        }

        public override void ButtonUnfoundHiddenTreasure()
        {
            // Shows Hidden Treasure description popup.
            if (!UIManager.Instance.IsOpenedPopups)
            {
                UIManager.Instance.CreateNewUIElement<PopupHiddenTreasureDescription>(
                    UIElementType.PopupHiddenTreasureDescription);
            }
        }

        public override void ButtonFoundHiddenTreasure()
        {
            // Shows Hidden Treasure Time Left popup.
            if (!UIManager.Instance.IsOpenedPopups)
            {
                var timeLeft = HiddenTreasureStorage.Instance.GetCurrentTreasureTimeLeft();
                var popup = UIManager.Instance.CreateNewUIElement<PopupHiddenTreasureBuy>(UIElementType.PopupHiddenTreasureBuy);
                // The buy popup receives the remaining time and PurchaseItems converted to an
                // array.
                popup.Initialize(timeLeft, HiddenTreasureStorage.Instance.PurchaseItems.ToArray());
            }
        }

        /// <summary>
        /// Opens PopupLostDragonlings without the open-popup check that the other popup handlers
        /// use.
        /// </summary>
        public override void TouchTransformationInfo()
        {
            if (_handlerPaused)
            {
                return;
            }

            UIManager.Instance.CreateNewUIElement<PopupLostDragonlings>(UIElementType.PopupLostDragonlings);
        }

        public override void TouchAdd()
        {
            if (_handlerPaused)
            {
                return;
            }

            // No open if other popups open.
            if (!UIManager.Instance.IsOpenedPopups)
            {
                UIManager.Instance.CreateNewUIElement<PopupBuyEnergy>(UIElementType.PopupBuyEnergy);
            }
        }

        /// <summary>
        /// Shows PopupBuyEnergy for a level and logs an energy not-enough screen. It does nothing
        /// while paused or while any popup is open, so no log entry is made in those cases.
        /// </summary>
        public void ShowNotEnoughEnergy(int levelNumber)
        {
            if (_handlerPaused)
            {
                return;
            }

            // No open if other popups open.
            if (!UIManager.Instance.IsOpenedPopups)
            {
                // Clamps the level shown and logged, e.g. a tap on level 20 with 14 levels opened
                // reports 14.
                levelNumber = SystemMath.Min(levelNumber, LevelsStorage.Instance.MaxOpenedLevel);

                var popupBuyEnergy = UIManager.Instance.CreateNewUIElement<PopupBuyEnergy>(UIElementType.PopupBuyEnergy);

                popupBuyEnergy.Initialize(levelNumber);
                PlatformServices.Instance.LogNotEnoughScreenPresented(NotEnoughType.Energy, levelNumber);
            }
        }

        public override void TouchNoAds()
        {
        }

        public override void TouchAchievements()
        {
            if (_handlerPaused)
            {
                return;
            }

            if (!UIManager.Instance.IsOpenedPopups)
            {
                AchievementsManager.Instance.ShowAchievementsPopup();
            }
        }

        /// <summary>
        /// Works as a toggle: if the topmost popup is already PopupHintStar, it is closed and
        /// nothing else happens; otherwise the hint opens only when no popup is open.
        /// </summary>
        public override void ButtonStar()
        {
            if (_handlerPaused)
            {
                return;
            }

            // Star popup rollup effect.
            if (UIManager.Instance.GetTopPopup() != null && UIManager.Instance.GetTopPopup().Type == UIElementType.PopupHintStar)
            {
                UIManager.Instance.GetTopPopup().Close();
                return;
            }

            // No open if other popups open.
            if (UIManager.Instance.IsOpenedPopups)
            {
                return;
            }

            UIManager.Instance.CreateNewUIElement<PopupHintStar>(UIElementType.PopupHintStar);
        }

        /// <summary>
        /// Moves the avatars for the tapped level; no pause or popup check applies.
        /// </summary>
        public override void TouchAvatar(int level)
        {
            AvatarManager.Instance.MoveLevelAvatars(level);
        }

        /// <summary>
        /// Upper-bar shop entry point. Open popups block it unless PopupBuyBoost is among them, so
        /// the shop can be reached from the boost popup. The open source is registered before the
        /// shop is created, and the Gems tab is selected after.
        /// </summary>
        public override void ButtonGemAdd()
        {
            if (_handlerPaused)
            {
                return;
            }

            if (UIManager.Instance.IsOpenedPopups
                && !UIManager.Instance.PopupShown<PopupBuyBoost>())
            {
                return;
            }
            PlatformServices.Instance.RegisterShopOpenType(ShopOpenType.UpperBarGems);
            var popup = UIManager.Instance.CreateNewUIElement<PopupShop>(UIElementType.PopupShop);
            popup.OpenTab(ShopTabType.Gems);
        }

        public override void TouchOther()
        {
        }

        public override void TouchMap()
        {
        }

        /// <summary>
        /// Same gate as ButtonGemAdd, registered as UpperBarXcoins and opening the XCoins tab.
        /// </summary>
        public override void ButtonCoinAdd()
        {
            if (_handlerPaused)
            {
                return;
            }

            if (UIManager.Instance.IsOpenedPopups
                && !UIManager.Instance.PopupShown<PopupBuyBoost>())
            {
                return;
            }
            PlatformServices.Instance.RegisterShopOpenType(ShopOpenType.UpperBarXcoins);
            var popup = UIManager.Instance.CreateNewUIElement<PopupShop>(UIElementType.PopupShop);
            popup.OpenTab(ShopTabType.XCoins);
        }

        /// <summary>
        /// Logged-in players get PopupSendEnergy directly, with no open-popup check. Others have
        /// SendEnergyMapButton registered as the join source and go through ShowFacebookPopup with
        /// true.
        /// </summary>
        public override void ButtonSendEnergy()
        {
            if (_handlerPaused)
            {
                return;
            }

            if (ServerTools.Instance.IsLogged)
            {
                UIManager.Instance.CreateNewUIElement<PopupSendEnergy>(UIElementType.PopupSendEnergy);
            }
            else
            {
                PlatformServices.Instance.RegisterJoinToFacebookType(JoinToFbType.SendEnergyMapButton);
                ShowFacebookPopup(true);
            }
        }

        /// <summary>
        /// Same login split as ButtonSendEnergy, opening PopupMessageInBox or registering
        /// MessagesMapButton.
        /// </summary>
        public override void ButtonMessages()
        {
            if (_handlerPaused)
            {
                return;
            }

            if (ServerTools.Instance.IsLogged)
            {
                UIManager.Instance.CreateNewUIElement<PopupMessageInBox>(UIElementType.PopupMessageInBox);
            }
            else
            {
                PlatformServices.Instance.RegisterJoinToFacebookType(JoinToFbType.MessagesMapButton);
                ShowFacebookPopup(true);
            }
        }

        /// <summary>
        /// Same login split, calling FriendsManager.InviteFriends or registering InviteFriends as
        /// the join source.
        /// </summary>
        public override void ButtonInviteFriends()
        {
            if (_handlerPaused)
            {
                return;
            }

            if (ServerTools.Instance.IsLogged)
            {
                FriendsManager.Instance.InviteFriends();
            }
            else
            {
                PlatformServices.Instance.RegisterJoinToFacebookType(JoinToFbType.InviteFriends);
                ShowFacebookPopup(true);
            }
        }

        /// <summary>
        /// Same PopupBuyBoost exception as the other shop buttons, registered as MapDealsButton and
        /// opening the Deals tab.
        /// </summary>
        public override void ButtonDeals()
        {
            if (_handlerPaused)
            {
                return;
            }
            if (UIManager.Instance.IsOpenedPopups
                && !UIManager.Instance.PopupShown<PopupBuyBoost>())
            {
                return;
            }
            PlatformServices.Instance.RegisterShopOpenType(ShopOpenType.MapDealsButton);
            var popup = UIManager.Instance.CreateNewUIElement<PopupShop>(UIElementType.PopupShop);
            popup.OpenTab(ShopTabType.Deals);
        }

        /// <summary>
        /// Registered as MapSalesButton and opens the Gems tab, the same tab ButtonGemAdd selects.
        /// </summary>
        public override void ButtonSales()
        {
            if (_handlerPaused)
            {
                return;
            }

            if (UIManager.Instance.IsOpenedPopups
               && !UIManager.Instance.PopupShown<PopupBuyBoost>())
            {
                return;
            }

            PlatformServices.Instance.RegisterShopOpenType(ShopOpenType.MapSalesButton);
            var popup = UIManager.Instance.CreateNewUIElement<PopupShop>(UIElementType.PopupShop);
            popup.OpenTab(ShopTabType.Gems);
        }

        /// <summary>
        /// Opens PlatformBuildSettings.Current.CommunityLink with Application.OpenURL only when no
        /// popup is open; TouchFacebook also ends up here.
        /// </summary>
        public override void ButtonFBCommunity()
        {

            if (_handlerPaused)
            {
                return;
            }

            if (!UIManager.Instance.IsOpenedPopups)
            {
                Application.OpenURL(PlatformBuildSettings.Current.CommunityLink);
            }
        }

        /// <summary>
        /// Unlike the empty TouchNoAds, this hands off to AdMapManager under the same shop-style
        /// popup gate.
        /// </summary>
        public override void ButtonNoAds()
        {
            if (_handlerPaused)
            {
                return;
            }

            if (UIManager.Instance.IsOpenedPopups
                && !UIManager.Instance.PopupShown<PopupBuyBoost>())
            {
                return;
            }
            AdMapManager.Instance.OpenPopupAd();
        }

        /// <summary>
        /// Opens PopupProfile under the same gate as the shop buttons.
        /// </summary>
        public override void ButtonBag()
        {
            if (_handlerPaused)
            {
                return;
            }

            if (UIManager.Instance.IsOpenedPopups
                && !UIManager.Instance.PopupShown<PopupBuyBoost>())
            {
                return;
            }
            UIManager.Instance.CreateNewUIElement<PopupProfile>(UIElementType.PopupProfile);
        }

        #endregion
        #endregion
    }
}
