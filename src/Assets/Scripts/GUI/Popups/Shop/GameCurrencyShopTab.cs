/*
 * Runs the currency tab of the shop. Initialize refreshes every purchase view, then shows a sale
 * label and countdown while a Sales discount is available and hides them otherwise. When the sale
 * appears or disappears, the views shift down or back up by ItemsPositionDelta, and _saleDiscount
 * records which state the layout is in. The end of the countdown calls Initialize again, which
 * undoes the shift once the discount is gone.
 */
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Server.Store.Discounts;



using UnityEngine;

namespace Assets.Scripts.GUI.Popups.Shop
{
    internal class GameCurrencyShopTab : MonoBehaviour
    {
        /// <summary>
        /// Vertical offset, in local units, applied to all purchase views while a sale is shown.
        /// </summary>
        private const int ItemsPositionDelta = 14;

        [SerializeField]
        private PurchaseView[] _purchaseViews;

        [SerializeField]
        private UILabel _saleLabel;

        [SerializeField]
        private SaleTimerView _saleTimer;

        [SerializeField]
        private UISprite _UITimer;

        /// <summary>
        /// Non-null while the views are shifted; checking it keeps repeated Initialize calls from
        /// shifting twice. For example, a view at y 100 moves to 86 when a sale starts and returns
        /// to 100 when it ends.
        /// </summary>
        private Discount _saleDiscount;

        public PurchaseView[] PurchaseViews

        {
            get { return _purchaseViews; }
        }

        private void GetText()
        {
            _saleLabel.text = LocalizationManager.Instance.GetTextValue("KeyPopupShopSaleLabel");
        }

        public void Initialize()
        {
            foreach (var purchaseView in _purchaseViews)
            {
                purchaseView.Initialize();
            }

            GetText();

            var saleDiscount = PurchaseStorage.Instance.GetDiscount(DiscountType.Sales);

            if (saleDiscount != null && saleDiscount.IsDiscountAvailable)
            {
                _saleLabel.gameObject.SetActive(true);
                _saleTimer.Initialze(saleDiscount.DiscountTime, SaleTimeEnd);
                _saleTimer.SetActive(true);
                _UITimer.gameObject.SetActive(true);
                if (this._saleDiscount == null)
                {
                    UpdatePurchaseViewsPositions(-ItemsPositionDelta);
                }

                this._saleDiscount = saleDiscount;
            }
            else
            {
                _saleLabel.gameObject.SetActive(false);
                _saleTimer.SetActive(false);
                _UITimer.gameObject.SetActive(false);
                if (this._saleDiscount != null)
                {
                    UpdatePurchaseViewsPositions(ItemsPositionDelta);
                }

                this._saleDiscount = null;
            }
        }

        private void SaleTimeEnd()
        {
            Initialize();
        }

        private void UpdatePurchaseViewsPositions(int deltaY)
        {
            foreach (var purchaseView in _purchaseViews)
            {
                purchaseView.transform.localPosition = new Vector3(purchaseView.transform.localPosition.x, purchaseView.transform.localPosition.y +deltaY, purchaseView.transform.localPosition.z);
            }
        }

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }
    }
}
