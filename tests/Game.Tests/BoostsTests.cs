using Assets.Scripts.Boosts;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server.Store.Purchases;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Boosts bought with gems as PopupBuyBoost buys them, spent, unlocked and kept over a restart.
    /// </summary>
    public class BoostsTests : EngineTestBase
    {
        public BoostsTests()
        {
            Start();
        }

        /// <summary>
        /// The storages in Bootstraper's order.
        /// </summary>
        private static void Start()
        {
            LevelsStorage.Instance.Initialize();
            UserStorage.Instance.Initialize();
            BoostsManager.Instance.Initialize();
        }

        private static void Restart()
        {
            EngineHost.Reset();
            EngineHost.DataPath = EngineHost.DataPath;
            Start();
        }

        /// <summary>
        /// The in-game offer of a pack of three bombs, priced as BuyButton prices it.
        /// </summary>
        private static ItemDiscountPurchase BombPackInGame()
        {
            var price = DefaultBoostsPrices.Instance.GetPrice(BoostType.Bomb, BoostShop.InGame);
            var purchase = new ItemDiscountPurchase(BoostsHelper.GetBoostPurchase(BoostType.Bomb, price));
            purchase.Value = BoostsHelper.GetBoostCountByType(BoostType.Bomb);
            return purchase;
        }

        /// <summary>
        /// PopupBuyBoost.BoostPurchaseComplete: nothing unless the balance covers the price, else
        /// the boosts, then the payment.
        /// </summary>
        private static void BuyAsPopupBuyBoost(ItemDiscountPurchase purchase)
        {
            if (!purchase.CanBuy())
            {
                return;
            }

            BoostsManager.Instance.IncreaseBoostAmount(BoostType.Bomb, purchase.Value);
            purchase.Buy(null);
            UserStorage.Instance.Save();
        }

        [Fact]
        public void BombsBoughtWithGemsTakeTheirPriceAndAreStillThereAfterARestart()
        {
            UserStorage.Instance.ModifyGemValue(20);
            var purchase = BombPackInGame();

            BuyAsPopupBuyBoost(purchase);

            Restart();
            Assert.Equal(Currency.Gems, purchase.Price.Currency);
            Assert.Equal(20 - (int) purchase.Price.Value, UserStorage.Instance.Gems.TotalValue);
            Assert.Equal(3, BoostsManager.Instance.GetBoostByType(BoostType.Bomb).Amount.TotalValue);
        }

        [Fact]
        public void ABoostPurchaseTheGemsDoNotCoverIsRefused()
        {
            var purchase = BombPackInGame();
            UserStorage.Instance.ModifyGemValue((int) purchase.Price.Value - 1);

            BuyAsPopupBuyBoost(purchase);
            purchase.Buy(null);

            Assert.Equal((int) purchase.Price.Value - 1, UserStorage.Instance.Gems.TotalValue);
            Assert.Equal(0, BoostsManager.Instance.GetBoostByType(BoostType.Bomb).Amount.TotalValue);
        }

        [Fact]
        public void SpendingStopsAtNoneTheMostOwnedComeFirstAndUnlocksAreKept()
        {
            var boosts = BoostsManager.Instance;
            boosts.IncreaseBoostAmount(BoostType.Prism, 2);
            boosts.IncreaseBoostAmount(BoostType.Rain, 1);
            boosts.AddLevelAvailableBoostType(BoostType.Prism);

            boosts.DecreaseBoostAmount(BoostType.Rain);
            boosts.DecreaseBoostAmount(BoostType.Rain);

            Restart();
            Assert.Equal(0, BoostsManager.Instance.GetBoostByType(BoostType.Rain).Amount.TotalValue);
            Assert.Equal(BoostType.Prism, BoostsManager.Instance.GetAmountSortedBoostList()[0]);
            Assert.True(BoostsManager.Instance.IsBoostTypeUnlocked(BoostType.Prism));
            Assert.False(BoostsManager.Instance.IsBoostAvailable(BoostType.Prism));
        }
    }
}
