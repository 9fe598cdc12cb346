/*
 * Base for in-app purchase items: holds an id, a dollar price and an amount, and reacts to the
 * store's result. On success it turns off ads, adds AdditionalValue to the current level target's
 * run-out limit, closes the out-of-limit and loading popups and resumes play. On failure it closes
 * the loading popup and re-enables the out-of-limit popup's buttons.
 */
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Game.LevelTarget;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.Shared;

namespace Assets.Scripts.InApps.Items
{
    public abstract class BaseInApp
    {
        private const string _dollarPriceFormat = "$ {0}";

        public BaseInApp(string id)
        {
            Id = id;
        }

        public PurchaseSpecificType SpecificType { get; set; }

        public string Id { get; set; }

        public float PriceInDollars { get; set; }

        public int AdditionalValue { get; set; }

        public BaseLevelTarget Leveltarget { get; protected set; }

        public virtual void SendStatictics(string transaction_id, string orderId = null)
        {
        }

        public virtual void OnPurchaseSuccess(InAppSuccessTransactionData transactionData)
        {
            // Every successful purchase, whatever its kind, first switches off banner, full-screen
            // and video ads.
            RemoveAds();
            Leveltarget = CellSuperVisor.CellSuperVisor.Instance.LevelTarget;            
            // The target is read fresh from the supervisor on each success and kept in
            // Leveltarget.
            Leveltarget.RestoreRunOutLimit(AdditionalValue);            
            PopupOutOfLimit outOfLimit = UIManager.Instance.GetUiElement<PopupOutOfLimit>();
            UIManager.Instance.RemoveElement(outOfLimit);            
            Leveltarget.HudController.BlockButtons(false);
            CellSuperVisor.CellSuperVisor.Instance.UnBlockMouse();
            GameManager<BaseGameObject>.Pause(false);
            UIManager.Instance.RemoveElement(UIManager.Instance.GetLoadingPopup());
        }

        public virtual void OnPurchaseFail()
        {
            UIManager.Instance.RemoveElement(UIManager.Instance.GetLoadingPopup());
            PopupOutOfLimit outOfLimit = UIManager.Instance.GetUiElement<PopupOutOfLimit>();
            // Only the buttons are re-enabled; the popup stays open and the game is not unpaused
            // here.
            outOfLimit.BlockButtons(false);
        }

        public string GetPriceInDollars()
        {
            // A PriceInDollars of 2 gives "$ 2".
            return string.Format(_dollarPriceFormat, PriceInDollars);
        }

        protected void RemoveAds()
        {
            PlatformServices.PlatformServices.Instance.SetNoAds(AdType.Banner, 1);
            PlatformServices.PlatformServices.Instance.HideAd();
            PlatformServices.PlatformServices.Instance.SetNoAds(AdType.FullScreen, 1);
            PlatformServices.PlatformServices.Instance.SetNoAds(AdType.Video, 1);
        }
    }
}
