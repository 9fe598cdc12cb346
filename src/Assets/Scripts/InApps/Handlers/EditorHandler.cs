/*
 * Simulates the store inside the editor. A purchase request at once reports a successful empty
 * transaction through the base handler, restoring buys the banner-removal purchase directly, and
 * cancelling only logs. Initialize sets the initiated flag and fills the in-app and identifier
 * storages, and it has to run before any purchase can resolve.
 */
using UnityEngine;
using System.Collections.Generic;

using Assets.Scripts.Server.Store;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.Shared;
using Assets.Scripts.InApps.Items;

namespace Assets.Scripts.InApps.Handlers
{
    class EditorHandler : AbstractInAppHandler
    {
        public EditorHandler()
        {
        }

        protected override void StartPurchase()
        {
            DebugLogger.Log("StartPurchase");
            // The default transaction data carries an empty TransactionId and Restored set to
            // false.
            OnPurchaseReceived(new InAppSuccessTransactionData(), null, false);
        }

        public override void CancelPurchases()
        {
            DebugLogger.Log("CancelPurchases");
        }

        public override void Initialize(Dictionary<PurchaseType, Purchase> purchases)
        {
            _isInitiated = true;
            InitInAppsStorage(purchases);
            InitIdentifiersStorage();
            DebugLogger.Log("Initialize Editor InAppHandler");
        }

        public override void RestoreInAppPurchases() 
        {
            PurchaseStorage.Instance.GetPurchase(PurchaseType.RemoveBannerAds).Buy(null);
            OnRestoreFinish(true);
        }

    }
}
