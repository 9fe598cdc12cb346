/*
 * Lets the player restore energy by paying for the RefillEnergy purchase, watching a rewarded
 * video, or asking friends. Awake subscribes to energy changes, video ad events and internet
 * status. Energy changes run CheckTime, which closes the popup once energy is full. When
 * Initialize gave a level, CheckTime instead closes the popup as soon as any energy is available
 * and opens the loadout for that level. While energy is not 5, Update shows the restore timer as
 * mm:ss. The paid and video paths both end in RefillEnergy, which fills energy to 5 and saves; the
 * energy handler is removed in Close, the video and network handlers in OnDestroy.
 */
using Assets.Scripts.Configuration;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups.Shop;
using Assets.Scripts.Navigation;
using Assets.Scripts.Navigation.Scenes;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    internal class PopupBuyEnergy : PopupBase
    {
        [SerializeField] private UILabel _labelTitle;
        [SerializeField] private UILabel _labelIn;
        [SerializeField] private UILabel _labelAskFriends;
        [SerializeField] private UILabel _labelOr;
        [SerializeField] private UILabel _labelRefill;

        public UIButton BtnRefill;
        public UIButton BtnAskFriends;
        public UIButton BtnWatchVideo;
        public UILabel LblTimer;
        public UILabel LblCost;
        public UILabel LblNoPurchase;
        public UILabel[] LblRefill;
        public UISprite SpriteCurrency;

        /// <summary>
        /// Set by Initialize; while it is null, gaining energy does not open the loadout.
        /// </summary>
        private int? _levelToStart;

        [SerializeField] private UILabel _btnWatchVideoText;
        private readonly Color _btnWatchVideoEnableColor = Color.white;
        /// <summary>
        /// Text colour of the watch-video label while no ad is loaded.
        /// </summary>
        private readonly Color _btnWatchVideoDisableColor = new Color(0.3f, 0.29f, 0.29f, 1.0f);

        protected override void GetText()
        {
            _labelTitle.text = LocalizationManager.Instance.GetTextValue("KeyPopupBuyEnergyTitle");
            _labelIn.text = LocalizationManager.Instance.GetTextValue("KeyPopupBuyEnergy1In");
            _labelAskFriends.text = LocalizationManager.Instance.GetTextValue("KeyPopupBuyEnergyAskFriends");
            _labelOr.text = LocalizationManager.Instance.GetTextValue("KeyPopupBuyEnergyOr");
            _labelRefill.text = LocalizationManager.Instance.GetTextValue("KeyPopupBuyEnergyRefillFor");
            LblNoPurchase.text = LocalizationManager.Instance.GetTextValue("KeyPopupBuyEnergyLblNoPurchase");
            _btnWatchVideoText.text = LocalizationManager.Instance.GetTextValue("KeyWatchVideo");
        }

        private void OnInternetStatusChanged(NetworkReachability networkReachabilityStatus)
        {
            // When the connection comes back and no video ad is loaded, ad loading is started
            // again; losing the connection does nothing.
            if (networkReachabilityStatus != NetworkReachability.NotReachable)
            {
                if (!UnitySingleton<PlatformServices.PlatformServices>.Instance.IsVideoAdAvailable())
                {
                    UnitySingleton<PlatformServices.PlatformServices>.Instance.InitVideoAd();
                }
            }
        }

        private void SubscribeToVideoAdEvents()
        {
            // The same four method groups are passed to the unsubscribe call, so both lists must
            // stay identical for the removal to match.
            UnitySingleton<PlatformServices.PlatformServices>.Instance.SubscribeToVideoAdEvents(
                OnVideiAdLoaded, OnVideoAdOpened, OnVideoAdClosed, OnVideoAdViewedResult);
            UnitySingleton<InternetReachabilityController>.Instance.SubscribeToInternetStatusChange(
                OnInternetStatusChanged);
        }

        private void UnsubscribeFromVideoAdEvents()
        {
            UnitySingleton<PlatformServices.PlatformServices>.Instance.UnsubscribeFromVideoAdEvents(
                OnVideiAdLoaded, OnVideoAdOpened, OnVideoAdClosed, OnVideoAdViewedResult);
            UnitySingleton<InternetReachabilityController>.Instance.UnsubscribeFromInternetStatusChange(
                OnInternetStatusChanged);
        }

        /// <summary>
        /// The enabled state follows ad availability, and visibility follows the recovery-by-video
        /// setting. When that setting is off, the refill button is moved to local x 0.
        /// </summary>
        private void UpdateWatchVideoButton()
        {
            bool isVideoAdAvailable = UnitySingleton<PlatformServices.PlatformServices>.Instance.IsVideoAdAvailable();
            SetWatchVideoButtonEnable(isVideoAdAvailable);
            BtnWatchVideo.gameObject.SetActive(UnitySingleton<PlatformServices.PlatformServices>.Instance.RecoveryWithVideoAdEnabled());
            if (!UnitySingleton<PlatformServices.PlatformServices>.Instance.RecoveryWithVideoAdEnabled())
            {
                Vector3 pos = BtnRefill.transform.localPosition;
                pos.x = 0f;
                BtnRefill.transform.localPosition = pos;
            }
        }

        private void OnVideiAdLoaded(bool loaded)
        {
            SetWatchVideoButtonEnable(loaded);
        }

        private void OnVideoAdOpened()
        {
            DebugLogger.LogWarning(" PopupBuyEnergy  OnVideoAdOpened");
            // Buttons stay blocked while the ad is on screen; the closed and result handlers
            // unblock them.
            BlockButtons(true);
        }

        private void OnVideoAdClosed()
        {
            DebugLogger.LogWarning(" PopupBuyEnergy  OnVideoAdClosed");
            BlockButtons(false);
        }

        private void OnVideoAdViewedResult(bool needReward, int amount)
        {
            DebugLogger.LogWarning(" PopupBuyEnergy  OnVideoAdViewedResult needReward = " + needReward);
            BlockButtons(false);
            UpdateWatchVideoButton();
            if (needReward)
            {
                // The reward popup opens before RefillEnergy, which then closes this popup.
                PopupMNectarReward levelPopupMNectarRewardPop = UIManager.Instance.CreateNewUIElement<PopupMNectarReward>(UIElementType.PopupMNectarReward, true, false);
                levelPopupMNectarRewardPop.Initialize(PurchaseType.RefillEnergy);
                RefillEnergy();
            }
        }

        private void WatchVideoClickCommand()
        {
            BlockButtons(true);
            UnitySingleton<PlatformServices.PlatformServices>.Instance.ShowVideoAd();
        }

        private void SetWatchVideoButtonEnable(bool isEnable)
        {
            if (BtnWatchVideo != null)
            {
                if (isEnable)
                {
                    _btnWatchVideoText.color = _btnWatchVideoEnableColor;
                }
                else
                {
                    _btnWatchVideoText.color = _btnWatchVideoDisableColor;
                    // Calls base.BlockButtons rather than the override, because the override calls
                    // UpdateWatchVideoButton, which calls back into this method. Using the
                    // override here would recurse without end whenever no ad is available.
                    base.BlockButtons(false);
                }

                BtnWatchVideo.isEnabled = isEnable;
            }
        }

        public void Initialize(int levelToStart)
        {
            _levelToStart = levelToStart;
        }

        protected override void Awake()
        {
            base.Awake();
            UserStorage.Instance.EnergyChanged += OnEnergyRaised;

            SubscribeToVideoAdEvents();
            UpdateWatchVideoButton();
        }

        protected override void Update()
        {
            base.Update();

            // 5 is the level RefillEnergy fills to. At 5 the timer label keeps whatever CheckTime
            // set.
            if (UserStorage.Instance.Energy.TotalValue != 5)
            {
                LblTimer.text = GetMinutesSeconds(EnergyRestoreTimer.Instance.SecondsForRestore);
            }
        }

        /// <summary>
        /// Truncates to whole minutes and seconds and pads each to two digits, e.g. 125.7 gives
        /// "02:05". Minutes above 99 keep all their digits, e.g. 6000 gives "100:00".
        /// </summary>
        private string GetMinutesSeconds(float seconds)
        {
            var minutes = ((int)(seconds / 60)).ToString();
            var secondsLeft = ((int)(seconds % 60)).ToString();
            if (secondsLeft.Length < 2)
            {
                secondsLeft = "0" + secondsLeft;
            }
            if (minutes.Length < 2)
            {
                minutes = "0" + minutes;
            }
            return minutes + ":" + secondsLeft;
        }

        private void CheckTime()
        {

            // A pending level takes priority: with any energy at all, the popup closes and the
            // loadout opens for that level.
            if (_levelToStart.HasValue && UserStorage.Instance.Energy.TotalValue > 0)
            {
                Close();
                PopupLoadOut popupLoadOut = null;
                // The loadout is created only when UIManager reports no top popup after this one
                // closes; otherwise nothing is opened.
                if (UIManager.Instance.GetTopPopup() == null)
                {
                    popupLoadOut = UIManager.Instance.CreateNewUIElement<PopupLoadOut>(UIElementType.PopupLoadOut, true, false);
                }

                if (popupLoadOut != null)
                {
                    popupLoadOut.Initialize(_levelToStart.Value, false);
                }
            }
            else if (UserStorage.Instance.Energy.TotalValue == 5)
            {
                // At 5 energy the timer shows dashes, paying is disabled and the popup closes.
                if (LblTimer != null)
                {
                    LblTimer.text = "-------";
                }

                if (BtnRefill != null)
                {
                    BtnRefill.isEnabled = false;
                }

                Close();
            }
            else
            {
                if (LblTimer != null)
                {
                    // Shows raw seconds here; Update replaces this with the mm:ss form on the
                    // following frames.
                    LblTimer.text = EnergyRestoreTimer.Instance.SecondsForRestore.ToString();
                }
                if (BtnRefill != null)
                {
                    BtnRefill.isEnabled = true;
                }
            }
        }

        private void OnEnergyRaised()
        {
            CheckTime();
        }

        protected override void InitUIHandlers()
        {
            base.InitUIHandlers();
            Commands.Add(BtnRefill.name, new SimpleActionClickCommand(RefillEnergyClickCommand));
            Commands.Add(BtnAskFriends.name, new SimpleActionClickCommand(AskFriendsClickCommand));
            Commands.Add(BtnWatchVideo.name, new SimpleActionClickCommand(WatchVideoClickCommand));
        }

        public void RefillEnergy()
        {
            // Adds only the missing amount, e.g. at 2 energy it restores 3. The true flag is
            // passed to RestoreEnergy unchanged.
            UserStorage.Instance.RestoreEnergy(
                5 - UserStorage.Instance.Energy.TotalValue, true);
            UserStorage.Instance.Save();
            // CheckTime runs before Close, so a pending level still opens its loadout.
            CheckTime();
            Close();
        }

        public override void Close()
        {
            // Removed here rather than in OnDestroy, so energy changes after closing no longer run
            // CheckTime.
            UserStorage.Instance.EnergyChanged -= OnEnergyRaised;
            base.Close();
        }

        private void OnDestroy()
        {
            UnsubscribeFromVideoAdEvents();
        }

        public void RefillEnergyClickCommand()
        {
            var purchaseEnergy = PurchaseStorage.Instance.GetPurchase(PurchaseType.RefillEnergy);
            // If the purchase cannot be bought, the not-enough popup is shown and Buy is not
            // called.
            if (purchaseEnergy.CanBuy())
            {
                purchaseEnergy.Buy(RefillEnergyPurchase_Completed);
            }
            else
            {
                PopupNotEnough.Show(purchaseEnergy);
            }
        }

        private bool RefillEnergyPurchase_Completed()
        {
            // Runs after the purchase completes; the refill, save and close all happen inside
            // RefillEnergy.
            RefillEnergy();
            return true;
        }

        private void AskFriendsClickCommand()
        {
            // Logged-in users go straight to the ask-energy popup. Others see the connectivity
            // popup if one is needed; otherwise the join reason is recorded and the Facebook popup
            // opens.
            if(ServerTools.Instance.IsLogged)
            {
                UIManager.Instance.CreateNewUIElement<PopupAskEnergy>(UIElementType.PopupAskEnergy, true, true);
            }
            else
            {
                if(UnitySingleton<InternetReachabilityController>.Instance.IsShowNeeded)
                {
                    UnitySingleton<InternetReachabilityController>.Instance.ShowPopup();
                }
                else
                {
                    UnitySingleton<PlatformServices.PlatformServices>.Instance.RegisterJoinToFacebookType (JoinToFbType.AskFriendsForEnergy);
                    UIManager.Instance.CreateNewUIElement<PopupFaceBook>(UIElementType.PopupFaceBook, true, true);
                }
            }
        }

        protected override void FillUIElementsInfo()
        {
            base.FillUIElementsInfo();

            // CheckTime runs first, so a popup opened at full energy closes at once.
            CheckTime();

            var purchaseEnergy = PurchaseStorage.Instance.GetPurchase(PurchaseType.RefillEnergy);
            if (purchaseEnergy != null)
            {
                // Invariant formatting keeps a dot as the decimal separator in every locale.
                LblCost.text = purchaseEnergy.Price.Value.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
                // The icon is looked up in Strings.CurrencyIcons by the price's currency.
                SpriteCurrency.spriteName = Strings.CurrencyIcons[purchaseEnergy.Price.Currency];
            }
            else
            {
                // Without a RefillEnergy purchase, the paid route is hidden and the no-purchase
                // label is shown instead.
                BtnRefill.gameObject.SetActive(false);
                LblCost.enabled = false;
                foreach (var lbl in LblRefill)
                {
                    lbl.enabled = false;
                }
                SpriteCurrency.enabled = false;
                LblNoPurchase.gameObject.SetActive(true);
            }
        }

        public override void BlockButtons(bool val)
        {
            // Every block or unblock also re-evaluates the watch-video button. While no ad is
            // loaded, that path unblocks the buttons again through SetWatchVideoButtonEnable.
            base.BlockButtons(val);
            UpdateWatchVideoButton();
        }
    }
}
