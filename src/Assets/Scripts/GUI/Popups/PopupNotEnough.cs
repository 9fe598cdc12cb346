/*
 * Shows an offer of two currency packs when the player can't afford a price in gems or XCoins. The
 * static Show overloads work out the shortfall and the popup type, create the popup and call
 * Initialize. Initialize picks the smallest pack covering the shortfall and the next larger pack,
 * then fills the icons, prices, amounts, bonus amounts and texts in that order. The buy buttons
 * start a store purchase, and Purchase_Completed closes the popup and lets other open purchase
 * popups finish what they were doing. The popup type is kept in a static field that both Show and
 * Initialize write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups.Shop;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    class PopupNotEnough : PopupBase
    {
        [SerializeField]
        private UILabel _labelPaymentLeftTitle;
        [SerializeField]
        private UILabel _labelPaymentRightTitle;
        [SerializeField]
        private UILabel _labelButtonOptions;
        [SerializeField]
        private UIButton _buyButton;
        [SerializeField]
        private UIButton _buyButtonNext;
        [SerializeField]
        private UIButton _moreOptions;
        [SerializeField]
        private UILabel _title;
        [SerializeField]
        private UISprite[] _coinSprites;
        [SerializeField]
        private UILabel _discountLabel;
        [SerializeField]
        private UILabel _discountNextLabel;
        [SerializeField]
        private UILabel _countLabel;
        [SerializeField]
        private UILabel _countNextLabel;
        [SerializeField]
        private UILabel _priceLabel;
        [SerializeField]
        private UILabel _priceNextLabel;

        private ItemDiscountPurchase _purchase;
        private ItemDiscountPurchase _purchaseNext;
        private int _freeItems;
        private int _freeItemsNext;
        /// <summary>
        /// Static, so Show can set it before an instance exists; FindPurchase, FindNextPurchase,
        /// UpdateViewContent and GetText all read it to choose the gems or XCoins branch.
        /// </summary>
        private static UIElementType _popupType;

        public Currency CurrencyType;
        public Currency Currency
        {
            get { return CurrencyType; }
        }

        /// <summary>
        /// Reads _freeItems and _freeItemsNext, so it has to run after UpdateDiscount. Any other
        /// type leaves the title text as it is.
        /// </summary>
        protected void GetText()
        {
            _labelPaymentLeftTitle.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupNotEnoughPaymentLeftTitle");
            _labelPaymentRightTitle.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupNotEnoughPaymentRightTitle");
            _labelButtonOptions.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupNotEnoughButtonMoreOptions");
            switch (_popupType)
            {
                case UIElementType.PopupNotEnoughGems:
                    _title.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupNotEnoughTitleGems");
                    break;
                case UIElementType.PopupNotEnoughXCoins:
                    _title.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupNotEnoughTitleXCoins");
                    break;
            }

            // A bonus of zero disables the label instead of showing a "0 free" line.
            if (_freeItems > 0)
            {
                _discountLabel.text = string.Format(UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupNotEnoughFreeItems"), Helper.ToCommaString(_freeItems));
            }
            else
            {
                _discountLabel.enabled = false;
            }


            if (_freeItemsNext > 0)
            {
                _discountNextLabel.text = string.Format(UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupNotEnoughFreeItems"), Helper.ToCommaString(_freeItemsNext));
            }
            else
            {
                _discountNextLabel.enabled = false;
            }
        }

        /// <summary>
        /// The order matters: FindPurchase and FindNextPurchase read the static type set here, and
        /// the Update calls need both packs to be non-null.
        /// </summary>
        public void Initialize(int needValue, UIElementType popupType)
        {
            _popupType = popupType;
            _purchase = FindPurchase(needValue);
            _purchaseNext = FindNextPurchase(_purchase);
            UpdateViewContent();
            UpdatePrice();
            UpdateCount();
            UpdateDiscount();
            GetText();
        }

        protected override void InitUIHandlers()
        {
            // The dictionary is replaced before the base handlers are added, and each button is
            // keyed by its GameObject name. Dictionary.Add throws if two of these buttons share a
            // name.
            Commands = new Dictionary<string, ICommandUI>();
            base.InitUIHandlers();
            Commands.Add(_buyButton.name, new SimpleActionClickCommand(BuyClickCommand));
            Commands.Add(_buyButtonNext.name, new SimpleActionClickCommand(BuyNextClickCommand));
            Commands.Add(_moreOptions.name, new SimpleActionClickCommand(BuyNextMoreOptions));

        }

        /// <summary>
        /// Closes this popup and opens the shop on the tab for the missing currency.
        /// </summary>
        private void BuyNextMoreOptions()
        {
            Close();
            var popup = UIManager.Instance.CreateNewUIElement<PopupShop>(UIElementType.PopupShop, true, false);
            popup.OpenTab(_popupType == UIElementType.PopupNotEnoughGems ? ShopTabType.Gems : ShopTabType.XCoins);
        }

        private void BuyNextClickCommand()
        {
            // Buttons stay blocked until Purchase_Completed unblocks them, so a second click can't
            // start another purchase.
            BlockButtons(true);
            if (_purchaseNext.CanBuy())
            {
                _purchaseNext.Buy(null);
            }
        }

        private void BuyClickCommand()
        {
            BlockButtons(true);
            if (_purchase.CanBuy())
            {
                _purchase.Buy(null);
            }
        }

        /// <summary>
        /// Returns the first pack in list order whose TotalValue covers the need. For example, with
        /// packs of 100, 500 and 1200 and a need of 300, it returns 500. If no pack is large
        /// enough, it returns the last pack, and for an empty list it returns null.
        /// </summary>
        private ItemDiscountPurchase FindPurchase(int needValue)
        {
            ItemDiscountPurchase result = null;
            List<ItemDiscountPurchase> purchases = _popupType == UIElementType.PopupNotEnoughGems ? PurchaseStorage.Instance.GemsPurchases : PurchaseStorage.Instance.XCoinsPurchases;
            foreach (ItemDiscountPurchase itemDiscountPurchase in purchases)
            {
                if (needValue <= itemDiscountPurchase.TotalValue)
                {
                    return itemDiscountPurchase;
                }
                result = itemDiscountPurchase;
            }
            return result;
        }

        /// <summary>
        /// Drops every pack whose TotalValue is not above the chosen one, sorts the rest by Value
        /// in ascending order and returns the first. With packs of 100, 500 and 1200 and 500
        /// chosen, it returns 1200. If no pack is left, indexing [0] throws.
        /// </summary>
        private ItemDiscountPurchase FindNextPurchase(ItemDiscountPurchase needPurchase)
        {
            var purchases = _popupType == UIElementType.PopupNotEnoughGems ? PurchaseStorage.Instance.GemsPurchases : PurchaseStorage.Instance.XCoinsPurchases;
            List<ItemDiscountPurchase> lessCapacityPurchases = purchases.Where(purchase => purchase.TotalValue<= needPurchase.TotalValue).ToList();
            foreach (var lessPurchase in lessCapacityPurchases.Where(purchases.Contains))
            {
                purchases.RemoveAt(purchases.IndexOf(lessPurchase));
            }
            purchases.Sort((e1,e2)=> e1.Value - e2.Value);
            return purchases[0];
        }

        /// <summary>
        /// Always returns true. After the close, any open energy, limit or boost popup repeats its
        /// own purchase action, now that the currency has been added.
        /// </summary>
        public bool Purchase_Completed(PurchaseType purchaseType)
        {
            BlockButtons(false);
            Close();
            PopupOutOfLimit popupOutOfLimit = FindObjectOfType<PopupOutOfLimit>();
            if (popupOutOfLimit != null)
            {
                popupOutOfLimit.BuyClickCommand();
            }
            PopupBuyEnergy popupBuyEnergy = FindObjectOfType<PopupBuyEnergy>();
            if (popupBuyEnergy != null)
            {
                popupBuyEnergy.RefillEnergyClickCommand();
            }

            PopupBuyBoost bustPopup = FindObjectOfType<PopupBuyBoost>();
            if (bustPopup != null)
            {
                bustPopup.BoostPurchaseComplete();
            }
            return true;
        }

        /// <summary>
        /// The sprite name depends on the currency, and every sprite in _coinSprites gets the same
        /// one.
        /// </summary>
        private void UpdateViewContent()
        {
            switch (_popupType)
            {
                case UIElementType.PopupNotEnoughGems:
                    foreach (var sprite in _coinSprites)
                    {
                        sprite.spriteName = "gem_icon";
                    }
                    break;
                case UIElementType.PopupNotEnoughXCoins:
                    foreach (var sprite in _coinSprites)
                    {
                        sprite.spriteName = "x-coinsIcon";
                    }
                    break;
            }
        }

        /// <summary>
        /// Prints the real-money price with a dollar sign and two decimals; for example, 4.99
        /// becomes "$4.99".
        /// </summary>
        private void UpdatePrice()
        {
            _priceLabel.text = string.Format("${0:0.00}", _purchase.Price.Value);
            _priceNextLabel.text = string.Format("${0:0.00}", _purchaseNext.Price.Value);
        }

        private void UpdateDiscount()
        {
            // With a discount, the bonus is Value times Discount percent, truncated. For example,
            // 1000 at 20 gives 200. Otherwise the amount comes from FreeItemsPurchaseHelper for
            // the pack's type.
            if (_purchase.IsDiscountAvailable)
            {
                _freeItems = (int)(_purchase.Value * _purchase.Discount / 100.0f);
            }
            else
            {
                _freeItems = FreeItemsPurchaseHelper.GetFreeItemsAmount(_purchase.Type);
            }

            if (_purchaseNext.IsDiscountAvailable)
            {
                _freeItemsNext = (int)(_purchaseNext.Value * _purchaseNext.Discount / 100.0f);
            }
            else
            {
                _freeItemsNext = FreeItemsPurchaseHelper.GetFreeItemsAmount(_purchaseNext.Type);
            }

        }

        private void UpdateCount()
        {
            // Shows TotalValue, not Value, so the amount shown is the same one FindPurchase
            // compared with the need.
            _countLabel.text = Helper.ToCommaString(_purchase.TotalValue);
            _countNextLabel.text = Helper.ToCommaString(_purchaseNext.TotalValue);
        }

        public static PopupNotEnough Show(Purchase purchase)
        {
            // The shortfall is the price minus the current balance, truncated to int. For example,
            // a price of 150 gems with 40 owned gives 110. For any other currency, the value stays
            // 0 and the gems type is used.
            int value = 0;
            _popupType = UIElementType.PopupNotEnoughGems;
            switch (purchase.Price.Currency)
            {
                case Currency.Gems:
                    value = (int)(purchase.Price.Value - UserStorage.Instance.Gems.TotalValue);
                    _popupType = UIElementType.PopupNotEnoughGems;
                    break;
                case Currency.XCoins:
                    value = (int)(purchase.Price.Value - UserStorage.Instance.XCoins.TotalValue);
                    _popupType = UIElementType.PopupNotEnoughXCoins;
                    break;
            }
            PopupNotEnough popupNotEnough = UIManager.Instance.CreateNewUIElement<PopupNotEnough>(_popupType, true, true);
            popupNotEnough.Initialize(value, _popupType);
            return popupNotEnough;
        }

        /// <summary>
        /// Works like the Purchase overload but takes a bare price, and also reports which currency
        /// ran short to PlatformServices after the popup is built.
        /// </summary>
        public static PopupNotEnough Show(ItemPrice purchasePrice)
        {
            int value = 0;
            _popupType = UIElementType.PopupNotEnoughGems;
            NotEnoughType notEnoughType = NotEnoughType.Undefined;
            switch (purchasePrice.Currency)
            {
                case Currency.Gems:
                    value = (int)(purchasePrice.Value - UserStorage.Instance.Gems.TotalValue);
                    _popupType = UIElementType.PopupNotEnoughGems;
                    notEnoughType=NotEnoughType.Gems;
                    break;
                case Currency.XCoins:
                    value = (int)(purchasePrice.Value - UserStorage.Instance.XCoins.TotalValue);
                    _popupType = UIElementType.PopupNotEnoughXCoins;
                    notEnoughType = NotEnoughType.XCoins;
                    break;
            }
            PopupNotEnough popupNotEnough = UIManager.Instance.CreateNewUIElement<PopupNotEnough>(_popupType, true, true);
            popupNotEnough.Initialize(value, _popupType);
            UnitySingleton<PlatformServices.PlatformServices>.Instance.LogNotEnoughScreenPresented(notEnoughType);
            return popupNotEnough;
        }
    }
}
