/*
 * Represents a product that turns off one category of ads, or all of them. On success it flags the
 * ads as disabled through the platform services singleton and hides the current ad when banners
 * are covered. It then logs the hard purchase and the purchase event, adds the price to the user's
 * money spent, and closes the no-ads popup and the loading popup. On failure it closes only the
 * loading popup.
 */
using UnityEngine;

using Assets.Scripts.PlatformServices;
using Assets.Scripts.Shared;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Progress.User;
using Assets.Scripts.GUI.Popups;

namespace Assets.Scripts.InApps.Items
{
    class InAppNoAd : BaseInApp
    {
        private AdType _adType;

        public InAppNoAd (string id, AdType adType)
            : base(id)
        {
            _adType = adType;
        }

        /// <summary>
        /// Maps each ad category to a fixed dollar price, which the success path uses for logging
        /// and for the spending total. For example, Video gives 4.99, and any category not listed
        /// gives 0.
        /// </summary>
        void SetPriceInDollars(AdType type)
        {
            switch (type) 
            { 
                case AdType.All:
                    PriceInDollars = 6.99f;
                    break;
                case AdType.Video:
                    PriceInDollars = 4.99f;
                    break;
                case AdType.FullScreen:
                    PriceInDollars = 3.99f;
                    break;
                case AdType.Banner:
                    PriceInDollars = 2.99f;
                    break;
            default:
                    PriceInDollars = 0;
                break;
            }
        }

        public override void OnPurchaseSuccess(InAppSuccessTransactionData transactionData)
        {
            UnitySingleton<PlatformServices.PlatformServices>.Instance.SetNoAds(_adType, 1);

            // All also sets the flag of each single category, so a check for any one type sees
            // that type as disabled.
            if (_adType == AdType.All)
            {
                UnitySingleton<PlatformServices.PlatformServices>.Instance.SetNoAds(AdType.Banner, 1);
                UnitySingleton<PlatformServices.PlatformServices>.Instance.SetNoAds(AdType.FullScreen, 1);
                UnitySingleton<PlatformServices.PlatformServices>.Instance.SetNoAds(AdType.Video, 1);
            }

            // Only purchases that cover banners hide the ad that is showing now.
            if ((_adType == AdType.All) || (_adType == AdType.Banner))
            {
                UnitySingleton<PlatformServices.PlatformServices>.Instance.HideAd();
            }

            UnitySingleton<PlatformServices.PlatformServices>.Instance.LogHardPurchase(Id, PurchaseType.Unknown, "PopupNoAds", transactionData);
            UnitySingleton<PlatformServices.PlatformServices>.Instance.LogPurchaseEvent(Id, "PopupNoAds", PriceInDollars, transactionData.TransactionId);
            UserStorage.Instance.ModifyMoneySpentValue(PriceInDollars);

            // Each popup is removed only when the UI manager returns one, so a popup that is not
            // open is skipped.
            PopupNoAds popupNoAds = UIManager.Instance.GetUiElement<PopupNoAds>();
            if (popupNoAds)
            {
                UIManager.Instance.RemoveElement(popupNoAds);
            }

            PopupBase popupLoading = UIManager.Instance.GetLoadingPopup();
            if (popupLoading)
            {
                UIManager.Instance.RemoveElement(popupLoading);
            }
        }

        public override void OnPurchaseFail()
        {
            PopupBase popupLoading = UIManager.Instance.GetLoadingPopup();
            if (popupLoading)
            {
                UIManager.Instance.RemoveElement(popupLoading);
            }
        }
    }
}
