/*
 * Sells keys for the current hidden treasure through three buy buttons mapped to bronze, silver
 * and gold. Each button shows a price and currency icon from the purchase storage, and a countdown
 * runs until the offer ends. Initialize needs the remaining seconds and at least three items, in
 * button order. Update ticks the countdown about once a second and closes the popup when time runs
 * out. A successful purchase marks the treasure opened, logs the purchase, shows a congratulations
 * popup and closes this one.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Server;
using Assets.Scripts.Server.HiddenTreasure;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.Server.UserRewards;
using Assets.Scripts.Shared;
using UnityEngine;
using Object = System.Object;

namespace Assets.Scripts.GUI.Popups
{
    class PopupHiddenTreasureBuy : PopupBase
    {
        /// <summary>
        /// Seconds of accumulated frame time between countdown redraws.
        /// </summary>
        private const float _timerUpdateDuration = 1;

        private HiddenTreasurePurchaseItem[] _purchaseItems;

        private HiddenTreasurePurchaseItem _currentPurchaseItem;
        private HiddenTreasureKeyType _currentPurchaseKeyType = HiddenTreasureKeyType.Unknow;

        private float _deltaTime;
        /// <summary>
        /// Counts down from the value passed to Initialize; reaching zero or below closes the
        /// popup.
        /// </summary>
        private float _timeLeftSeconds;
        private bool _needUpdateTimer;

        [SerializeField]
        private UIButton _firstBuyButton;
        [SerializeField]
        private UILabel _firstPrice;
        [SerializeField]
        private UISprite _firstCurrencyTypeImage;

        [SerializeField]
        private UIButton _secondBuyButton;
        [SerializeField]
        private UILabel _secondPrice;
        [SerializeField]
        private UISprite _secondCurrencyTypeImage;

        [SerializeField]
        private UIButton _thirdBuyButton;
        [SerializeField]
        private UILabel _thirdPrice;
        [SerializeField]
        private UISprite _thirdCurrencyTypeImage;

        [SerializeField]
        private UILabel _timeLeft;
        [SerializeField]
        private UILabel _title;
        [SerializeField]
        private UILabel _description;
        [SerializeField]
        private UILabel _timeLeftDescription;

        protected void GetText()
        {
            _title.text = LocalizationManager.Instance.GetTextValue("KeyPopupHiddenTreasureBuyTitle");
            _description.text = LocalizationManager.Instance.GetTextValue("KeyPopupHiddenTreasureBuyDescription");
            _timeLeftDescription.text =
                LocalizationManager.Instance.GetTextValue("KeyPopupHiddenTreasureBuyTimeLeftDescription");

        }

        public void Initialize(float timeLeft, HiddenTreasurePurchaseItem[] purchaseItems)
        {
            _timeLeftSeconds = timeLeft;
            // The label is drawn immediately so it is correct before the first one-second tick.
            SetTimerView(_timeLeftSeconds);
            StartTimer();

            _purchaseItems = purchaseItems;
            UpdateBuyButtonsView(purchaseItems);
        }

        protected override void InitUIHandlers()
        {
            base.InitUIHandlers();

            // A new dictionary replaces Commands, so afterwards only these four button names map
            // to actions.
            Commands = new Dictionary<string, ICommandUI>
            {
                {BtnClose.name, new SimpleActionClickCommand(CloseClickCommand)},
                {_firstBuyButton.name, new SimpleActionClickCommand(FirstBuyClickCommand)},
                {_secondBuyButton.name, new SimpleActionClickCommand(SecondBuyClickCommand)},
                {_thirdBuyButton.name, new SimpleActionClickCommand(ThirdBuyClickCommand)}
            };

            // The labels are filled after the commands are built.
            GetText();
        }

        private void UpdateBuyButtonsView(HiddenTreasurePurchaseItem[] purchaseItems)
        {
            // Item order maps to the buttons and, through GetKeyTypeByButtonNumber, to bronze,
            // silver and gold; fewer than three items throws IndexOutOfRangeException.
            UpdateButtonView(purchaseItems[0], _firstBuyButton, _firstPrice, _firstCurrencyTypeImage);
            UpdateButtonView(purchaseItems[1], _secondBuyButton, _secondPrice, _secondCurrencyTypeImage);
            UpdateButtonView(purchaseItems[2], _thirdBuyButton, _thirdPrice, _thirdCurrencyTypeImage);
        }

        private void UpdateButtonView(HiddenTreasurePurchaseItem purchaseItem, UIButton button, UILabel priceLabel, UISprite currencyTypeImage)
        {
            // Price and currency come from the store purchase matched by the item's StoreItem id,
            // not from the item itself.
            var purchase = PurchaseStorage.Instance.GetPurchaseByProductId(purchaseItem.StoreItem);
            priceLabel.text = purchase.Price.Value.ToString();
            currencyTypeImage.spriteName = GetCurrencySpriteName(purchase.Price.Currency);
        }

        private string GetCurrencySpriteName(Currency currencyType)
        {
            switch (currencyType)
            {
                case Currency.Gems:
                    return "gem_icon";
                case Currency.XCoins:
                    return "x-coinsIcon";
                // Any other currency gets an empty sprite name.
                default:
                    return string.Empty;
            }
        }

        private void SetTimerView(float seconds)
        {
            var timeSpan = TimeSpan.FromSeconds(seconds);

            string timerText = null;

            // With a day or more left, the label shows days:hours:minutes, so 90,060 s gives
            // 01:01:01; otherwise it shows hours:minutes:seconds, so 3,725 s gives 01:02:05.
            if (timeSpan.Days != 0)
            {
                timerText = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Days, timeSpan.Hours, timeSpan.Minutes);
            }
            else
            {
                timerText = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours + timeSpan.Days*24, timeSpan.Minutes, timeSpan.Seconds);
            }

            _timeLeft.text = timerText;
        }

        private void StartTimer()
        {
            _needUpdateTimer = true;
        }

        private void StopTimer()
        {
            _needUpdateTimer = false;
        }

        private void Update()
        {
            if (_needUpdateTimer)
            {
                if (_timeLeftSeconds > 0)
                {
                    // Frame time accumulates and the whole sum is subtracted once it reaches one
                    // second; with 0.4 s frames, 1.2 s comes off on the third frame, so no time is
                    // dropped.
                    _deltaTime += Time.deltaTime;
                    if (_deltaTime >= _timerUpdateDuration)
                    {
                        _timeLeftSeconds -= _deltaTime;
                        _deltaTime = 0;

                        SetTimerView(_timeLeftSeconds);
                    }
                }
                else
                {
                    // When time is up, the popup closes just as the close button would close it.
                    CloseClickCommand();
                }
            }
        }

        private void CloseClickCommand()
        {
            Close();
        }
        private void FirstBuyClickCommand()
        {
            BuyButtonClickAction(0);
        }

        private void SecondBuyClickCommand()
        {
            BuyButtonClickAction(1);
        }

        private void ThirdBuyClickCommand()
        {
            BuyButtonClickAction(2);
        }

        private void BuyButtonClickAction(int buttonNumber)
        {
            // Item and key type are stored before buying because the purchase callback reads them.
            _currentPurchaseItem = _purchaseItems[buttonNumber];
            _currentPurchaseKeyType = GetKeyTypeByButtonNumber(buttonNumber);

            var purchase = PurchaseStorage.Instance.GetPurchaseByProductId(_currentPurchaseItem.StoreItem);
            if (purchase.CanBuy())
            {
                purchase.Buy(OnPurchaseComplete);
            }
            else
            {
                PopupNotEnough.Show(purchase);
                // When the purchase cannot be made, the selection goes back to its idle values of
                // Unknow and null.
                _currentPurchaseKeyType = HiddenTreasureKeyType.Unknow;
                _currentPurchaseItem = null;
            }
        }

        private HiddenTreasureKeyType GetKeyTypeByButtonNumber(int buttonNumber)
        {
            switch (buttonNumber)
            {
                case 0:
                    return HiddenTreasureKeyType.Bronze;
                case 1:
                    return HiddenTreasureKeyType.Silver;
                case 2:
                    return HiddenTreasureKeyType.Gold;
                default:
                    // Only indices 0 to 2 are valid; any other index throws.
                    throw new Exception("GetKeyTypeByButtonNumber error with index : " + buttonNumber);
            }
        }

        /// <summary>
        /// Runs as the purchase callback. The treasure is marked opened before its time left is
        /// read, so the logged time comes after OnTreasureOpenedAction. The reward is also taken
        /// from the item before the selection is cleared.
        /// </summary>
        private bool OnPurchaseComplete()
        {
            HiddenTreasureStorage.Instance.OnTreasureOpenedAction();
            float timeLeft = HiddenTreasureStorage.Instance.GetCurrentTreasureTimeLeft();

            PlatformServices.PlatformServices.Instance.LogHiddenTreasurePurchasedEvent(_currentPurchaseKeyType, timeLeft);

            UserReward reward = _currentPurchaseItem.GetUserReward();
            ShowCongratulationsPopup(reward);

            _currentPurchaseItem = null;
            _currentPurchaseKeyType = HiddenTreasureKeyType.Unknow;

            Close();

            return true;
        }

        private void ShowCongratulationsPopup(UserReward reward)
        {
            // The congratulations popup receives the reward and applies it when dismissed, so this
            // popup can close right away.
            var popupBuy = UIManager.Instance.CreateNewUIElement<PopupHiddenTreasureCongratulations>(
                UIElementType.PopupHiddenTreasureCongratulations);
            popupBuy.Initialize(reward);
        }
    }
}
