/*
 * Connects the base handler to Google Play billing: Initialize builds the items and product ids,
 * subscribes to the plugin's manager events and starts the plugin, whose billingSupported answer
 * sets _isInitiated. A purchase starts with purchaseProduct; success and failure come back through
 * the manager events and end in OnPurchaseReceived. A used-up purchase is consumed before
 * OnPurchaseReceived runs, with its transaction data held in a field until the consume answer. A
 * restore queries the inventory, and a flag marks that answer as a restore's.
 */
using System.Collections.Generic;
using Assets.Scripts.InApps.Items;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.Shared;
using Prime31;

namespace Assets.Scripts.InApps.Handlers
{
    /// <summary>
    /// Google Play billing through Prime31's plugin. A paid purchase that is used up (gems,
    /// X-coins, deals) is consumed first, so that it can be bought again; a purchase kept for good
    /// (no ads) comes back when purchases are restored. Paid purchases go to the purchase validator.
    /// </summary>
    class GooglePlayHandler : AbstractInAppHandler
    {
        private const string PublicKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

        private GooglePlayInAppSuccessTransactionData _consumedTransactionData;
        private bool _isRestoring;

        public GooglePlayHandler()
        {
        }

        /// <summary>
        /// The billing answers come through the plugin's manager events, subscribed once here.
        /// </summary>
        public override void Initialize(Dictionary<PurchaseType, Purchase> purchases)
        {
            InitInAppsStorage(purchases);
            InitIdentifiersStorage();

            // Once billing is reported supported, a repeat call only rebuilds the items and ids,
            // without subscribing again.
            if (_isInitiated)
                return;

            GoogleIABManager.billingSupportedEvent += BillingSupported;
            GoogleIABManager.queryInventorySucceededEvent += QueryInventorySucceeded;
            GoogleIABManager.purchaseSucceededEvent += PurchaseSucceeded;
            GoogleIABManager.purchaseFailedEvent += PurchaseFailed;
            GoogleIABManager.consumePurchaseSucceededEvent += ConsumePurchaseSucceeded;
            GoogleIABManager.consumePurchaseFailedEvent += ConsumePurchaseFailed;
            GoogleIAB.init(PublicKey);
        }

        protected override void StartPurchase()
        {
            GoogleIAB.purchaseProduct(CurrentInApp.Id);
        }

        public override void CancelPurchases()
        {
            // Only a waiting purchase is cancelled; OnPurchaseReceived clears CurrentInApp, so a
            // later plugin answer for it finds no item and is dropped.
            if (CurrentInApp != null)
            {
                OnPurchaseReceived(null, "Purchase cancelled", false);
            }
        }

        /// <summary>
        /// Asks the store for the purchases the account owns; those kept for good are given back.
        /// </summary>
        public override void RestoreInAppPurchases()
        {
            if (!_isInitiated)
            {
                OnRestoreFinish(false);
                return;
            }

            // Inventory answers are ignored unless this flag is set, and the flag is cleared on
            // the first answer.
            _isRestoring = true;
            GoogleIAB.queryInventory(Identifiers);
        }

        private void BillingSupported()
        {
            DebugLogger.Log("Google Play billing supported");
            _isInitiated = true;
        }

        private void QueryInventorySucceeded(List<GooglePurchase> purchases)
        {
            if (!_isRestoring)
                return;

            _isRestoring = false;
            foreach (GooglePurchase purchase in purchases)
            {
                BaseInApp inApp = GetInApp(purchase.productId);
                // Consumable items are skipped, so their content is not handed out again by a
                // restore.
                if (inApp != null && inApp.SpecificType == PurchaseSpecificType.NonConsumable)
                {
                    OnPurchaseRestored(purchase.productId, CreateTransactionData(purchase));
                }
            }
            OnRestoreFinish(true);
        }

        private void PurchaseSucceeded(GooglePurchase purchase)
        {
            if (CurrentInApp == null)
                return;

            // A consumable's transaction data waits in _consumedTransactionData, and its item gets
            // nothing until the consume succeeds.
            if (CurrentInApp.SpecificType == PurchaseSpecificType.Consumable)
            {
                _consumedTransactionData = CreateTransactionData(purchase);
                GoogleIAB.consumeProduct(purchase.productId);
            }
            else
            {
                // needValidation true makes the base send the receipt and signature to the
                // purchase validator after the item is handled.
                OnPurchaseReceived(CreateTransactionData(purchase), null, true);
            }
        }

        private void PurchaseFailed(string error)
        {
            OnPurchaseReceived(null, error, false);
        }

        private void ConsumePurchaseSucceeded(GooglePurchase purchase)
        {
            // The held data is read and cleared before the answer is handed on, so a later consume
            // answer cannot reuse it.
            GooglePlayInAppSuccessTransactionData transactionData = _consumedTransactionData;
            _consumedTransactionData = null;
            OnPurchaseReceived(transactionData, null, true);
        }

        private void ConsumePurchaseFailed(string error)
        {
            // A failed consume reports the purchase failed with the plugin's error and drops the
            // held data.
            _consumedTransactionData = null;
            OnPurchaseReceived(null, error, false);
        }

        /// <summary>
        /// The order id becomes the transaction id used in the logs and statistics; the original
        /// JSON and the signature are what the validator gets.
        /// </summary>
        private static GooglePlayInAppSuccessTransactionData CreateTransactionData(GooglePurchase purchase)
        {
            GooglePlayInAppSuccessTransactionData transactionData = new GooglePlayInAppSuccessTransactionData();
            transactionData.TransactionId = purchase.orderId;
            transactionData.Receipt = purchase.originalJson;
            transactionData.Signature = purchase.signature;
            transactionData.PurchaseToken = purchase.purchaseToken;
            return transactionData;
        }
    }
}
