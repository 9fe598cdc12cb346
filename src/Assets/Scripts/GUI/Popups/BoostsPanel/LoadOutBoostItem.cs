/*
 * Shows one boost slot in the pre-level loadout popup: the boost's icon and owned count, plus the
 * price and currency it sells for. The panel fills it through UpdateView, gives it a purchase
 * callback through SetPurchaseCompletedCallback, and registers its buy button by name in a shared
 * command dictionary through InitUIHandlers. Both the buy button and a click on the slot open a
 * modal buy popup built from the stored price and currency. Lock and Unlock swap the background
 * and button sprites and toggle the button; a locked slot answers slot clicks with a locked-boost
 * hint.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Boosts;
using Assets.Scripts.Configuration;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.Tutorials;
using Assets.Scripts.Tutorials.Data;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups.BoostsPanel
{
    public class LoadOutBoostItem : MonoBehaviour
    {
        private const string _lockLogoName = "Lock";
        private const string _unlockLogoName = "BgBoost";

        /// <summary>
        /// Button sprite names: the normal add sprite, its pressed variant, and the inactive sprite
        /// used by Lock.
        /// </summary>
        private const string _unlockButtonName = "btn_add";
        private const string _pressButtonName = "btn_add_down";
        private const string _lockButtonName = "inactive_btn";

        private BoostType _type;
    
        [SerializeField]
        private UISprite _logo;

        [SerializeField]
        private UISprite _backSprite;
    
        [SerializeField]
        private UISprite _countFrame;

        [SerializeField]
        private UISprite _currencyLogo;
    
        [SerializeField]
        private UILabel _boostCount;
    
        [SerializeField]
        private UILabel _price;

        [SerializeField]
        public UIButton BuyButton;
    
        private int _boostCountValue;

        /// <summary>
        /// Together with _currency, builds the BoostPrice for each purchase.
        /// </summary>
        private int _priceValue;

        private bool _isLocked;

        private BoostCurrency _currency;

        public TutorialElement TutorialElement { get; set; }

        /// <summary>
        /// Passed unchanged to every buy popup this slot opens.
        /// </summary>
        private Action<BoostType> _purchaseCompletedCallback;

        public void InitUIHandlers(Dictionary<string, ICommandUI> commands)
        {
            // Keyed by the button's object name; Dictionary.Add throws on a duplicate key, which
            // is why LoadOutBoostsPanel appends an index to each name first.
            commands.Add(BuyButton.name,new SimpleActionClickCommand(BuyButtonClickCommand));
        }

        public void SetPurchaseCompletedCallback(Action<BoostType> purchaseCompletedCallback)
        {
            _purchaseCompletedCallback = purchaseCompletedCallback;
        }

        private void InitItemClickCommands()
        {
            var eventDelegate = GetComponent<UIEventRaiser>();

            if (eventDelegate != null)
            {
                eventDelegate.Click += ItemClickCommand;
            }
        }

        private void Awake()
        {
            InitItemClickCommands();
        }

        public void UpdateView(BoostType type, int count, int price, BoostCurrency currency)
        {
            _type = type; 
            _currency = currency;
            UpdateLogo(type);
            UpdateCount(count);
            UpdatePrice(price);
        }

        /// <summary>
        /// Shows a count of 1 whatever the owned amount is, and takes type, currency and price from
        /// the Boost record.
        /// </summary>
        public void UpdateView(Boost info)
        {
            _type = info.Type;
            _currency = info.Currency;
            UpdateLogo(_type);
            UpdateCount(1);
            UpdatePrice(info.Price);
        }

        private void UpdateCurrencyLogo(BoostCurrency currency)
        {
            if (currency == BoostCurrency.Gems)
            {
                _currencyLogo.spriteName = Strings.CurrencyIcons[Currency.Gems];
            }
            else if (currency == BoostCurrency.XCoins)
            {
                _currencyLogo.spriteName = Strings.CurrencyIcons[Currency.XCoins];
            }
        }

        private void UpdateLogo(BoostType type)
        {
            var spriteName = Strings.GetBoostIconName(type);
            _logo.spriteName = spriteName;
        }

        private void UpdateCount(int count)
        {
            _boostCountValue = count;
            // Zero shows "+" and any other value shows as a number, e.g. 0 gives "+" and 3 gives
            // "3".
            _boostCount.text = _boostCountValue != 0 ? _boostCountValue.ToString() : "+";
        }

        private void UpdatePrice(int price)
        {
            _priceValue = price;
        }

        /// <summary>
        /// Does not check _isLocked; Lock turns the button off instead.
        /// </summary>
        public void BuyButtonClickCommand()
        {
            var popupBuyBoost = UIManager.Instance.CreateNewUIElement<PopupBuyBoost>(UIElementType.PopupBuyBoost,
                isModalWindow: true, canvasAutoInstance: true);

            var boostPurchase =  BoostsHelper.GetBoostPurchase(_type, new BoostPrice(_priceValue, _currency));
            popupBuyBoost.Initialize(_type, boostPurchase, _purchaseCompletedCallback);

            // The tutorial is told after the popup is created.
            TutorialManager.Instance.OnElementClicked(TutorialElement);
        }

        /// <summary>
        /// The whole slot is clickable: a locked slot shows the hint, while an unlocked one opens
        /// the same modal buy popup as the button.
        /// </summary>
        public void ItemClickCommand(object sender, UIEventArgs e)
        {
            if (_isLocked)
            {
                var popupHint = UIManager.Instance.CreateNewUIElement<PopupHint>(UIElementType.PopupHint);
                popupHint.Initialized(UITypeHint.LockedBoost);
            }
            else
            {
                var popupBuyBoost = UIManager.Instance.CreateNewUIElement<PopupBuyBoost>(UIElementType.PopupBuyBoost,
                    isModalWindow: true, canvasAutoInstance: true);

                var boostPurchase = BoostsHelper.GetBoostPurchase(_type, new BoostPrice(_priceValue, _currency));
                popupBuyBoost.Initialize(_type, boostPurchase, _purchaseCompletedCallback);

                TutorialManager.Instance.OnElementClicked(TutorialElement);
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Leaves the type, price and count untouched and only changes visuals, the lock flag and
        /// the button state.
        /// </summary>
        public void Lock()
        {
            _isLocked = true;
            _backSprite.spriteName = _lockLogoName;
            _logo.gameObject.SetActive(false);
            
            // All four button states get the inactive sprite, so the button looks inactive
            // whatever its state.
            BuyButton.normalSprite = _lockButtonName;
            BuyButton.disabledSprite = _lockButtonName;
            BuyButton.hoverSprite = _lockButtonName;
            BuyButton.pressedSprite = _lockButtonName;
            
            _boostCount.enabled = false;
            BuyButton.isEnabled = false;
        }
        
        public void Unlock()
        {
            _isLocked = false;
            _backSprite.spriteName = _unlockLogoName;
            _logo.gameObject.SetActive(true);

            BuyButton.normalSprite = _unlockButtonName;
            BuyButton.disabledSprite = _unlockButtonName;
            BuyButton.hoverSprite = _unlockButtonName;
            // Unlike Lock, the pressed state gets a separate down sprite.
            BuyButton.pressedSprite = _pressButtonName;

            _boostCount.enabled = true;
            BuyButton.isEnabled = true;
        }

        public bool IsLocked()
        {
            return _isLocked;
        }

        public BoostType GetBoostType()
        {
            return _type;
        }
    }
}
