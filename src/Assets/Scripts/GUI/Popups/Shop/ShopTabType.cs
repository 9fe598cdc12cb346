/*
 * Shop tabs, with XCoins as the zero default.
 */
namespace Assets.Scripts.GUI.Popups.Shop
{
    public enum ShopTabType
    {
        XCoins,
        Gems,
        RemoveAds,
        Deals
    }
}
