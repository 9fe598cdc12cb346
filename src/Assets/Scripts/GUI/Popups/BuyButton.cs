/*
 * One serializable buy button inside the boost-purchase popup, for one pack size. Init computes
 * the pack price from the unit price, count, discount and boost type, fills the labels and
 * registers the click handler in the popup's shared command dictionary. A click passes the
 * purchase to the parent popup. It then finishes the purchase, opens the not-enough popup or opens
 * a shop tab. Init must run before a click or MakeFree, since both use the purchase that Init
 * stores.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Boosts;
using Assets.Scripts.Configuration;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups.Shop;
using Assets.Scripts.Navigation;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Server.Store.Discounts;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.Shared;
using Assets.Scripts.Tutorials;
using Assets.Scripts.Tutorials.Data;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
	[Serializable]
	internal class BuyButton
	{
		private ItemDiscountPurchase _boostPurchase;
		[SerializeField] private UIButton _buttonBuy;
		private string _discountText = "% off!";
		private Dictionary<string, ICommandUI> _commands;
		[SerializeField] private UILabel _labelCount;
		[SerializeField] private UILabel _labelDiscount;
		[SerializeField] private UILabel _labelPrice;
		[SerializeField] private UISprite _logo;
		private PopupBuyBoost _parent;

		public TutorialElement TutorialElement { get; set; }

		/// <summary>
		/// Получить прямоугольную область кнопки покупки бустера.
		/// </summary>
		public Rect GetElementRect()
		{
			var camera = UnityEngine.Object.FindObjectOfType<UIRoot>().GetComponentInChildren<Camera>();

			var elementScreenPos = _buttonBuy.transform.position;
			elementScreenPos = camera.WorldToScreenPoint(elementScreenPos);

			var popupScale = _buttonBuy.GetComponentInParent<PopupBuyBoost>().GetContentScale();
			var adaptiveSize = ScreenHelper.ScaleX * popupScale.x;

			var rect = new Rect(
				elementScreenPos.x - 280 * adaptiveSize,
				elementScreenPos.y - 47 * adaptiveSize,
				560 * adaptiveSize,
				96 * adaptiveSize);

			return rect;
		}

		/// <summary>
		/// Сделать бустер бесплатным на время обучения.
		/// </summary>
		public void MakeFree()
		{
			_boostPurchase.Price = new ItemPrice(0, Currency.Gems);
			_labelDiscount.text = "Free";
		}

		private void GetText()
		{
			// Replaces the built-in "% off!" suffix with the localized one before Init writes the
			// discount label.
			_discountText = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupBuyBoostDiscount");
		}

		public void Init(int count, int discount, Dictionary<string, ICommandUI> commands, ItemDiscountPurchase boostPurchase,
			PopupBuyBoost parent)
		{
			// If a required reference is unassigned, Init stops here, so no price is set and no
			// click command is registered for this button.
			if (_buttonBuy == null || _labelCount == null || _labelPrice == null || _logo == null)
			{
				ShowError();
				return;
			}

			GetText();

			_boostPurchase = boostPurchase;
			_boostPurchase.Value = count;

			ApplyDiscount(discount);
			// The total is unit price times count, cut by the purchase's Discount after
			// ApplyDiscount has run. For example, 50 * 3 = 150, / 100f = 1.5, * (100 - 20) = 120.
			// For boosts priced per three items it becomes 40.
			var newPrice = _boostPurchase.Price.Value*_boostPurchase.Value/100f*(100 - _boostPurchase.Discount);

			var boostType = parent.GetBoostType();

			if (BoostsHelper.IsPriceForThreeItem(boostType))
			{
				newPrice /= 3;
			}

			// The float is truncated to int here, so fractional prices round down.
			_boostPurchase.Price = new ItemPrice((int) newPrice, _boostPurchase.Price.Currency);

			_commands = commands;
			_parent = parent;

			_labelCount.text = "x" + _boostPurchase.Value;
			_labelPrice.text = "x" + Helper.ToCommaString((int)newPrice);

			if (_boostPurchase.Discount > 0)
				_labelDiscount.text = _boostPurchase.Discount + _discountText;
			else
				_labelDiscount.text = string.Empty;

			UpdateCurrencyLogo(_boostPurchase.Price.Currency);
			// Dictionary.Add throws if this button's name is already a key, so Init must run once
			// per command dictionary.
			_commands.Add(_buttonBuy.name, new SimpleActionClickCommand(BuyButtonClickCommand));
		}

		/// <summary>
		/// Применить скидку к цене бустера.
		/// </summary>
		private void ApplyDiscount(int discount)
		{
			// A zero or negative discount leaves the purchase unchanged.
			if (discount <= 0)
				return;

			// The discount gets a zero-length interval at DateTime.MinValue.
			var buyDiscount = new Discount(DiscountType.Sales, discount, new TimeInterval(DateTime.MinValue, DateTime.MinValue));
			_boostPurchase.ApplyDiscount(buyDiscount);
		}

		private void BuyButtonClickCommand()
		{
			// The parent receives the purchase before the affordability check, so it holds the
			// purchase on every path.
			_parent.SetBoostPurchase(_boostPurchase);

			if (!_boostPurchase.CanBuy())
			{
				// If purchase offers exist for the price currency, the not-enough popup is shown.
				// Otherwise the shop opens on that currency's tab.
				if (IsPurchasesAvailable())
				{
					PopupNotEnough.Show(_boostPurchase.Price);
					return;
				}
				else
				{
					PlatformServices.PlatformServices.Instance.RegisterShopOpenType(ShopOpenType.PopupBuyBoost);

					var popup = UIManager.Instance.CreateNewUIElement<PopupShop>(UIElementType.PopupShop, openPopup: true);
					popup.OpenTab(GetShopTabType(), true);

					return;
				}
			}

			_parent.BoostPurchaseComplete();

			// The tutorial is told about the click only after a completed purchase.
			TutorialManager.Instance.OnElementClicked(TutorialElement);
		}

		private bool IsPurchasesAvailable()
		{
			if (_boostPurchase.Price.Currency == Currency.Gems)
				return PurchaseStorage.Instance.GemsPurchases.Count > 0;

			if (_boostPurchase.Price.Currency == Currency.XCoins)
				return PurchaseStorage.Instance.XCoinsPurchases.Count > 0;

			// Currencies other than gems and XCoins count as available.
			return true;
		}

		private ShopTabType GetShopTabType()
		{
			if (_boostPurchase.Price.Currency == Currency.Gems)
				return ShopTabType.Gems;

			// Any currency other than gems maps to the XCoins tab.
			return ShopTabType.XCoins;
		}

		private void ShowError()
		{
			Debug.LogError(
				"PopupBuyBoost Error! Необходимо установить все сериализуемые поля в объектах BuyButton!");
		}

		private void UpdateCurrencyLogo(Currency currency)
		{
			// Other currencies leave the sprite as it is.
			if (currency == Currency.Gems)
			{
				_logo.spriteName = Strings.CurrencyIcons[Currency.Gems];
			}
			else if (currency == Currency.XCoins)
			{
				_logo.spriteName = Strings.CurrencyIcons[Currency.XCoins];
			}
		}
	}
}
