/*
 * Shows the popup offered when a level runs out of moves, health or time, and lets the player
 * continue by paying or by watching a rewarded video ad. InitUIHandlers reads the fail type from
 * the current level target, blocks the HUD, pauses the game and subscribes to video ad and
 * connectivity events. UpdateView picks the continue purchase for that fail type and refreshes the
 * price, icons and texts; Initilized can switch to the in-game layout afterwards. A successful
 * purchase and a rewarded video both end in OutOfLimitPurchase_Completed, which restores the
 * limits and resumes play. Closing resumes the game and, outside in-game mode, builds the lose
 * result and opens PopupLose.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts.Configuration;
using Assets.Scripts.GameData;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.Game.GameplayWorkers;
using Assets.Scripts.Game.LevelTarget;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Game.UI;
using Assets.Scripts.Navigation;
using Assets.Scripts.Navigation.Scenes.LoseWin;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.Shared;
using Assets.Scripts.Server.DailyEvent;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    internal class PopupOutOfLimit : PopupBase
    {
        #region Fields

        [SerializeField]
        private UISprite _MainIcons;
        [SerializeField]
        private UIButton _buyButton;
        [SerializeField]
        private UISprite _currencyIcon;

        /// <summary>
        /// Set in InitUIHandlers from the level target before the first UpdateView; it selects the
        /// purchase, the icon sprite and the localized texts.
        /// </summary>
        private LevelFailEnum _failType;

        private HudController _hudController;
        /// <summary>
        /// Set only by Initilized. When true, the title and message use the in-game keys, the offer
        /// text is hidden and closing does not open the lose popup.
        /// </summary>
        private bool _inGame;

        [SerializeField]
        private UILabel _btnWatchVideoText;

        private BaseLevelTarget _levelTarget;

        [SerializeField]
        private UILabel _message;

        private bool _needRewardUserForPlayMiniGame;

        [SerializeField]
        private UILabel _offerTextView;
        [SerializeField]
        private UIButton _watchVideoButton;
        [SerializeField]
        private UILabel _priceView;
        /// <summary>
        /// Continue purchase for the current fail type, fetched again on every UpdateView. The `as`
        /// cast gives null if storage returns a different purchase type.
        /// </summary>
        private ItemPurchase _purchase;

        /// <summary>
        /// Every icon in this array gets the same sprite name in UpdatePurchaseIcon.
        /// </summary>
        [SerializeField]
        private UISprite[] _purchaseIcons;

        [SerializeField]
        private UILabel _title;

        /// <summary>
        /// The watch-video label is tinted with this colour when the button is disabled and with
        /// the next one when it is enabled.
        /// </summary>
        private readonly Color _btnWatchVideoDisableColor = new Color(.30f, .29f, 0.29f, 1.0f);
        private readonly Color _btnWatchVideoEnableColor = Color.white;

        #endregion

        #region Methods

        /// <summary>
        /// Refreshes all localized texts. It runs at the end of UpdateView, after _purchase is set,
        /// because the offer text reads its Value.
        /// </summary>
        protected void GetText()
        {
            UpdateTitle(_failType);

            UpdateMessage(_failType);

            UpdateOfferText(_failType, _purchase);

            UpdateWatchVideoButtonText();
        }

        private void UpdateTitle(LevelFailEnum failType)
        {
            var result = string.Empty;
            // In-game mode uses one fixed title whatever the fail type.
            if (_inGame)
            {
                _title.text = LocalizationManager.Instance.GetTextValue("KeyPopupOutOfLimitTitleNotEnoughMovesInGame");
                return;
            }

            // A fail type outside these three cases leaves the title empty.
            switch (failType)
            {
                case LevelFailEnum.Moves:
                    result = LocalizationManager.Instance.GetTextValue("KeyPopupOutOfLimitTitleNotEnoughMoves");
                    break;
                case LevelFailEnum.Health:
                    result = LocalizationManager.Instance.GetTextValue("KeyPopupOutOfLimitTitleNotEnoughHealth");
                    break;
                case LevelFailEnum.Time:
                    result = LocalizationManager.Instance.GetTextValue("KeyPopupOutOfLimitTitleNotEnoughTime");
                    break;
            }
            _title.text = result;
        }

        private void UpdateMessage(LevelFailEnum failType)
        {
            var result = string.Empty;
            if (_inGame)
            {
                _message.text = LocalizationManager.Instance.GetTextValue("KeyPopupOutOfLimitMessageNotEnoughMovesInGame");
                // The offsets are added to the current positions. Each call in in-game mode moves
                // the message down another 60 units and the icons another 45.
                _message.transform.localPosition -= new Vector3(0, 60, 0);
                _MainIcons.transform.localPosition -= new Vector3(0, 45, 0);
                return;
            }

            switch (failType)
            {
                case LevelFailEnum.Moves:
                    result = LocalizationManager.Instance.GetTextValue("KeyPopupOutOfLimitMessageNotEnoughMoves");
                    break;
                case LevelFailEnum.Health:
                    result = LocalizationManager.Instance.GetTextValue("KeyPopupOutOfLimitMessageNotEnoughHealth");
                    break;
                case LevelFailEnum.Time:
                    result = LocalizationManager.Instance.GetTextValue("KeyPopupOutOfLimitMessageNotEnoughTime");
                    break;
            }
            _message.text = result;
        }

        private void UpdateOfferText(LevelFailEnum failType, ItemPurchase purchase)
        {
            // Only Moves shows a count. Health and Time both get the health offer text.
            if (failType == LevelFailEnum.Moves)
            {
                UpdateMovesAdditionalValue(purchase.Value);
            }
            else
            {
                UpdateHealthOfferText();
            }
        }

        private void UpdateMovesAdditionalValue(int val)
        {
            // The localized string is a format with a {0} placeholder. For a purchase Value of 5,
            // the 5 is inserted there.
            _offerTextView.text = string.Format(LocalizationManager.Instance.GetTextValue("KeyPopupOutOfLimitMovesAdditionalValue"), val);
        }

        private void UpdateHealthOfferText()
        {
            _offerTextView.text = LocalizationManager.Instance.GetTextValue("KeyPopupOutOfLimitHealthOfferText");
        }

        /// <summary>
        /// Called by the creator after the popup exists. It stores the mode first so that the
        /// UpdateView run that follows picks the in-game texts and layout.
        /// </summary>
        public void Initilized(bool inGame = false)
        {
            _inGame = inGame;
            _offerTextView.enabled = !_inGame;
            UpdateView();
        }

        protected override void InitUIHandlers()
        {
            FillUIElementsInfo();

            // Commands are keyed by button GameObject names, so the three buttons need distinct
            // names; Dictionary.Add throws on a duplicate key.
            var commands = new Dictionary<string, ICommandUI>();

            commands.Add(BtnClose.name, new SimpleActionClickCommand(CloseClickCommand));
            commands.Add(_buyButton.name, new SimpleActionClickCommand(BuyClickCommand));
            commands.Add(_watchVideoButton.name, new SimpleActionClickCommand(WatchVideoClickCommand));

            Commands = commands;

            // The fail type has to be read here, before UpdateView, because the purchase, icons
            // and texts all depend on it.
            _levelTarget = CellSuperVisor.CellSuperVisor.Instance.LevelTarget;
            _hudController = _levelTarget.HudController;
            // The HUD stays blocked while the popup is open. UnblockHudPanel in CloseClickCommand
            // lifts the block.
            _hudController.BlockButtons(true);
            _failType = _levelTarget.GetFailType();

            UpdateView();
            
            GameManager<BaseGameObject>.Pause(true);
            BackButtonManager.Instance.SetPause(false);
            // Paired with UnsubscribeFromVideoAdEvents in OnDestroy, so the callbacks stop once
            // the popup is destroyed.
            SubscribeToVideoAdEvents();

            UpdateWatchVideoButton();
        }

        private void UpdateWatchVideoButtonText()
        {
            _btnWatchVideoText.text = LocalizationManager.Instance.GetTextValue("KeyWatchVideo");
        }

        private void UpdateView()
        {
            // Any fail type other than the three known ones maps to PurchaseType.Unknown before
            // the storage lookup.
            PurchaseType type = GetContinuePurchaseType(_failType);
            _purchase = PurchaseStorage.Instance.GetPurchase(type) as ItemPurchase;
            UpdatePrice(_purchase);
            UpdatePurchaseIcon(_failType);
            GetText();
        }

        private void UpdatePurchaseIcon(LevelFailEnum failType)
        {
            string result = string.Empty;
            switch (failType)
            {
                case LevelFailEnum.Moves:
                    result = "Moves";
                    break;
                case LevelFailEnum.Health:
                    result = "Lives";
                    break;
                // Time uses the same sprite as Moves.
                case LevelFailEnum.Time:
                    result = "Moves";
                    break;
            }

            foreach (var purchaseIcon in _purchaseIcons)
            {
                purchaseIcon.spriteName = result;
            }
        }

        private void UpdatePrice(ItemPurchase purchase)
        {
            // Invariant culture keeps the number format independent of the device locale.
            _priceView.text = purchase.Price.Value.ToString(NumberFormatInfo.InvariantInfo);
            _currencyIcon.spriteName = Strings.CurrencyIcons[purchase.Price.Currency];
        }

        /// <summary>
        /// Records the failed attempt in a LevelResult, built from the scorer, the level target and
        /// the boosts worker. It then adds rewards and opens PopupLose with that result.
        /// </summary>
        private void ShowPopupLose()
        {
            _levelTarget.HudController.DisableCriticalAnimations();
            LevelData levelData = GameManager<BaseGameObject>.Instance.CurrentLevelData;
            var scorer = Scorer<BaseGameObject>.Instance;
            // TimeOnLevel truncates the elapsed seconds. For example, 95.8 s since LevelStartTime
            // is stored as 95.
            var levelResult = new LevelResult
            {
                IsWin = false,
                IsFinished = true,
                TimeOnLevel = (int)(DateTime.Now - GameManager<BaseGameObject>.Instance.LevelStartTime).TotalSeconds,
                Score = scorer.TotalScoreCount,
                Stars = scorer.Stars,
                MovesLeft = CellSuperVisor.CellSuperVisor.Instance.LevelTarget.MovesLeft,
                MovesBought = CellSuperVisor.CellSuperVisor.Instance.LevelTarget.MovesBought,
                BoostsUsed = (CellSuperVisor.CellSuperVisor.Instance.GetWorkerByType<WorkerBoosts>() as WorkerBoosts).BoostsUsed,
                HealthLeft = CellSuperVisor.CellSuperVisor.Instance.LevelTarget.PlayerEnergy,
                ObjectivesLeft = CellSuperVisor.CellSuperVisor.Instance.LevelTarget.ObjectivesRemaining,
                StartObjectives = CellSuperVisor.CellSuperVisor.Instance.LevelTarget.StartObjectives,
                StartMoves = CellSuperVisor.CellSuperVisor.Instance.LevelTarget.StartMoves,
                StartHealth = CellSuperVisor.CellSuperVisor.Instance.LevelTarget.StartHealth,
                IsDailyEventLevel = DailyEventManager.Instance.IsDailyEventLevelAvailable(levelData.LevelNumber) && levelData.IsDailyEventLevel,
            };
            // Rewards are added before PopupLose is created, so the popup starts from the updated
            // state.
            RewardsHelper.AddLevelRewards(levelResult);

            var loseWinArgs = new LoseWinNavigationArgs(levelData, levelResult);

            var popup = UIManager.Instance.CreateNewUIElement<PopupLose>(UIElementType.PopupLose);
            popup.Initialize(loseWinArgs);
        }

        public static PurchaseType GetContinuePurchaseType(LevelFailEnum failType)
        {
            switch (failType)
            {
                case LevelFailEnum.Health:
                    return PurchaseType.ContinueHealth;
                case LevelFailEnum.Moves:
                    return PurchaseType.ContinueMoves;
                case LevelFailEnum.Time:
                    return PurchaseType.ContinueSeconds;
                default:
                    return PurchaseType.Unknown;
            }
        }

        private void OnInternetPopupClose()
        {
            BlockButtons(false);
        }

        /// <summary>
        /// When connectivity returns and no video ad is available yet, a new ad load is requested.
        /// </summary>
        private void OnInternetStatusChanged(NetworkReachability networkReachabilityStatus)
        {
            if (networkReachabilityStatus != NetworkReachability.NotReachable && !PlatformServices.PlatformServices.Instance.IsVideoAdAvailable())
            {
                PlatformServices.PlatformServices.Instance.InitVideoAd();
            }
        }

        /// <summary>
        /// The button is enabled only if an ad is loaded and a recovery is currently allowed. Its
        /// visibility depends only on RecoveryWithVideoAdEnabled. When it is hidden, the buy button
        /// is centred at x = 0.
        /// </summary>
        private void UpdateWatchVideoButton()
        {
            bool isEnable = PlatformServices.PlatformServices.Instance.IsVideoAdAvailable() && PlatformServices.PlatformServices.Instance.RecoveryWithVideoAdAvailable();
            SetWatchVideoButtonEnable(isEnable);

            _watchVideoButton.gameObject.SetActive(PlatformServices.PlatformServices.Instance.RecoveryWithVideoAdEnabled());

            if (!PlatformServices.PlatformServices.Instance.RecoveryWithVideoAdEnabled())
            {
                var pos = _buyButton.transform.localPosition;
                pos.x = 0.0f;
                _buyButton.transform.localPosition = pos;
            }
        }

        /// <summary>
        /// The ad-loaded callback drives the button state directly. A failed load disables it.
        /// </summary>
        private void OnVideiAdLoaded(bool loaded)
        {
            SetWatchVideoButtonEnable(loaded);
        }

        private void OnVideoAdOpened()
        {
            BlockButtons(true);
        }

        private void OnVideoAdClosed()
        {
            BlockButtons(false);
        }

        /// <summary>
        /// The ad flow is over, so the buttons are unblocked and the watch button state is re-read.
        /// </summary>
        private void OnVideoAdViewedResult(bool needReward, int amount)
        {
            BlockButtons(false);

            //SHOW VIDEO AD VIEW BUTTON
            UpdateWatchVideoButton();

            if (needReward)
            {
                PopupMNectarReward popupRewardWatchAd = UIManager.Instance.CreateNewUIElement<PopupMNectarReward>(UIElementType.PopupMNectarReward);
                popupRewardWatchAd.Initialize(_purchase.Type);

                // The recovery date is saved only when the count for the period is still 0, so it
                // marks the first recovery of the period.
                if (PlatformServices.PlatformServices.Instance.GetRecoveryAmountInLastPeriod() == 0)
                {
                    PlatformServices.PlatformServices.Instance.SaveLastRecoveryDate();
                }
                PlatformServices.PlatformServices.Instance.IncreaseRecoveryAmountInLastPeriod();

                OutOfLimitPurchase_Completed();
            }
        }

        private void SubscribeToVideoAdEvents()
        {
            PlatformServices.PlatformServices.Instance.SubscribeToVideoAdEvents(OnVideiAdLoaded, OnVideoAdOpened, OnVideoAdClosed, OnVideoAdViewedResult);
            InternetReachabilityController.Instance.SubscribeToInternetStatusChange(OnInternetStatusChanged);
        }

        private void UnsubscribeFromVideoAdEvents()
        {
            PlatformServices.PlatformServices.Instance.UnsubscribeFromVideoAdEvents(OnVideiAdLoaded, OnVideoAdOpened, OnVideoAdClosed, OnVideoAdViewedResult);
            InternetReachabilityController.Instance.UnsubscribeFromInternetStatusChange(OnInternetStatusChanged);
        }

        /// <summary>
        /// Disabling also unblocks the popup buttons, so the popup is not left blocked when an ad
        /// is unavailable after a click.
        /// </summary>
        private void SetWatchVideoButtonEnable(bool isEnable)
        {
            if (_watchVideoButton != null)
            {
                if (isEnable)
                {
                    _btnWatchVideoText.color = _btnWatchVideoEnableColor;
                }
                else
                {
                    _btnWatchVideoText.color = _btnWatchVideoDisableColor;
                    BlockButtons(false);
                }
                _watchVideoButton.isEnabled = isEnable;
            }
        }

        /// <summary>
        /// The buttons stay blocked until an ad callback (closed, viewed result or a failed load)
        /// unblocks them.
        /// </summary>
        public void WatchVideoClickCommand()
        {
            BlockButtons(true);
            PlatformServices.PlatformServices.Instance.ShowVideoAd();
        }

        public void BuyClickCommand()
        {
            // If the purchase cannot be afforded, PopupNotEnough is shown and the buttons stay
            // usable.
            if (_purchase.CanBuy())
            {
                BlockButtons(true);
                // The buttons stay blocked until the purchase completes and the callback runs.
                _purchase.Buy(OutOfLimitPurchase_Completed);
            }
            else
            {
                PopupNotEnough.Show(_purchase);
            }
        }

        /// <summary>
        /// Shared finish for a paid purchase and a rewarded video. It returns true to satisfy the
        /// Buy callback signature.
        /// </summary>
        private bool OutOfLimitPurchase_Completed()
        {
            PopupMNectarReward windowReward = UIManager.Instance.CreateNewUIElement<PopupMNectarReward>(UIElementType.PopupMNectarReward);
            windowReward.Initialize(_purchase.Type);

            // Moves are restored by the ContinueMoves purchase value whatever the fail type, and
            // health is refilled to MaxPlayerEnergy.
            ItemPurchase purchase = PurchaseStorage.Instance.GetPurchase(GetContinuePurchaseType(LevelFailEnum.Moves)) as ItemPurchase;
            _levelTarget.RestoreRunOutLimit(LevelFailEnum.Moves, purchase.Value);
            _levelTarget.RestoreRunOutLimit(LevelFailEnum.Health,_levelTarget.MaxPlayerEnergy);

            // The popup to remove is looked up through UIManager rather than taken as this
            // instance.
            PopupOutOfLimit popupOutOfLimit = UIManager.Instance.GetUiElement<PopupOutOfLimit>();
            UIManager.Instance.RemoveElement(popupOutOfLimit);
            
            CellSuperVisor.CellSuperVisor.Instance.UnBlockMouse();
            GameManager<BaseGameObject>.Pause(false);
            // Removes the loading popup as well, so no UI from the purchase flow remains over the
            // board.
            UIManager.Instance.RemoveElement(UIManager.Instance.GetLoadingPopup());
            
            CellSuperVisor.CellSuperVisor.Instance.IsClosedUpdate = false;

            return true;
        }

        private void UnblockHudPanel()
        {
            CellSuperVisor.CellSuperVisor.Instance.LevelTarget.HudController.BlockButtons(false);
        }

        /// <summary>
        /// Unblocks the HUD and resumes the game first. The lose popup is shown only outside
        /// in-game mode.
        /// </summary>
        private void CloseClickCommand()
        {
            UnblockHudPanel();

            GameManager<BaseGameObject>.Pause(false);

            if (!_inGame)
            {
                ShowPopupLose();
            }

            // base.Close is called here because calling the overridden Close would re-enter this
            // method.
            base.Close();
        }
        /// <summary>
        /// Sends every close request, such as the back button, through CloseClickCommand, so the
        /// HUD and pause state are always restored.
        /// </summary>
        public override void Close()
        {
            CloseClickCommand();
        }

        private void OnDestroy()
        {
            UnsubscribeFromVideoAdEvents();
        }

        #endregion
    }
}
