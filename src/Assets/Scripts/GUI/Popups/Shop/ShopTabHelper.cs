namespace Assets.Scripts.GUI.Popups.Shop
{
    /// <summary>
    /// Maps each shop tab to the fixed label that analytics report it by.
    /// </summary>
    public static class ShopTabHelper
    {
        public static string GetTabName(ShopTabType tabType)
        {
            switch (tabType)
            {
                case ShopTabType.XCoins: return "xcoins";
                case ShopTabType.Gems: return "gems";
                case ShopTabType.RemoveAds: return "remove ads";
                case ShopTabType.Deals: return "deals";

                default: return "unknown";
            }
        }
    }
}
