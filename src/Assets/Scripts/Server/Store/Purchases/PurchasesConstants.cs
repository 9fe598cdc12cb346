namespace Assets.Scripts.Server.Store.Purchases
{
    /// <summary>
    /// Undefined is zero, so a price with no currency set reads as Undefined.
    /// </summary>
    public enum Currency
    {
        Undefined,
        Gems,
        XCoins,
        Dollars
    }

    /// <summary>
    /// The boost members here match the boost names in RewardType and PurchaseType, but the numbers
    /// differ, so map between them by name.
    /// </summary>
    public enum DealOfferType
    {
        Undefined,
        Gems,
        XCoins,
        NoAds,
        BoostBomb,
        BoostArrow,
        BoostPrism,
        BoostFeedDragonling,
        BoostOpenPrison,
        BoostClearDragon,
        BoostFreeze,
        BoostRain
    }

    /// <summary>
    /// Конкретизирует покупку использовать ли ее как Consumable или Non Consumable
    /// </summary>
    public enum PurchaseSpecificType
    {
        /// <summary>
        /// Consumable is zero, so an unset purchase kind is treated as Consumable.
        /// </summary>
        Consumable,
        NonConsumable
    }
}
