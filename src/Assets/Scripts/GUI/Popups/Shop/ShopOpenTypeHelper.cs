namespace Assets.Scripts.GUI.Popups.Shop
{
    /// <summary>
    /// Maps each place the shop is opened from to the fixed label that analytics report it by.
    /// </summary>
    public static class ShopOpenTypeHelper
    {
        public static string GetDescription(ShopOpenType openType)
        {
            switch (openType)
            {
                case ShopOpenType.UpperBarGems: return "upper bar gems";
                case ShopOpenType.UpperBarXcoins: return "upper bar xcoins";
                case ShopOpenType.PopupBuyBoost: return "popup buy boost";
                case ShopOpenType.MapDealsButton: return "map deals button";
                case ShopOpenType.MapSalesButton: return "map sales button";

                default: return "unknown";
            }
        }
    }
}
