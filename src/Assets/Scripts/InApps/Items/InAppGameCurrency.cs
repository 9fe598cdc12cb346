using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.Navigation;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server.Store;

namespace Assets.Scripts.InApps.Items
{
    /// <summary>
    /// A purchase paid in dollars outside a level's continue: currency packs, deals, treasure packs.
    /// What it gives is handed out before this runs (by the pack's item or by the purchase); this
    /// takes the ads away, as every paid purchase does, logs the purchase where it was made, adds
    /// the money spent and closes the loading popup.
    /// </summary>
    class InAppGameCurrency : BaseInApp
    {
        public InAppGameCurrency(string id, PurchaseType purchaseType)
            : base(id)
        {
            PurchaseType = purchaseType;
        }

        public PurchaseType PurchaseType { get; private set; }

        public override void OnPurchaseSuccess(InAppSuccessTransactionData transactionData)
        {
            RemoveAds();
            PlatformServices.PlatformServices.Instance.LogHardPurchase(Id, PurchaseType, GetPurchasePlace(), transactionData);
            UserStorage.Instance.ModifyMoneySpentValue(PriceInDollars);
            RemoveLoadingPopup();
        }

        public override void SendStatictics(string transaction_id, string orderId = null)
        {
            base.SendStatictics(transaction_id, orderId);
            PlatformServices.PlatformServices.Instance.LogPurchaseEvent(Id, GetPurchasePlace(), PriceInDollars, transaction_id);
        }

        public override void OnPurchaseFail()
        {
            RemoveLoadingPopup();
        }

        /// <summary>
        /// The popup on top, else the scene.
        /// </summary>
        private static string GetPurchasePlace()
        {
            PopupBase popup = UIManager.Instance.GetTopPopup();
            return popup != null ? popup.Type.ToString() : NavigationService.CurrentSceneType.ToString();
        }

        private static void RemoveLoadingPopup()
        {
            PopupBase popupLoading = UIManager.Instance.GetLoadingPopup();
            if (popupLoading)
            {
                UIManager.Instance.RemoveElement(popupLoading);
            }
        }
    }
}
