// Stand-in for Prime31's Google Play billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase):
// billing starts as supported, but every purchase answers unpaid (purchaseFailedEvent) unless a
// test has paid for that product first. A paid purchase is owned until it is consumed; the
// inventory lists the owned purchases. Every answer comes at once, through the manager's events.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class GooglePurchase
    {
        public string productId;
        public string orderId;
        public string purchaseToken;
        public string originalJson;
        public string signature;
    }

    public static class GoogleIABManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<List<GooglePurchase>> queryInventorySucceededEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string> purchaseFailedEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void OnBillingSupported()
        {
            if (billingSupportedEvent != null) billingSupportedEvent();
        }

        internal static void OnQueryInventorySucceeded(List<GooglePurchase> purchases)
        {
            if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases);
        }

        internal static void OnPurchaseSucceeded(GooglePurchase purchase)
        {
            if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
        }

        internal static void OnPurchaseFailed(string error)
        {
            if (purchaseFailedEvent != null) purchaseFailedEvent(error);
        }

        internal static void OnConsumePurchaseSucceeded(GooglePurchase purchase)
        {
            if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase);
        }

        internal static void OnConsumePurchaseFailed(string error)
        {
            if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error);
        }

        internal static void Reset()
        {
            billingSupportedEvent = null;
            queryInventorySucceededEvent = null;
            purchaseSucceededEvent = null;
            purchaseFailedEvent = null;
            consumePurchaseSucceededEvent = null;
            consumePurchaseFailedEvent = null;
        }
    }

    public static class GoogleIAB
    {
        public const string UnpaidError = "Purchase not paid";

        private static readonly HashSet<string> _paidProducts = new HashSet<string>();
        private static readonly List<GooglePurchase> _owned = new List<GooglePurchase>();
        private static readonly List<string> _asked = new List<string>();
        private static int _orderNumber;

        public static void init(string publicKey)
        {
            Debug.Log("GoogleIAB: init");
            // The public key is ignored, and billing is reported as supported at once, whereas
            // Google Play billing answers only after its service connects and can report billing
            // as unsupported.
            GoogleIABManager.OnBillingSupported();
        }

        public static void queryInventory(string[] skus)
        {
            GoogleIABManager.OnQueryInventorySucceeded(_owned.FindAll(purchase => Array.IndexOf(skus, purchase.productId) >= 0));
        }

        public static void purchaseProduct(string sku)
        {
            _asked.Add(sku);
            // Each StandInPayNext call pays for one purchase, because Remove uses it up. A product
            // that is already owned and not consumed is bought again here, whereas Google Play
            // refuses it as already owned.
            if (!_paidProducts.Remove(sku))
            {
                Debug.Log("GoogleIAB: purchase of " + sku + " asked; not paid");
                GoogleIABManager.OnPurchaseFailed(UnpaidError);
                return;
            }

            GooglePurchase purchase = StandInOwn(sku);
            Debug.Log("GoogleIAB: purchase of " + sku + " paid, order " + purchase.orderId);
            GoogleIABManager.OnPurchaseSucceeded(purchase);
        }

        public static void consumeProduct(string sku)
        {
            // Consumes the earliest owned purchase of that product, since StandInOwn appends
            // purchases in order.
            GooglePurchase purchase = _owned.Find(owned => owned.productId == sku);
            if (purchase == null)
            {
                GoogleIABManager.OnConsumePurchaseFailed("Item not owned: " + sku);
                return;
            }

            _owned.Remove(purchase);
            GoogleIABManager.OnConsumePurchaseSucceeded(purchase);
        }

        #region stand-in

        /// <summary>
        /// The player pays for the next purchase of this product.
        /// </summary>
        public static void StandInPayNext(string sku)
        {
            _paidProducts.Add(sku);
        }

        /// <summary>
        /// The account owns a purchase of this product, as after a purchase on another device.
        /// </summary>
        public static GooglePurchase StandInOwn(string sku)
        {
            _orderNumber++;
            string orderId = "GPA.0000-" + _orderNumber;
            GooglePurchase purchase = new GooglePurchase
            {
                productId = sku,
                orderId = orderId,
                purchaseToken = "token-" + _orderNumber,
                originalJson = "{\"orderId\":\"" + orderId + "\",\"productId\":\"" + sku + "\"}",
                signature = "signature-" + _orderNumber
            };
            _owned.Add(purchase);
            return purchase;
        }

        /// <summary>
        /// The products whose purchase was asked, in order.
        /// </summary>
        public static IList<string> StandInAsked { get { return _asked; } }

        public static void StandInReset()
        {
            _paidProducts.Clear();
            _owned.Clear();
            _asked.Clear();
            GoogleIABManager.Reset();
        }

        #endregion
    }
}
