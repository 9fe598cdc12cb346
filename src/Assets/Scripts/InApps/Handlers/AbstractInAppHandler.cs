using System;
using System.Collections.Generic;
using Assets.Scripts.InApps.Items;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Server;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.Shared;

namespace Assets.Scripts.InApps.Handlers
{
    /// <summary>
    /// The base of the billing services that InAppsManager selects. It keeps the in-app items of
    /// the purchases paid in dollars, by product id, starts the purchase of one at a time, and
    /// hands the answer to the item: OnPurchaseSuccess for a paid purchase, OnPurchaseFail
    /// otherwise. A subclass asks its store in StartPurchase and answers through
    /// OnPurchaseReceived.
    /// </summary>
    public abstract class AbstractInAppHandler
    {
        protected bool _isInitiated;

        private readonly Dictionary<string, BaseInApp> _inApps = new Dictionary<string, BaseInApp>();
        private readonly Dictionary<string, PurchaseType> _purchaseTypes = new Dictionary<string, PurchaseType>();

        /// <summary>
        /// Raised after the item has handled the answer: true when paid.
        /// </summary>
        public event Action<bool> PurchaseFinished;
        public event Action<bool> RestoreFinished;

        public bool IsInitiated
        {
            get { return _isInitiated; }
        }

        /// <summary>
        /// The item being bought, from Purchase until the answer.
        /// </summary>
        protected BaseInApp CurrentInApp { get; private set; }

        /// <summary>
        /// The product ids of every item, as the store knows them.
        /// </summary>
        protected string[] Identifiers { get; private set; }

        public abstract void Initialize(Dictionary<PurchaseType, Purchase> purchases);
        public abstract void CancelPurchases();
        public abstract void RestoreInAppPurchases();
        protected abstract void StartPurchase();

        /// <summary>
        /// Buys the item of this purchase, made now if the purchase is new here (a deal from the
        /// server). Before the billing service is up, while another purchase waits for its answer,
        /// or for a purchase not paid in dollars, the purchase fails at once.
        /// </summary>
        public void Purchase(Purchase purchase)
        {
            BaseInApp inApp = GetInApp(purchase.ProductId) ?? AddInApp(purchase.Type, purchase);
            if (!_isInitiated || CurrentInApp != null || inApp == null)
            {
                DebugLogger.Log("InApp purchase of " + purchase.ProductId + " not started");
                if (inApp != null && CurrentInApp == null)
                {
                    inApp.OnPurchaseFail();
                }
                OnPurchaseFinished(false);
                return;
            }

            CurrentInApp = inApp;
            StartPurchase();
        }

        /// <summary>
        /// Unknown for a product with no item.
        /// </summary>
        public PurchaseType GetPurchaseTypeById(string productId)
        {
            PurchaseType purchaseType;
            if (productId != null && _purchaseTypes.TryGetValue(productId, out purchaseType))
            {
                return purchaseType;
            }

            return PurchaseType.Unknown;
        }

        protected BaseInApp GetInApp(string productId)
        {
            BaseInApp inApp;
            if (productId != null && _inApps.TryGetValue(productId, out inApp))
            {
                return inApp;
            }

            return null;
        }

        /// <summary>
        /// Makes the item of every purchase paid in dollars.
        /// </summary>
        protected void InitInAppsStorage(Dictionary<PurchaseType, Purchase> purchases)
        {
            foreach (KeyValuePair<PurchaseType, Purchase> pair in purchases)
            {
                AddInApp(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Lists the product ids of the items, which the store's inventory is asked for.
        /// </summary>
        protected void InitIdentifiersStorage()
        {
            Identifiers = new string[_inApps.Count];
            _inApps.Keys.CopyTo(Identifiers, 0);
        }

        /// <summary>
        /// The store's answer to the current purchase. With an error the item's OnPurchaseFail
        /// runs; otherwise the item gets the transaction (OnPurchaseSuccess, then its statistics),
        /// and a purchase that needs validation goes to the purchase validator.
        /// </summary>
        protected void OnPurchaseReceived(InAppSuccessTransactionData transactionData, string error, bool needValidation)
        {
            BaseInApp inApp = CurrentInApp;
            CurrentInApp = null;
            if (inApp == null)
                return;

            if (error != null)
            {
                DebugLogger.Log("InApp purchase of " + inApp.Id + " failed: " + error);
                inApp.OnPurchaseFail();
                OnPurchaseFinished(false);
                return;
            }

            DebugLogger.Log("InApp purchase of " + inApp.Id + " paid: " + transactionData.TransactionId);
            inApp.OnPurchaseSuccess(transactionData);
            inApp.SendStatictics(transactionData.TransactionId);
            OnPurchaseFinished(true);

            if (needValidation)
            {
                ValidatePurchase(inApp, transactionData);
            }
        }

        /// <summary>
        /// A restored purchase goes to its item as bought, marked Restored.
        /// </summary>
        protected void OnPurchaseRestored(string productId, InAppSuccessTransactionData transactionData)
        {
            BaseInApp inApp = GetInApp(productId);
            if (inApp == null)
                return;

            transactionData.Restored = true;
            inApp.OnPurchaseSuccess(transactionData);
        }

        protected void OnRestoreFinish(bool result)
        {
            if (RestoreFinished != null)
                RestoreFinished(result);
        }

        private void OnPurchaseFinished(bool paid)
        {
            if (PurchaseFinished != null)
                PurchaseFinished(paid);
        }

        /// <summary>
        /// The validator's answer arrives later, through its ValidationDone event.
        /// </summary>
        private static void ValidatePurchase(BaseInApp inApp, InAppSuccessTransactionData transactionData)
        {
            GooglePlayInAppSuccessTransactionData googlePlayData = transactionData as GooglePlayInAppSuccessTransactionData;
            if (googlePlayData == null)
                return;

            string facebookId = ServerTools.Instance.IsLogged ? ServerTools.Instance.User.Id : null;
            PurchaseValidator.Instance.SendGooglePlay(facebookId, googlePlayData.Receipt, googlePlayData.Signature, inApp.Id);
        }

        /// <summary>
        /// Null for a purchase not paid in dollars.
        /// </summary>
        private BaseInApp AddInApp(PurchaseType purchaseType, Purchase purchase)
        {
            if (purchase == null || purchase.Price == null || purchase.Price.Currency != Currency.Dollars || string.IsNullOrEmpty(purchase.ProductId))
                return null;

            BaseInApp inApp = CreateInApp(purchaseType, purchase);
            inApp.PriceInDollars = (float)purchase.Price.Value;
            inApp.SpecificType = purchase.SpecificType;
            _inApps[purchase.ProductId] = inApp;
            _purchaseTypes[purchase.ProductId] = purchaseType;
            return inApp;
        }

        private static BaseInApp CreateInApp(PurchaseType purchaseType, Purchase purchase)
        {
            string productId = purchase.ProductId;
            switch (purchaseType)
            {
                case PurchaseType.GemPackTiny:
                case PurchaseType.GemPackSmall:
                case PurchaseType.GemPackMedium:
                case PurchaseType.GemPackLarge:
                case PurchaseType.GemPackHuge:
                    return new InAppGem(productId, purchaseType);
                case PurchaseType.XCoinsPackTiny:
                case PurchaseType.XCoinsPackMini:
                case PurchaseType.XCoinsPackSmall:
                case PurchaseType.XCoinsPackMedium:
                case PurchaseType.XCoinsPackLarge:
                    return new InAppXCoins(productId, purchaseType);
                case PurchaseType.RemoveAllAds:
                    return new InAppNoAd(productId, AdType.All);
                case PurchaseType.RemoveBannerAds:
                    return new InAppNoAd(productId, AdType.Banner);
                case PurchaseType.RemoveFullScreenAds:
                    return new InAppNoAd(productId, AdType.FullScreen);
                case PurchaseType.RemoveVideoAds:
                    return new InAppNoAd(productId, AdType.Video);
                case PurchaseType.ContinueSeconds:
                    return new InAppTime(productId);
            }

            DealPurchase dealPurchase = purchase as DealPurchase;
            if (dealPurchase != null)
            {
                return new InAppDeal(productId, purchaseType, dealPurchase);
            }

            // Treasure packs and the like: the purchase's own callback hands out the content.
            return new InAppGameCurrency(productId, purchaseType);
        }
    }
}
