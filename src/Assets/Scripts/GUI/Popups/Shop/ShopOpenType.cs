/*
 * Entry points for opening the shop; UpperBarGems is the zero default.
 */
namespace Assets.Scripts.GUI.Popups.Shop
{
    public enum ShopOpenType
    {
        UpperBarGems,
        UpperBarXcoins,
        PopupBuyBoost,
        MapDealsButton,
        MapSalesButton
    }
}
