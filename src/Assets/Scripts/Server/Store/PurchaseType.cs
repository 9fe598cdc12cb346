/*
 * Lists store purchase kinds, grouped as energy refill, continues, ad removal, gem and XCoins
 * packs, boosts, starter and fun packs, seasonal deals and hidden-treasure packs.
 */
namespace Assets.Scripts.Server.Store
{
    public enum PurchaseType
    {
        /// <summary>
        /// Unknown is zero and all later values are implicit, so reordering or inserting changes
        /// the number of every later member.
        /// </summary>
        Unknown,

        RefillEnergy,

        ContinueSeconds,
        ContinueMoves,
        ContinueHealth,

        RemoveVideoAds,
        RemoveBannerAds,
        RemoveFullScreenAds,
        RemoveAllAds,

        GemPackTiny,
        GemPackSmall,
        GemPackMedium,
        GemPackLarge,
        GemPackHuge,

        XCoinsPackTiny,
        XCoinsPackMini,
        XCoinsPackSmall,
        XCoinsPackMedium,
        XCoinsPackLarge,

        BoostBomb,
        BoostArrow,
        BoostPrism,
        BoostFeedDragonling,
        BoostOpenPrison,
        BoostClearDragon,
        BoostFreeze,
        BoostRain,

        LilStarterPack1,
        LilStarterPack2,
        LilStarterPack3,
        LilFunPack1,
        LilFunPack2,
        LilFunPack3,

        HolidayDeal,
        EasterDeal,

        HiddenTreasurePack1,
        HiddenTreasurePack2,
        HiddenTreasurePack3
    }
}
