/*
 * Tests the store through its UI: popups are created with UIManager, buttons are pressed by
 * sending "OnClick" and a frame is run so the handler's effects show. Each test starts the levels,
 * user and purchase storages in that order. Gem-priced refills are settled inside the game: the
 * balance drops by the price or, when it falls short, nothing changes and a PopupNotEnough
 * appears. Dollar-priced packs only reach the billing service, and pack totals follow the sale
 * window and free items.
 */
using System;
using System.Linq;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.GUI.Popups.Shop;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Server.Store.Discounts;
using Assets.Scripts.Server.Store.Purchases;
using Prime31;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The store: a purchase paid in gems taken by the game's own rules or refused when the balance
    /// is short, a purchase paid in dollars left to the billing service, pack bonuses and when an
    /// offer opens.
    /// </summary>
    public class PurchaseTests : EngineTestBase
    {
        public PurchaseTests()
        {
            LevelsStorage.Instance.Initialize();
            UserStorage.Instance.Initialize();
            PurchaseStorage.Instance.Initialize();
        }

        /// <summary>
        /// Opens the energy popup and clicks its refill button.
        /// </summary>
        private static PopupBuyEnergy ClickRefill()
        {
            // A frame runs after creation so the popup is set up before its button is pressed.
            var popup = UIManager.Instance.CreateNewUIElement<PopupBuyEnergy>(UIElementType.PopupBuyEnergy);
            EngineHost.Frame();
            // SendMessage calls OnClick on the button's components as a tap would;
            // DontRequireReceiver avoids an error if none has it.
            popup.BtnRefill.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            EngineHost.Frame();
            return popup;
        }

        [Fact]
        public void AnEnergyRefillPaidInGemsTakesItsPriceAndFillsEnergy()
        {
            var user = UserStorage.Instance;
            user.ModifyGemValue(15);
            user.ModifyEnergy(-3);

            var popup = ClickRefill();

            // The refill costs 10 gems here: 15 - 10 = 5; energy is back to 5 and the popup has
            // been destroyed, which Unity's == reports as null.
            Assert.Equal(5, user.Gems.TotalValue);
            Assert.Equal(5, user.Energy.TotalValue);
            Assert.True(popup == null);
        }

        [Fact]
        public void ARefillTheGemsDoNotCoverIsRefusedAndOffersGemPacksInstead()
        {
            var user = UserStorage.Instance;
            user.ModifyGemValue(9);
            user.ModifyEnergy(-3);

            ClickRefill();

            // 9 gems are short of the 10-gem price, so gems and energy (5 - 3 = 2) stay as they
            // were.
            Assert.Equal(9, user.Gems.TotalValue);
            Assert.Equal(2, user.Energy.TotalValue);
            Assert.NotNull(UIManager.Instance.GetUiElement<PopupNotEnough>());
        }

        [Fact]
        public void AGemPackBoughtInTheShopGoesToTheBillingServiceAndStaysUnpaid()
        {
            // Clears the requests recorded by the billing plugin, so the Contains check sees only
            // this test's request.
            GoogleIAB.StandInReset();
            var shop = UIManager.Instance.CreateNewUIElement<PopupShop>(UIElementType.PopupShop, true, false);
            shop.OpenTab(ShopTabType.Gems, true);
            EngineHost.Frame();
            var packs = shop.GetComponentsInChildren<PurchaseView>();

            // The gems tab shows five packs; the second one is the small pack priced "$4.99".
            Assert.Equal(5, packs.Length);
            Assert.Equal("$4.99", packs[1].GetComponentsInChildren<UILabel>().Single(l => l.name == "_priceLabel").text);
            packs[1].BuyButton.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            EngineHost.Frame();

            Assert.Equal("BtnBuyGemPackSmall", packs[1].BuyButton.name);
            Assert.Contains("gem_pack_small", GoogleIAB.StandInAsked);
            // Gems stay 0 because nothing is credited until the billing service reports the
            // purchase as paid.
            Assert.Equal(0, UserStorage.Instance.Gems.TotalValue);
        }

        [Fact]
        public void APackGivesItsSaleBonusWhileTheSaleRunsAndItsFreeItemsOtherwise()
        {
            var pack = PurchaseStorage.Instance.GemsPurchases.Single(purchase => purchase.Type == PurchaseType.GemPackMedium);
            var now = DateTime.Now;

            // With no sale, the total is the pack's value plus its free items.
            Assert.Equal(pack.Value + FreeItemsPurchaseHelper.GetFreeItemsAmount(PurchaseType.GemPackMedium), pack.TotalValue);

            pack.ApplyDiscount(new Discount(DiscountType.Sales, 25, new TimeInterval(now.AddHours(-1), now.AddHours(1))));
            Assert.True(pack.IsDiscountAvailable);
            // A 25 percent sale running now adds a quarter of the value with integer division,
            // e.g. value 100 gives 100 + 25 = 125.
            Assert.Equal(pack.Value + pack.Value / 4, pack.TotalValue);

            // A sale that ended an hour ago is not available, and the total falls back to the free
            // items.
            pack.ApplyDiscount(new Discount(DiscountType.Sales, 25, new TimeInterval(now.AddHours(-2), now.AddHours(-1))));
            Assert.False(pack.IsDiscountAvailable);
            Assert.Equal(pack.Value + FreeItemsPurchaseHelper.GetFreeItemsAmount(PurchaseType.GemPackMedium), pack.TotalValue);
        }

        [Fact]
        public void ExtraMovesGoOnSaleOnceTheirLevelIsOpened()
        {
            var moves = PurchaseStorage.Instance.GetPurchase(PurchaseType.ContinueMoves);
            // Extra moves are not on sale at the start; the wins on levels 0 and 1 below make them
            // available.
            Assert.False(moves.IsAvailable);

            LevelsStorage.Instance.UpdateLevelProgress(0, new LevelProgress(1000, 1));
            LevelsStorage.Instance.UpdateLevelProgress(1, new LevelProgress(1000, 1));

            Assert.True(moves.IsAvailable);
        }
    }
}
