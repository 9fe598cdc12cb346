using System.Globalization;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups.Shop
{
    /// <summary>
    /// One pack of a shop's currency tab: the amount it gives (with a sale's extra), its price and
    /// its buy button, whose click the shop runs as BuyPurchase. The pack is the purchase of the
    /// type set on the view; a pack the store does not offer is hidden.
    /// </summary>
    internal class PurchaseView : MonoBehaviour
    {
        [SerializeField]
        private PurchaseType _purchaseType;

        [SerializeField]
        private UILabel _valueLabel;

        [SerializeField]
        private UILabel _priceLabel;

        [SerializeField]
        public UIButton BuyButton;

        private Purchase _purchase;

        /// <summary>
        /// Shows the pack as the store has it now; runs again whenever the tab is filled.
        /// </summary>
        public void Initialize()
        {
            _purchase = PurchaseStorage.Instance.GetPurchase(_purchaseType);
            gameObject.SetActive(_purchase != null);
            if (_purchase == null)
            {
                return;
            }

            var itemPurchase = _purchase as ItemDiscountPurchase;
            _valueLabel.text = itemPurchase != null ? Helper.ToCommaString(itemPurchase.TotalValue) : string.Empty;
            // Invariant culture keeps a dot as the decimal separator whatever the device locale is.
            _priceLabel.text = "$" + _purchase.Price.Value.ToString(NumberFormatInfo.InvariantInfo);
        }

        public void BuyPurchase()
        {
            if (_purchase.CanBuy())
            {
                _purchase.Buy(null);
            }
        }
    }
}
