using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Server.Store.Discounts;
using Assets.Scripts.Server.Store.Purchases;
using UnityEngine;

namespace Assets.Scripts.Server.Store
{
    /// <summary>
    /// The store: every purchase on offer and the discounts that run, read from the resource
    /// Store/Purchases, {"purchases":[purchase, ...],"discounts":[discount, ...]}. A purchase
    /// marked "pack" is a currency pack that the running sale applies to; a discount is
    /// {"type":"Sales","value":20,"time":interval}.
    /// </summary>
    public class PurchaseStorage
    {
        #region Constants

        private const string StorePath = "Store/Purchases";
        private const string JsonStringPurchases = "purchases";
        private const string JsonStringDiscounts = "discounts";
        private const string JsonStringPack = "pack";
        private const string JsonStringType = "type";
        private const string JsonStringValue = "value";
        private const string JsonStringTime = "time";

        #endregion

        #region Fields

        private readonly List<Purchase> _purchases = new List<Purchase>();
        private readonly List<Discount> _discounts = new List<Discount>();

        #endregion

        #region Events

        /// <summary>
        /// Raised when the offers or discounts may have changed.
        /// </summary>
        public event Action Updated;

        #endregion

        #region singleton realization

        private PurchaseStorage()
        {
            GemsPurchases = new List<ItemDiscountPurchase>();
            XCoinsPurchases = new List<ItemDiscountPurchase>();
        }

        private static PurchaseStorage _instance;

        public static PurchaseStorage Instance
        {
            get { return _instance ?? (_instance = new PurchaseStorage()); }
        }

        #endregion singleton realization

        #region Properties

        /// <summary>
        /// The gem packs, smallest first.
        /// </summary>
        public List<ItemDiscountPurchase> GemsPurchases { get; private set; }

        /// <summary>
        /// The X-coins packs, smallest first.
        /// </summary>
        public List<ItemDiscountPurchase> XCoinsPurchases { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads the store.
        /// </summary>
        public void Initialize()
        {
            _purchases.Clear();
            _discounts.Clear();
            GemsPurchases.Clear();
            XCoinsPurchases.Clear();

            var store = new JSONObject(((TextAsset) Resources.Load(StorePath)).text);

            foreach (var discountData in store[JsonStringDiscounts].list)
            {
                var value = 0;
                discountData.GetField(ref value, JsonStringValue, null);
                _discounts.Add(new Discount(
                    (DiscountType) Enum.Parse(typeof(DiscountType), discountData[JsonStringType].str),
                    value,
                    new TimeInterval(discountData[JsonStringTime])));
            }

            foreach (var purchaseData in store[JsonStringPurchases].list)
            {
                if (purchaseData[JsonStringPack] != null && purchaseData[JsonStringPack].b)
                {
                    var pack = new ItemDiscountPurchase();
                    pack.InitFromJSON(purchaseData);
                    pack.ApplyDiscount(GetDiscount(DiscountType.Sales));
                    _purchases.Add(pack);
                    if (IsGemsPack(pack.Type))
                    {
                        GemsPurchases.Add(pack);
                    }
                    else
                    {
                        XCoinsPurchases.Add(pack);
                    }
                }
                else
                {
                    var purchase = new ItemPurchase();
                    purchase.InitFromJSON(purchaseData);
                    _purchases.Add(purchase);
                }
            }
        }

        /// <summary>
        /// The purchase of that type, or null when the store has none.
        /// </summary>
        public Purchase GetPurchase(PurchaseType type)
        {
            return _purchases.FirstOrDefault(purchase => purchase.Type == type);
        }

        /// <summary>
        /// The purchase with that store id, or null when the store has none.
        /// </summary>
        public Purchase GetPurchaseByProductId(string productId)
        {
            return _purchases.FirstOrDefault(purchase => purchase.ProductId == productId);
        }

        /// <summary>
        /// The discount of that type, running or not, or null when there is none.
        /// </summary>
        internal Discount GetDiscount(DiscountType type)
        {
            return _discounts.FirstOrDefault(discount => discount.Type == type);
        }

        /// <summary>
        /// True when the store has purchases to offer.
        /// </summary>
        public bool PurchasesAvailable()
        {
            return _purchases.Count > 0;
        }

        /// <summary>
        /// Tells the listeners to look at the offers again, as a sale may have begun or ended.
        /// </summary>
        public void UpdateStorage()
        {
            var handler = Updated;
            if (handler != null)
            {
                handler();
            }
        }

        #endregion

        #region Private Methods

        private static bool IsGemsPack(PurchaseType type)
        {
            return type >= PurchaseType.GemPackTiny && type <= PurchaseType.GemPackHuge;
        }

        #endregion
    }
}
