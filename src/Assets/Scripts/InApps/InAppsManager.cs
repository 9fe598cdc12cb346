using System;
using System.Collections.Generic;
using Assets.Scripts.InApps.Handlers;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.Shared;

namespace Assets.Scripts.InApps
{
    /// <summary>
    /// The in-app store: purchases paid in dollars go through the billing service of the platform
    /// (Google Play here), which starts with the store's purchases on first use; a purchase's Buy
    /// asks it for the payment. It also restores the purchases kept for good and reports the
    /// purchases that the validation server turns down.
    /// </summary>
    public class InAppsManager : UnitySingleton<InAppsManager>
    {
        private AbstractInAppHandler _handler;
        private Action<bool> _purchaseFinished;
        private bool _isInitialized;

        /// <summary>
        /// Raised when restoring purchases ends: true when the store answered.
        /// </summary>
        public event Action<bool> RestoreFinish;

        protected override void LateAwake()
        {
            _handler = new GooglePlayHandler();
            _handler.PurchaseFinished += OnPurchaseFinished;
            _handler.RestoreFinished += OnRestoreFinish;
            PurchaseValidator.Instance.ValidationDone += OnValidationDone;
        }

        /// <summary>
        /// Asks the billing service to pay for the purchase. purchaseFinished gets true once it is
        /// paid and its in-app item has handed out what it gives, false when it is not paid.
        /// </summary>
        public void BuyInApp(Purchase purchase, Action<bool> purchaseFinished)
        {
            Initialize();
            _purchaseFinished = purchaseFinished;
            _handler.Purchase(purchase);
        }

        public PurchaseType GetPurchaseTypeById(string productId)
        {
            Initialize();
            return _handler.GetPurchaseTypeById(productId);
        }

        public void RestoreInAppPurchases()
        {
            Initialize();
            _handler.RestoreInAppPurchases();
        }

        /// <summary>
        /// On first use the billing service starts with every purchase of the store.
        /// </summary>
        private void Initialize()
        {
            if (_isInitialized)
                return;

            _isInitialized = true;
            Dictionary<PurchaseType, Purchase> purchases = new Dictionary<PurchaseType, Purchase>();
            foreach (PurchaseType purchaseType in Enum.GetValues(typeof(PurchaseType)))
            {
                Purchase purchase = PurchaseStorage.Instance.GetPurchase(purchaseType);
                if (purchase != null)
                {
                    purchases[purchaseType] = purchase;
                }
            }
            _handler.Initialize(purchases);
        }

        private void OnPurchaseFinished(bool paid)
        {
            Action<bool> purchaseFinished = _purchaseFinished;
            _purchaseFinished = null;
            if (purchaseFinished != null)
                purchaseFinished(paid);
        }

        private void OnRestoreFinish(bool result)
        {
            if (RestoreFinish != null)
                RestoreFinish(result);
        }

        /// <summary>
        /// info is the transaction id the validation server read from the purchase.
        /// </summary>
        private void OnValidationDone(string sku, string info, bool result)
        {
            if (!result)
            {
                PlatformServices.PlatformServices.Instance.LogVerificationFailedEvent(sku, info);
            }
        }
    }
}
