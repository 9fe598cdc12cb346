/*
 * Offers one boost type for sale through three buy buttons and applies the purchase once it
 * completes. Initialize stores the type and purchase, fills the logo and texts, and gives the
 * buttons 1x, 2x and 3x the configured boost count. Each button gets its own ItemDiscountPurchase
 * built from the same ItemPurchase, plus a reference back to this popup. BoostPurchaseComplete
 * credits _boostPurchase.Value boosts, refreshes the loadout, in-game and profile boost views,
 * charges the purchase, saves, fires the optional callback and closes. Closing resumes a paused
 * game and unblocks the loadout popup; tutorials use GetElementRect to make one button free and
 * can suppress the next credit.
 */
using System;
using Assets.Scripts.Boosts;
using Assets.Scripts.Configuration;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups.Shop;
using Assets.Scripts.Navigation;
using Assets.Scripts.Navigation.Scenes;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.Shared;
using Assets.Scripts.Tutorials.Data;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.GUI.Popups.BoostsPanel;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    internal class PopupBuyBoost : PopupBase
    {
        /// <summary>
        /// Optional callback that receives the boost type after a completed purchase; it is null
        /// when the caller passed none.
        /// </summary>
        private Action<BoostType> _purchaseCompletedCallback;

        [SerializeField] private UIButton _howUseButton;
        [SerializeField] private BuyButton _buyButtonX3;
        [SerializeField] private BuyButton _buyButtonX6;
        [SerializeField] private BuyButton _buyButtonX9;
        [SerializeField] private UIButton _buyCrystalsButton;
        [SerializeField] private UIButton _buyXCoinsButton;
        [SerializeField] private UISprite _logo;
        [SerializeField] private UISprite _adsPanel;
        [SerializeField] private UIAnchor _anchor;
        [SerializeField] private UILabel _title;
        [SerializeField] private UILabel _description;
        [SerializeField] private UnityEngine.GameObject _currencyPanel;
        [SerializeField] private UILabel _howUseMeButtonText;

        /// <summary>
        /// Set by GetElementRect during tutorials; when false, the next BoostPurchaseComplete skips
        /// crediting boosts once and sets this back to true.
        /// </summary>
        private bool _isCanBuy = true;

        /// <summary>
        /// True when the user has either no-ads flag (all or banner), or when the level-based rule
        /// says ads are not shown yet. Only EnableGameSceneCurrencyPanel uses it, to turn the
        /// anchor on.
        /// </summary>
        private bool NeedHideAdPanel()
        {
            if (UnitySingleton<PlatformServices.PlatformServices>.Instance.GetNoAds(AdType.All)
                || UnitySingleton<PlatformServices.PlatformServices>.Instance.GetNoAds(AdType.Banner))
            {
                return true;
            }

            if (!UnitySingleton<PlatformServices.PlatformServices>.Instance.NeedShowAdDependingOnLevel())
            {
                return true;
            }

            return false;
        }

        protected override void ScalePopup()
        {
            base.ScalePopup();

            // Outside the game scene the base layout is kept unchanged.
            if (NavigationService.CurrentSceneType != SceneType.Game)
            {
                return;
            }

            // Visibility here comes from the level rule plus the stored banner-removed flag, which
            // is a different test from NeedHideAdPanel.
            bool isBannerAdPanelVisible = UnitySingleton<PlatformServices.PlatformServices>.Instance.NeedShowAdDependingOnLevel() && !UserStorage.Instance.BannerAdsRemoved.Value;
            if (isBannerAdPanelVisible)
            {
                // Only the y coordinate is overwritten, set to 25; x and z are kept.
                _content.transform.localPosition = new Vector3(_content.transform.localPosition.x, 25.0f, _content.transform.localPosition.z);
            }
        }

        protected void GetText()
        {
            UpdateTitle(_type);
            UpdateDescription(_type);
            UpdateHowUseMeButtonText();
        }

        private void UpdateTitle(BoostType type)
        {
            _title.text = BoostsHelper.GetBoostNameByType(type);
        }

        private void UpdateDescription(BoostType type)
        {
            _description.text = BoostsHelper.GetBoostDescriptionByType(type);
        }

        private void UpdateHowUseMeButtonText()
        {
            _howUseMeButtonText.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupBuyBoostHowUseMeButtonText");
        }

        private BoostType _type;

        private ItemDiscountPurchase _boostPurchase;

        /// <summary>
        /// Must run before the buttons are usable, since it sets _type, _boostPurchase and the
        /// handler list the buttons receive. Each call subscribes OnClose to OnClosePopup again.
        /// </summary>
        public void Initialize(BoostType type, ItemPurchase purchase, Action<BoostType> purchaseCompletedCallback = null)
        {
            _type = type;
            _boostPurchase = new ItemDiscountPurchase(purchase);
            _purchaseCompletedCallback = purchaseCompletedCallback;
            // Base count per offer: with a count of 3, the buttons offer 3, 6 and 9 boosts.
            int boostCount = BoostsHelper.GetBoostCountByType(type);
            UpdateBoostLogo(type);
            GetText();
            _buyButtonX3.Init(boostCount, 0, Commands, new ItemDiscountPurchase(purchase), this);
            _buyButtonX3.TutorialElement = TutorialElement.BoostOffer1;
            // The second Init argument is 0, 25 and 40 for the three buttons and is passed to
            // BuyButton unchanged.
            _buyButtonX6.Init(2 * boostCount, 25, Commands, new ItemDiscountPurchase(purchase), this);
            _buyButtonX6.TutorialElement = TutorialElement.BoostOffer2;
            _buyButtonX9.Init(3 * boostCount, 40, Commands, new ItemDiscountPurchase(purchase), this);
            _buyButtonX9.TutorialElement = TutorialElement.BoostOffer3;
            OnClosePopup += OnClose;
            // Blocks the loadout popup's buttons while this one is open; OnClose unblocks them.
            BlockPopupLoadout(true);

            // The currency panel is hidden when the popup is opened from the map scene and shown
            // in any other scene.
            bool calledFromMap = NavigationService.CurrentSceneType == SceneType.Map;

            if (calledFromMap)
            {
                EnableGameSceneCurrencyPanel(false);
            }
            else
            {
                EnableGameSceneCurrencyPanel(true);
            }

            var popupProfile = UIManager.Instance.GetUiElement<PopupProfile>();
            // The analytics event is logged only when a PopupProfile element is found and its Type
            // differs from PopupProfile.
            if (popupProfile != null && popupProfile.Type != UIElementType.PopupProfile)
            {
                UnitySingleton<PlatformServices.PlatformServices>.Instance.LogBoostDetailPresentedEvent(type);
            }
        }

        public BoostType GetBoostType()
        {
            return _type;
        }

        /// <summary>
        /// Replaces the purchase that BoostPurchaseComplete checks, credits and charges; the
        /// per-button purchases made in Initialize are not affected.
        /// </summary>
        public void SetBoostPurchase(ItemDiscountPurchase boostPurchase)
        {
            _boostPurchase = boostPurchase;
        }

        private void UpdateBoostLogo(BoostType type)
        {
            _logo.spriteName = Strings.GetBoostIconName(type);
        }

        /// <summary>
        /// Button names are the dictionary keys, so two buttons sharing a name would make Add
        /// throw.
        /// </summary>
        protected override void InitUIHandlers()
        {
            base.InitUIHandlers();
            Commands.Add(_buyCrystalsButton.name, new SimpleActionClickCommand(BuyCrystalsCommand));
            Commands.Add(_buyXCoinsButton.name, new SimpleActionClickCommand(BuyXCoinsCommand));
            Commands.Add(_howUseButton.name, new SimpleActionClickCommand(HowUseButtonClickCommand));
        }

        private void BuyCrystalsCommand()
        {
            UnitySingleton<PlatformServices.PlatformServices>.Instance.RegisterShopOpenType(ShopOpenType.UpperBarGems);
            PopupShop popup = UIManager.Instance.CreateNewUIElement<PopupShop>(UIElementType.PopupShop, true, false);
            popup.OpenTab(ShopTabType.Gems, true);
        }

        private void BuyXCoinsCommand()
        {
            UnitySingleton<PlatformServices.PlatformServices>.Instance.RegisterShopOpenType(ShopOpenType.UpperBarXcoins);
            PopupShop popup = UIManager.Instance.CreateNewUIElement<PopupShop>(UIElementType.PopupShop, true, false);
            popup.OpenTab(ShopTabType.XCoins, true);
        }

        private void HowUseButtonClickCommand()
        {
            // The description popup type depends on the boost type. After opening that popup on
            // top, this popup's own buttons are blocked.
            UIElementType type = BoostsHelper.GeBoostDescriptionPopupTypeByBoostType(_type);
            PopupBoostDescription popup = UIManager.Instance.CreateNewUIElement<PopupBoostDescription>(type, true, false);
            popup.Initialize(_type, false);
            BlockButtons(true);
        }

        private void BlockPopupLoadout(bool val)
        {
            // No-op when no PopupLoadOut is present.
            var popup = UIManager.Instance.GetUiElement<PopupLoadOut>();
            if (popup != null)
            {
                popup.BlockButtons(val);
            }
        }

        private void ResumeGame()
        {
            // Only in the game scene: unpauses the GameManager and re-enables the HUD buttons of
            // the current level target.
            if (NavigationService.CurrentSceneType == SceneType.Game)
            {
                GameManager<BaseGameObject>.Pause(false);
                CellSuperVisor.CellSuperVisor.Instance.LevelTarget.HudController.BlockButtons(false);
            }
        }

        public void EnableGameSceneCurrencyPanel(bool val)
        {
            // The anchor is only ever switched on here, never off.
            if (NeedHideAdPanel())
            {
                _anchor.enabled = true;
            }

            _currencyPanel.SetActive(val);
        }

        public void BoostPurchaseComplete()
        {
            // When the purchase cannot be bought, nothing is credited, charged or closed, and the
            // popup stays open.
            if (!_boostPurchase.CanBuy())
            {
                return;
            }

            if (_isCanBuy)
            {
                // Boosts are credited first, the views are refreshed next, and Buy is called only
                // after that.
                UnitySingleton<BoostsManager>.Instance.IncreaseBoostAmount(_type, _boostPurchase.Value);
            }
            else
            {
                _isCanBuy = true;
            }

            var popupLoadout = UIManager.Instance.GetUiElement<PopupLoadOut>();
            if (popupLoadout != null)
            {
                popupLoadout.UpdateBoostPanel();
            }

            var gameBoostsPanel = FindObjectOfType<GameBoostsPanel>();
            if (gameBoostsPanel != null)
            {
                gameBoostsPanel.UpdateBoostItems();
            }

            var popupProfile = UIManager.Instance.GetUiElement<PopupProfile>();
            if (popupProfile != null)
            {
                popupProfile.UpdateBoostsView();
            }

            // Buy gets no completion callback. The save right after it persists both the credited
            // boosts and the charge.
            _boostPurchase.Buy(null);
            UserStorage.Instance.Save();
            if (_purchaseCompletedCallback != null)
            {
                _purchaseCompletedCallback(_type);
            }

            // Close comes after the callback, so the callback runs while this popup is still open.
            Close();
        }

        private void OnClose()
        {
            ResumeGame();
            BlockPopupLoadout(false);
        }

        /// <summary>
        /// Used by tutorials: maps BoostOffer1, 2 and 3 to the x3, x6 and x9 button, makes that
        /// button free and returns its rect. Passing isCanBuy as false means the next completion
        /// credits no boosts.
        /// </summary>
        public Rect GetElementRect(TutorialElement tutorialElement, bool isCanBuy)
        {
            BuyButton button = null;

            switch (tutorialElement)
            {
                case TutorialElement.BoostOffer1:
                    button = _buyButtonX3;
                    break;
                case TutorialElement.BoostOffer2:
                    button = _buyButtonX6;
                    break;
                case TutorialElement.BoostOffer3:
                    button = _buyButtonX9;
                    break;
            }

            button.MakeFree();
            _isCanBuy = isCanBuy;

            return button.GetElementRect();
        }
    }
}
