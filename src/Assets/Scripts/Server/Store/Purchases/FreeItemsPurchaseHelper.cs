namespace Assets.Scripts.Server.Store.Purchases
{
    /// <summary>
    /// The items a currency pack gives on top of its Value when no sale runs; the bigger packs
    /// give more.
    /// </summary>
    public static class FreeItemsPurchaseHelper
    {
        /// <summary>
        /// 0 for the smallest packs and for any type that is no currency pack.
        /// </summary>
        public static int GetFreeItemsAmount(PurchaseType type)
        {
            switch (type)
            {
                case PurchaseType.GemPackSmall:
                    return 5;
                case PurchaseType.GemPackMedium:
                    return 20;
                case PurchaseType.GemPackLarge:
                    return 60;
                case PurchaseType.GemPackHuge:
                    return 200;
                case PurchaseType.XCoinsPackMini:
                    return 100;
                case PurchaseType.XCoinsPackSmall:
                    return 300;
                case PurchaseType.XCoinsPackMedium:
                    return 1000;
                case PurchaseType.XCoinsPackLarge:
                    return 3000;
                default:
                    return 0;
            }
        }
    }
}
