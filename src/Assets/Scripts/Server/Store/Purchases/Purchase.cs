using System;
using Assets.Scripts.InApps;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;

namespace Assets.Scripts.Server.Store.Purchases
{
    /// <summary>
    /// Something the player can buy. A price in gems or X-coins is the game's own: Buy takes it
    /// from the balance. A price in dollars goes to the platform's store under ProductId. Stored as
    /// JSON {"type":"RefillEnergy","name":"...","productId":"...","price":10,"currency":"Gems",
    /// "level":0,"nonConsumable":false}.
    /// </summary>
    public abstract class Purchase : IJSONSupported
    {
        #region Constants

        private const string JsonStringType = "type";
        private const string JsonStringName = "name";
        private const string JsonStringProductId = "productId";
        private const string JsonStringPrice = "price";
        private const string JsonStringCurrency = "currency";
        private const string JsonStringLevel = "level";
        private const string JsonStringNonConsumable = "nonConsumable";

        #endregion

        #region Properties

        public PurchaseType Type { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The platform store's id of a purchase paid in dollars.
        /// </summary>
        public string ProductId { get; set; }

        public ItemPrice Price { get; set; }

        /// <summary>
        /// The purchase is offered from this level (counted from 0) on.
        /// </summary>
        public int OpensOnLevel { get; set; }

        public PurchaseSpecificType SpecificType { get; set; }

        public bool IsAvailable
        {
            get { return LevelsStorage.Instance.MaxOpenedLevel >= OpensOnLevel; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// True when the balance covers a price in gems or X-coins; a price in dollars is for the
        /// store to settle, so it can always be tried.
        /// </summary>
        public bool CanBuy()
        {
            switch (Price.Currency)
            {
                case Currency.Gems:
                    return UserStorage.Instance.Gems.TotalValue >= Price.Value;
                case Currency.XCoins:
                    return UserStorage.Instance.XCoins.TotalValue >= Price.Value;
                case Currency.Dollars:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Pays for the purchase and then calls completedCallback (which may be null). Gems or
        /// X-coins are taken at once and the purchase is logged; a purchase the balance does not
        /// cover is refused and nothing changes. A dollar price is asked of the platform's store,
        /// which calls back only once the payment went through.
        /// </summary>
        public void Buy(Func<bool> completedCallback)
        {
            if (!CanBuy())
            {
                return;
            }

            switch (Price.Currency)
            {
                case Currency.Gems:
                    UserStorage.Instance.ModifyGemValue(-(int) Price.Value);
                    break;
                case Currency.XCoins:
                    UserStorage.Instance.ModifyXCoinsValue(-(int) Price.Value);
                    break;
                case Currency.Dollars:
                    BuyInStore(completedCallback);
                    return;
            }

            PlatformServices.PlatformServices.Instance.LogPurchaseEvent(this);

            if (completedCallback != null)
            {
                completedCallback();
            }
        }

        #endregion

        #region IJSONSupported

        public virtual JSONObject ConvertToJSON()
        {
            var result = new JSONObject();
            result.AddField(JsonStringType, Type.ToString());
            result.AddField(JsonStringName, Name);
            result.AddField(JsonStringProductId, ProductId);
            result.AddField(JsonStringPrice, Price.Value);
            result.AddField(JsonStringCurrency, Price.Currency.ToString());
            result.AddField(JsonStringLevel, OpensOnLevel);
            result.AddField(JsonStringNonConsumable, SpecificType == PurchaseSpecificType.NonConsumable);
            return result;
        }

        /// <summary>
        /// Name, productId, level and nonConsumable may be left out.
        /// </summary>
        public virtual bool InitFromJSON(JSONObject data)
        {
            Type = (PurchaseType) Enum.Parse(typeof(PurchaseType), data[JsonStringType].str);
            Name = data[JsonStringName] != null ? data[JsonStringName].str : string.Empty;
            ProductId = data[JsonStringProductId] != null ? data[JsonStringProductId].str : null;
            Price = new ItemPrice(data[JsonStringPrice].n, (Currency) Enum.Parse(typeof(Currency), data[JsonStringCurrency].str));
            var level = 0;
            data.GetField(ref level, JsonStringLevel, null);
            OpensOnLevel = level;
            SpecificType = data[JsonStringNonConsumable] != null && data[JsonStringNonConsumable].b
                ? PurchaseSpecificType.NonConsumable
                : PurchaseSpecificType.Consumable;
            return true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The in-app item of the purchase hands out what it gives once paid; completedCallback
        /// follows only then.
        /// </summary>
        private void BuyInStore(Func<bool> completedCallback)
        {
            InAppsManager.Instance.BuyInApp(this, paid =>
            {
                if (paid && completedCallback != null)
                {
                    completedCallback();
                }
            });
        }

        #endregion
    }
}
