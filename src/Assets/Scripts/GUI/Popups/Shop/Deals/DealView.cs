/*
 * Shows the currently available packaged deal in the shop. It fetches the package from
 * PackagedDealsStorage, starts a sale countdown, and fills the currency, no-ads and boost offer
 * widgets from the purchase's offer list, or shows a no-deals layer when nothing is available.
 * Initialize is the entry point, and it reruns whenever the storage raises Updated or the
 * countdown ends. UpdateView then runs four steps in a fixed order: classify the offers into
 * flags, fill the widgets, toggle the boost layers, and compute a crossed-out reference price for
 * certain purchase types. The flags and the chosen boost slot array are the state those steps
 * share.
 */
using Assets.Scripts.Boosts;
using Assets.Scripts.Configuration;
using Assets.Scripts.GUI.Popups.Shop.Deals.Offers;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Server.PackagedDeals;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Server.Store.Discounts;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.Shared;

using System;
using System.Collections.Generic;
using System.Globalization;


using UnityEngine;

namespace Assets.Scripts.GUI.Popups.Shop.Deals
{
    internal class DealView : MonoBehaviour
    {
        [SerializeField]
        private UILabel _labelNoDeals;

        [SerializeField]
        private UILabel _saleLabel;

        [SerializeField]
        private UISprite _UITimer;

        [SerializeField]
        private SaleTimerView _saleTimer;

        [SerializeField]
        public UIButton BuyButton;

        [SerializeField]
        private GameCurrencyOffer _xCoinsOffer;

        [SerializeField]
        private GameCurrencyOffer _gemsOffer;

        [SerializeField]
        private BaseOffer _noAdsOffer;

        /// <summary>
        /// Boost slots for the layout used together with gems or coins; UpdateOffersState toggles
        /// only the parent of element 0.
        /// </summary>
        [SerializeField]
        private BoostOffer[] _boostOffersMultiple;

        /// <summary>
        /// Boost slots for the boosts-only layout, chosen when the deal has no gems or coins.
        /// </summary>
        [SerializeField]
        private BoostOffer[] _boostOffersSingle;

        [SerializeField]
        private UILabel _priceLabel;

        [SerializeField]
        private GameObject _layerNoDeals;

        [SerializeField]
        private GameObject _layerBoosts;

        [SerializeField]
        private GameObject _layerPlus;

        [SerializeField]
        private GameObject _layerContent;

        [SerializeField]
        private UILabel _actualPriceLabel;

        [SerializeField]
        private UILabel _forJustLabel;

        [SerializeField]
        private UILabel _actualPriceLabelLine;

        [SerializeField]
        private UIGrid _offersContainer;

        [SerializeField]
        private UISprite exclusiveSingle;

        [SerializeField]
        private UISprite exclusiveMultple;

        [SerializeField]
        private UILabel _exclusiveSingleLabel;

        [SerializeField]
        private UILabel _exclusiveMultpleLabel;

        [SerializeField]
        private GameObject _layerChristmasDeal;

        /// <summary>
        /// Purchase of the last package found; a later Initialize that finds no package does not
        /// clear it.
        /// </summary>
        private DealPurchase _dealPurchase;

        private PackagedDeal _package;

        /// <summary>
        /// Reference price shown beside the real price, recomputed by UpdateActualPrice.
        /// </summary>
        private float _actualPriceValue;

        /// <summary>
        /// Set by UpdateOffersState: true when at least one offer is one of the six boost types.
        /// </summary>
        private bool isBoostActive;

        /// <summary>
        /// Set by UpdateOffersState: true when the deal contains gems or coins; a NoAds offer alone
        /// leaves it false.
        /// </summary>
        private bool isDealActive;

        /// <summary>
        /// Points at either _boostOffersSingle or _boostOffersMultiple, as picked by
        /// UpdateOffersState; HideOffers and UpdateOffersViews read it, so it must be set before
        /// they run.
        /// </summary>
        private BoostOffer[] _boostOffers;

        /// <summary>
        /// Both exclusive-offer labels get the same key because UpdateOffersState shows only one of
        /// the two badges at a time.
        /// </summary>
        private void GetText()
        {
            _saleLabel.text = LocalizationManager.Instance.GetTextValue("KeyPopupShopSaleLabel");
            _labelNoDeals.text = LocalizationManager.Instance.GetTextValue("KeyPopupShopLabelNoDeals");

            _exclusiveMultpleLabel.text = LocalizationManager.Instance.GetTextValue("KeyPopupShopExclusiveOffer");
            _exclusiveSingleLabel.text = LocalizationManager.Instance.GetTextValue("KeyPopupShopExclusiveOffer");
        }

        /// <summary>
        /// Subscribing in Awake and unsubscribing in OnDestroy ties the handler to this object's
        /// lifetime, so the storage singleton does not keep calling into a destroyed view.
        /// </summary>
        private void Awake()
        {
            PackagedDealsStorage.Instance.Updated += PackagedDealsStorage_Updated;
        }

        private void OnDestroy()
        {
            PackagedDealsStorage.Instance.Updated -= PackagedDealsStorage_Updated;
        }

        /// <summary>
        /// Any change in the stored deals rebuilds the whole view through Initialize.
        /// </summary>
        private void PackagedDealsStorage_Updated()
        {
            Initialize();
        }

        /// <summary>
        /// Picks the available package and switches between the content and no-deals layers. It
        /// starts the countdown with SaleTimeEnd as the callback, and then lays out the currency
        /// offers for holiday or Easter deals.
        /// </summary>
        public void Initialize()
        {
            _package = PackagedDealsStorage.Instance.GetAvailablePackage();
            DebugLogger.Log("DealView: package available");
            if (_package != null)
            {
                _layerNoDeals.SetActive(false);
                _layerContent.SetActive(true);

                _UITimer.gameObject.SetActive(true);
                _saleTimer.SetActive(true);
                // When ActiveTime runs out, SaleTimeEnd calls Initialize again, which shows
                // whatever package is then available or the no-deals layer.
                _saleTimer.Initialze(_package.ActiveTime, SaleTimeEnd);
                _saleLabel.gameObject.SetActive(true);

                _dealPurchase = _package.Purchase;
                DebugLogger.Log("DealView: Purchase " + _dealPurchase.ConvertToJSON( ));

                UpdateView();
            }
            else
            {
                _layerNoDeals.SetActive(true);
                _layerContent.SetActive(false);

                _saleTimer.SetActive(false);
                _UITimer.gameObject.SetActive(false);
                _saleLabel.gameObject.SetActive(false);
            }

            // Holiday and Easter deals put both currency offers at the fixed local point (0,
            // -222), and the grid is disabled rather than repositioned so those coordinates stay
            // in place; for other deals the grid lays its children out again.
            if (_dealPurchase != null
                && (_dealPurchase.Type == PurchaseType.HolidayDeal
                    || _dealPurchase.Type == PurchaseType.EasterDeal))
            {
                _gemsOffer.SetPositionY(-222);
                _gemsOffer.SetPositionX(0);
                _xCoinsOffer.SetPositionY(-222);
                _xCoinsOffer.SetPositionX(0);

                _offersContainer.enabled = false;
            }
            else
            {
                _offersContainer.enabled = true;
                _offersContainer.Reposition();
            }

            GetText();
        }

        /// <summary>
        /// Countdown callback; rebuilding the view picks up whatever package is available once the
        /// current one expires.
        /// </summary>
        private void SaleTimeEnd()
        {
            Initialize();
        }

        /// <summary>
        /// Order matters here. UpdateOffersState sets the flags and the _boostOffers array that the
        /// next calls read. The price uses the invariant culture so the decimal separator is a dot,
        /// e.g. 4.99 shows as $4.99.
        /// </summary>
        private void UpdateView()
        {
          UpdateOffersState();
          UpdateOffersViews();
          UpdateOffersPositions();
          UpdateActualPrice();
          _priceLabel.text = "$" + _dealPurchase.Price.Value.ToString(NumberFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// Classifies the offers into two flags and chooses the boost layout. With no gems or
        /// coins, the single-layout boost group and its exclusive badge are used; otherwise the
        /// multiple-layout group and badge are used. The chosen group is shown only if some boost
        /// exists.
        /// </summary>
        private void UpdateOffersState()
        {
            isBoostActive = false;
            isDealActive = false;

            //NOTE checking if there is a boost available in the deal, needed for offers arrangement
            foreach (KeyValuePair<DealOfferType, int> kvp in _dealPurchase.Offers)
            {
                switch (kvp.Key)
                {
                    case DealOfferType.Gems:
                    case DealOfferType.XCoins:
                        isDealActive = true;
                        break;
                    case DealOfferType.BoostBomb:
                    case DealOfferType.BoostArrow:
                    case DealOfferType.BoostPrism:
                    case DealOfferType.BoostFeedDragonling:
                    case DealOfferType.BoostOpenPrison:
                    case DealOfferType.BoostClearDragon:
                        isBoostActive = true;
                        break;
                }
            }

            if (!isDealActive)
            {
                //NOTE Only boosts
                _boostOffersMultiple[0].transform.parent.gameObject.SetActive(false);
                _boostOffersSingle[0].transform.parent.gameObject.SetActive(isBoostActive);
                _boostOffers = _boostOffersSingle;

                exclusiveSingle.gameObject.SetActive(true);
                exclusiveMultple.gameObject.SetActive(false);
            }
            else
            {
                _boostOffersMultiple[0].transform.parent.gameObject.SetActive(isBoostActive);
                _boostOffersSingle[0].transform.parent.gameObject.SetActive(false);
                _boostOffers = _boostOffersMultiple;

                exclusiveMultple.gameObject.SetActive(true);
                exclusiveSingle.gameObject.SetActive(false);
            }
        }


        /// <summary>
        /// Shows a crossed-out reference price for the four Lil packs, which use fixed values, and
        /// for holiday and Easter deals, which derive it from the discount. Other types hide the
        /// reference label. The holiday layer is hidden first so it stays on only for those two
        /// deal types.
        /// </summary>
        private void UpdateActualPrice()
        {
          _layerChristmasDeal.gameObject.SetActive(false);

            if (NeedUpdateActualPrice())
            {
                var type = _dealPurchase.Type;
                if (type == PurchaseType.HolidayDeal
                  || type == PurchaseType.EasterDeal)
                {
                    var discountType = DiscountType.Undefined;
                    if (type == PurchaseType.HolidayDeal)
                    {
                        discountType = DiscountType.HolidayDeal;
                    }
                    if (type == PurchaseType.EasterDeal)
                    {
                        discountType = DiscountType.EasterDeal;
                    }

                    var holidayDiscount = PurchaseStorage.Instance.GetDiscount(discountType);
                    // Undoes a percentage discount: a price of 4.99 with a discount of 50 gives
                    // 4.99 * 100 / 50 = 9.98.
                    _actualPriceValue = _dealPurchase.Price.Value * 100f / (100f - holidayDiscount.Value);

                  // Any non-zero fraction is rounded to a .99 ending. Continuing the example, 9.98
                  // yields non-zero cents, so the value becomes 9 + 0.99 = 9.99; a whole result
                  // such as 10 has cents 0 and stays 10.
                  int cents = (int)((_actualPriceValue * 100f) % 100);
                  if (cents != 0)
                  {
                    _actualPriceValue = (int)_actualPriceValue + 0.99f;
                  }

                  _layerChristmasDeal.gameObject.SetActive(true);
                }
                else
                {
                  // NeedUpdateActualPrice limits this branch to the four Lil packs, which all have
                  // fixed values in GetActualPriceByType.
                  _actualPriceValue = GetActualPriceByType(type);
                }

                _forJustLabel.text = LocalizationManager.Instance.GetTextValue("KeyPopupShopLabelActualPrice");
                _actualPriceLabel.text = string.Format("${0}", _actualPriceValue);

                DebugLogger.Log(_actualPriceLabel.printedSize);
                DebugLogger.Log(_actualPriceLabel.relativeSize);
                DebugLogger.Log(_actualPriceLabel.width);

                _actualPriceLabel.enabled = true;
                _forJustLabel.enabled = true;
                _actualPriceLabelLine.text = string.Empty;
                // Fills the separate line label with a struck-through run of spaces sized from the
                // price text.
                _actualPriceLabelLine.text = GetTextLine(_actualPriceLabel.text);
                _actualPriceLabelLine.enabled = true;
            }
            else
            {
                _actualPriceLabel.enabled = false;
                _forJustLabel.enabled = true;
                _actualPriceLabelLine.enabled = false;
            }
        }

        /// <summary>
        /// Builds an NGUI strike-through run of spaces about as wide as the price: two spaces per
        /// non-dot character, plus one space if any dot exists. For "$9.99", length 5 with one dot
        /// leaves 4 characters, so the result is 8 spaces plus 1, wrapped in [s] and [/s].
        /// </summary>
        private string GetTextLine(string priceText)
        {
            int priceTextLength = priceText.Length;
            int countDots = priceTextLength - priceText.Replace(".", string.Empty).Length;
            priceTextLength -= countDots;
            string actualPriceLabelLineText = "[s]";
            for (int i = 0; i < priceTextLength; i++)
            {
                actualPriceLabelLineText += "  ";
            }
            if (countDots > 0)
            {
                actualPriceLabelLineText += " ";
            }
            actualPriceLabelLineText += "[/s]";
            return actualPriceLabelLineText;
        }
        
        /// <summary>
        /// Fixed reference prices for the Lil packs; any other type returns 0.
        /// </summary>
        private float GetActualPriceByType( PurchaseType type )
        {
          switch ( type )
          {
            case PurchaseType.LilStarterPack1:
              return 3f;

            case PurchaseType.LilStarterPack3:
              return 6f;
                
              case PurchaseType.LilFunPack2:
                  return 5.5f;

              case PurchaseType.LilFunPack3:
                  return 8f;
          }

          return 0f;
        }

        /// <summary>
        /// True for the six purchase types that show a reference price.
        /// </summary>
        private bool NeedUpdateActualPrice()
        {
          PurchaseType type = _dealPurchase.Type;
          return type == PurchaseType.LilStarterPack1
            || type == PurchaseType.LilStarterPack3
            || type == PurchaseType.LilFunPack2
            || type == PurchaseType.LilFunPack3
            || type == PurchaseType.HolidayDeal
            || type == PurchaseType.EasterDeal;
        }

        /// <summary>
        /// Only the layout with gems or coins uses the separate boost and plus layers: both are
        /// shown when boosts exist and hidden otherwise. Boosts-only deals return early and leave
        /// these layers as they were.
        /// </summary>
        private void UpdateOffersPositions()
        {
            if (!isDealActive)
            {
                return;
            }

            if (!isBoostActive)
            {
                _layerBoosts.SetActive(false);
                _layerPlus.SetActive(false);
            }
            else
            {
                _layerBoosts.SetActive(true);
                _layerPlus.SetActive(true);
            }
        }

        /// <summary>
        /// Hides every widget, then enables one per offer. Boosts fill the _boostOffers slots in
        /// the order the offer collection enumerates. A boost whose type maps to Unknown takes no
        /// slot, and boosts beyond the slot count are not shown.
        /// </summary>
        private void UpdateOffersViews()
        {
            HideOffers();
            int index = 0;

            foreach (KeyValuePair<DealOfferType, int> kvp in _dealPurchase.Offers)
            {
                switch (kvp.Key)
                {
                    case DealOfferType.XCoins:
                        _xCoinsOffer.Initialize(kvp.Value);
                        break;
                    case DealOfferType.Gems:
                        _gemsOffer.Initialize(kvp.Value);
                        break;
                    case DealOfferType.NoAds:
                        _noAdsOffer.Initialize(kvp.Value);
                        break;
                    default:
                        if (index < _boostOffers.Length)
                        {
                            var boostType = BoostsHelper.GetBoostType(kvp.Key);
                            if (boostType != Boosts.BoostType.Unknown)
                            {
                                _boostOffers[index].Initialize(boostType, kvp.Value);
                                index++;
                            }
                        }

                        break;
                }
            }
        }

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }
        
        /// <summary>
        /// Resets the currency, no-ads and current boost slots; the other layout's slots are not
        /// touched here, but UpdateOffersState has already deactivated their parent.
        /// </summary>
        private void HideOffers()
        {
            _gemsOffer.SetActive(false);
            _xCoinsOffer.SetActive(false);
            _noAdsOffer.SetActive(false);

            foreach (var BoostOffer in _boostOffers)
            {
                BoostOffer.SetActive(false);
            }
        }

        /// <summary>
        /// Requires Initialize to have found a package first, since it buys the stored purchase.
        /// </summary>
        public void BuyDealPurchase()
        {
            _dealPurchase.Buy(null);
        }
    }
}
