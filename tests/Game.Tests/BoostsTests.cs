/*
 * Every test starts the game's storages through Start, drives the loadout and buy boost popups by
 * clicking their named buttons and reading their named labels, and then often calls Restart to
 * reset the engine on the same data folder. Restart runs Start again, so the asserts after it read
 * what the first launch saved rather than what it held in memory. The last test plays level 4 with
 * the boosts panel and spends a bomb on the board.
 */
using System.Linq;
using Assets.Scripts.Boosts;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Game;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server.ACS;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Settings.GlobalInfo;
using Assets.Scripts.Shared;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Boosts bought from the level's loadout through the buy boost popup, spent, unlocked and kept
    /// over a restart.
    /// </summary>
    public class BoostsTests : EngineTestBase
    {
        public BoostsTests()
        {
            // The base constructor has already reset the engine and chosen a new data folder, so
            // every test begins with storages that have nothing saved.
            Start();
        }

        /// <summary>
        /// The storages in Bootstraper's order.
        /// </summary>
        private static void Start()
        {
            // Restart reuses this method, so a reload follows the same sequence as the first
            // start; keep the order when adding a storage.
            LevelsStorage.Instance.Initialize();
            UserStorage.Instance.Initialize();
            PurchaseStorage.Instance.Initialize();
            ACSController.Instance.Initialize();
            GlobalInfo.Instance.Initialize();
            BoostsManager.Instance.Initialize();
        }

        private static void Restart()
        {
            EngineHost.Reset();
            // The current data folder is assigned again after the reset, so the restarted storages
            // load the files the first launch wrote.
            EngineHost.DataPath = EngineHost.DataPath;
            Start();
        }

        /// <summary>
        /// Opens level 6's loadout (bombs in its first slot) and the buy boost popup of its bombs.
        /// </summary>
        private static PopupBuyBoost OpenBombOffer(out PopupLoadOut loadout)
        {
            loadout = UIManager.Instance.CreateNewUIElement<PopupLoadOut>(UIElementType.PopupLoadOut, true, false);
            // Initialize takes the zero-based level index, so 5 is level 6.
            loadout.Initialize(5);
            // One frame lets the loadout build its slots before Click looks up BuyButton0; Click
            // uses Single, which throws if that button is missing or appears twice.
            EngineHost.Frame();
            Click(loadout, "BuyButton0");
            return UIManager.Instance.GetUiElement<PopupBuyBoost>();
        }

        private static string Text(Component popup, int index, string labelName)
        {
            // ElementAt picks the index-th label of that name in hierarchy order, so indexes 0 to
            // 2 are the first to third pack rows; a missing row throws.
            return popup.GetComponentsInChildren<UILabel>().Where(l => l.name == labelName).ElementAt(index).text;
        }

        [Fact]
        public void BombsBoughtInTheBuyBoostPopupTakeTheirPriceAndAreStillThereAfterARestart()
        {
            // 300 coins covers the x6 pack at 225 and leaves 75.
            UserStorage.Instance.ModifyXCoinsValue(300);
            PopupLoadOut loadout;
            var popup = OpenBombOffer(out loadout);

            Assert.Equal("Bomb", Text(popup, 0, "_title"));
            Assert.Equal(new[] { "x3", "x6", "x9" }, Enumerable.Range(0, 3).Select(i => Text(popup, i, "_labelCount")));
            // The price per bomb falls with the pack size: 150/3 = 50, 225/6 = 37.5, 270/9 = 30.
            Assert.Equal(new[] { "x150", "x225", "x270" }, Enumerable.Range(0, 3).Select(i => Text(popup, i, "_labelPrice")));

            Click(popup, "BtnBuyX6");

            // Unity's == reports a destroyed object as null, so this checks that a successful
            // purchase closed the popup.
            Assert.True(popup == null);
            Assert.Equal("6", Text(loadout, 0, "_boostCount"));
            Restart();
            Assert.Equal(300 - 225, UserStorage.Instance.XCoins.TotalValue);
            Assert.Equal(6, BoostsManager.Instance.GetBoostByType(BoostType.Bomb).Amount.TotalValue);
        }

        [Fact]
        public void ABoostPackTheXCoinsDoNotCoverIsRefusedAndOffersXCoinsInstead()
        {
            // 149 is one coin short of the cheapest pack, priced at 150.
            UserStorage.Instance.ModifyXCoinsValue(149);
            PopupLoadOut loadout;
            var popup = OpenBombOffer(out loadout);

            Click(popup, "BtnBuyX3");

            Assert.True(popup != null);
            Assert.NotNull(UIManager.Instance.GetUiElement<PopupNotEnough>());
            Assert.Equal(149, UserStorage.Instance.XCoins.TotalValue);
            Assert.Equal(0, BoostsManager.Instance.GetBoostByType(BoostType.Bomb).Amount.TotalValue);
        }

        [Fact]
        public void SpendingStopsAtNoneTheMostOwnedComeFirstAndUnlocksAreKept()
        {
            var boosts = BoostsManager.Instance;
            boosts.IncreaseBoostAmount(BoostType.Prism, 2);
            boosts.IncreaseBoostAmount(BoostType.Rain, 1);
            boosts.AddLevelAvailableBoostType(BoostType.Prism);

            // Rain holds one, so the second decrease finds none left; the assert after the restart
            // expects 0, not -1.
            boosts.DecreaseBoostAmount(BoostType.Rain);
            boosts.DecreaseBoostAmount(BoostType.Rain);

            Restart();
            Assert.Equal(0, BoostsManager.Instance.GetBoostByType(BoostType.Rain).Amount.TotalValue);
            // Prism, with 2, sorts ahead of Rain, with 0.
            Assert.Equal(BoostType.Prism, BoostsManager.Instance.GetAmountSortedBoostList()[0]);
            Assert.True(BoostsManager.Instance.IsBoostTypeUnlocked(BoostType.Prism));
            // The unlock survives the restart, while the availability for the level does not.
            Assert.False(BoostsManager.Instance.IsBoostAvailable(BoostType.Prism));
        }

        [Fact]
        public void BombPutOnAPlainGemInALevelBecomesABombAndIsSpentAndLoggedWithTheCountLeft()
        {
            GameLevel.Open();
            BoostsManager.Instance.IncreaseBoostAmount(BoostType.Bomb, 2);
            // Clears the recorded analytics events so the Single lookup below finds only this
            // test's boost_used.
            Infinario.Infinario.StandInReset();
            try
            {
                // Level 4 offers the Bomb in its first slot.
                GameLevel.Start(3, true);
                // The first visible gem in the storage is the target cell for the bomb.
                var cell = ObjectsStorage<BaseGameObject>.Instance.ObjectsStorageList.First(o => o.ObjectGroup == ObjectGroupEnum.Gem && o.Visible).Coordinates;

                // Clicking the first slot arms the bomb; the press and release then land on the
                // target cell at world point (3x, 3y).
                GameLevel.Click("Boost0");
                Input.Press(3f * cell.X, 3f * cell.Y);
                EngineHost.Frame();
                Input.Release(3f * cell.X, 3f * cell.Y);
                GameLevel.Run(1f);

                Assert.Equal(ObjectTypeEnum.PowerUpBomb, CellSuperVisor.Instance.Container[cell.X, cell.Y].GamePlayObject.ObjectType);
                Assert.Equal(1, BoostsManager.Instance.GetBoostByType(BoostType.Bomb).Amount.TotalValue);
                var used = Infinario.Infinario.StandInTracked.Single(e => e.Key == "boost_used").Value;
                // number_in_player_bank is the count left after spending: 2 bought, 1 used, 1
                // left.
                Assert.Equal(1, used["number_in_player_bank"]);
            }
            finally
            {
                // Closing in finally leaves the level even when an assert fails, so the next test
                // starts without a running Game scene.
                GameLevel.Close();
            }
        }
    }
}
