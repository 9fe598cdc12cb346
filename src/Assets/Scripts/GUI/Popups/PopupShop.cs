using System.Linq;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI.Popups.Shop;
using Assets.Scripts.GUI.Popups.Shop.Deals;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    /// <summary>
    /// The shop: X-coins and gems packs, removing the ads, and the packaged deal, one tab at a
    /// time. The caller opens it on a tab (OpenTab); the tab buttons switch tabs, and each tab
    /// shown is told to analytics with where the shop was opened from. The buy buttons of the
    /// packs and of the deal are the shop's commands.
    /// </summary>
    internal class PopupShop : PopupBase
    {
        #region Variables

        [SerializeField]
        private UILabel _labelTitle;

        [SerializeField]
        private UILabel _labelXCoinsTab;

        [SerializeField]
        private UILabel _labelGemsTab;

        [SerializeField]
        private UILabel _labelRemoveAdsTab;

        [SerializeField]
        private UILabel _labelDealsTab;

        [SerializeField]
        private GameObject _tabButtons;

        [SerializeField]
        private UIButton _xCoinsTabButton;

        [SerializeField]
        private UIButton _gemsTabButton;

        [SerializeField]
        private UIButton _removeAdsTabButton;

        [SerializeField]
        private UIButton _dealsTabButton;

        [SerializeField]
        private GameCurrencyShopTab _xCoinsTab;

        [SerializeField]
        private GameCurrencyShopTab _gemsTab;

        [SerializeField]
        private GameObject _removeAdsTab;

        [SerializeField]
        private DealView _dealsTab;

        #endregion

        #region Public functions

        /// <summary>
        /// Shows the tab and fills it. isSingleTab: the shop was opened for that currency alone
        /// (to afford a boost), so the buttons to the other tabs are hidden.
        /// </summary>
        public void OpenTab(ShopTabType tabType, bool isSingleTab = false)
        {
            _xCoinsTab.SetActive(tabType == ShopTabType.XCoins);
            _gemsTab.SetActive(tabType == ShopTabType.Gems);
            _removeAdsTab.SetActive(tabType == ShopTabType.RemoveAds);
            _dealsTab.gameObject.SetActive(tabType == ShopTabType.Deals);

            switch (tabType)
            {
                case ShopTabType.XCoins:
                    _xCoinsTab.Initialize();
                    break;
                case ShopTabType.Gems:
                    _gemsTab.Initialize();
                    break;
                case ShopTabType.Deals:
                    _dealsTab.Initialize();
                    break;
            }

            _tabButtons.SetActive(!isSingleTab);

            PlatformServices.PlatformServices.Instance.LogStorePresented(tabType);
        }

        #endregion

        #region Private functions

        protected override void GetText()
        {
            _labelTitle.text = LocalizationManager.Instance.GetTextValue("KeyPopupShopTitle");
            _labelXCoinsTab.text = LocalizationManager.Instance.GetTextValue("KeyPopupShopCoinSheet");
            _labelGemsTab.text = LocalizationManager.Instance.GetTextValue("KeyPopupShopGemSheet");
            _labelRemoveAdsTab.text = LocalizationManager.Instance.GetTextValue("KeyPopupShopADS");
            _labelDealsTab.text = LocalizationManager.Instance.GetTextValue("KeyPopupShopDealsSheet");
        }

        protected override void InitUIHandlers()
        {
            base.InitUIHandlers();
            Commands.Add(_xCoinsTabButton.name, new SimpleActionClickCommand(XCoinsTabClickCommand));
            Commands.Add(_gemsTabButton.name, new SimpleActionClickCommand(GemsTabClickCommand));
            Commands.Add(_removeAdsTabButton.name, new SimpleActionClickCommand(RemoveAdsTabClickCommand));
            Commands.Add(_dealsTabButton.name, new SimpleActionClickCommand(DealsTabClickCommand));

            foreach (var purchaseView in _xCoinsTab.PurchaseViews.Concat(_gemsTab.PurchaseViews))
            {
                Commands.Add(purchaseView.BuyButton.name, new SimpleActionClickCommand(purchaseView.BuyPurchase));
            }
            Commands.Add(_dealsTab.BuyButton.name, new SimpleActionClickCommand(_dealsTab.BuyDealPurchase));
        }

        private void XCoinsTabClickCommand()
        {
            OpenTab(ShopTabType.XCoins);
        }

        private void GemsTabClickCommand()
        {
            OpenTab(ShopTabType.Gems);
        }

        private void RemoveAdsTabClickCommand()
        {
            OpenTab(ShopTabType.RemoveAds);
        }

        private void DealsTabClickCommand()
        {
            OpenTab(ShopTabType.Deals);
        }

        #endregion
    }
}
