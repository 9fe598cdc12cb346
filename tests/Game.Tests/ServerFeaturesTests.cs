/*
 * Tests server-backed features: daily bonus, daily event, hidden treasure chests, energy exchange
 * between friends, packaged deals, update offers and downloaded levels. UseServer points the
 * client at a port: either StandInServer, which keeps users and claims across logins, or a
 * CannedServer that answers each path with fixed JSON and records the requests it gets. Most
 * checks follow one order: Initialize the manager, subscribe to Updated, call CheckState, then
 * RunUntil the flag is set. Restart followed by Initialize checks what a new launch reads back,
 * and RunRequests is called before a check that depends on requests having reached the server.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Boosts;
using Assets.Scripts.Game.LevelTarget;
using Assets.Scripts.GameData;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups.DailyEvent;
using Assets.Scripts.HiddenTreasure;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server;
using Assets.Scripts.Server.ACS;
using Assets.Scripts.Server.DailyBonus;
using Assets.Scripts.Server.DailyEvent;
using Assets.Scripts.Server.Exchange;
using Assets.Scripts.Server.HiddenTreasure;
using Assets.Scripts.Server.Levels;
using Assets.Scripts.Server.PackagedDeals;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Server.Updates;
using Assets.Scripts.Server.UserRewards;
using Assets.Scripts.Settings.GlobalInfo;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ServerFeaturesTests : ServerTestBase
    {
        [Fact]
        public void DailyBonusIsOfferedOnceADayAndGivesItsReward()
        {
            // NewToken gives a user with no claim yet, so day 1 must be offered.
            UseServer(StandInServer.Port);
            Login(NewToken());
            DailyBonusManager.Instance.Initialize();

            CheckDailyBonus();
            Assert.True(DailyBonusManager.Instance.DailyBonusAvailable);
            Assert.Equal(1, DailyBonusManager.Instance.BonusDay);

            int xCoins = UserStorage.Instance.XCoins.TotalValue;
            DailyBonusManager.Instance.AddDailyBonus();
            // The second claim on the same day adds nothing; the 50 XCoins are one day's reward.
            DailyBonusManager.Instance.AddDailyBonus();
            Assert.Equal(xCoins + 50, UserStorage.Instance.XCoins.TotalValue);
            // Sends the claim to the server before the restart checks it.
            RunRequests();

            // The server keeps today's claim, so a new launch offers nothing today.
            Restart();
            DailyBonusManager.Instance.Initialize();
            CheckDailyBonus();
            Assert.False(DailyBonusManager.Instance.DailyBonusAvailable);
        }

        [Theory]
        [InlineData(1, 3, true, 4)]
        [InlineData(1, 7, true, 1)]
        [InlineData(3, 3, true, 1)]
        [InlineData(0, 3, false, 1)]
        public void DailyBonusDayFollowsTheLastClaim(int daysAgo, int claimedDay, bool available, int bonusDay)
        {
            // Rows trace the day rule: day 3 claimed yesterday offers day 4; day 7 claimed
            // yesterday wraps to day 1; a claim three days ago restarts at day 1; a claim today
            // offers nothing and reports day 1.
            using (var server = new CannedServer())
            {
                // The claim date is the local date moved back, written as yyyy-MM-dd with the
                // invariant culture.
                string date = DateTime.Now.Date.AddDays(-daysAgo).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                server.Answers["/xsf/dailybonus"] = "{\"rc\":0,\"answer\":{\"day\":" + claimedDay + ",\"date\":\"" + date + "\"}}";
                UseServer(server.Port);
                DailyBonusManager.Instance.Initialize();

                CheckDailyBonus();

                Assert.Equal(available, DailyBonusManager.Instance.DailyBonusAvailable);
                Assert.Equal(bonusDay, DailyBonusManager.Instance.BonusDay);
            }
        }

        [Fact]
        public void DailyEventLevelsAreWonOnceAndTheRewardsFollow()
        {
            using (var server = new CannedServer())
            {
                // An event running from an hour ago to an hour ahead, with levels 0, 1 and 5.
                server.Answers["/xsf/dailyevent"] = EventAnswer(DateTime.Now.AddHours(-1), DateTime.Now.AddHours(1));
                UseServer(server.Port);
                // Winning level 0 opens level 1, so event level 1 is playable, level 5 is not yet
                // opened and level 3 is not part of the event.
                LevelsStorage.Instance.UpdateLevelProgress(0, new LevelProgress(100, 1));
                DailyEventManager.Instance.Initialize();
                CheckDailyEvent();

                var manager = DailyEventManager.Instance;
                Assert.True(manager.DailyEventAvailable);
                Assert.True(manager.IsDailyEventLevelAvailable(1));
                Assert.False(manager.IsDailyEventLevelAvailable(5));
                Assert.False(manager.IsDailyEventLevelAvailable(3));
                Assert.Equal(RewardType.XCoins, manager.DailyEvent.GetLevelReward(1).Type);

                // A lost attempt leaves the level unfinished; only a win finishes it, after which
                // it can no longer be played.
                manager.UpdateLevelProgress(1, new LevelResult { IsWin = false });
                Assert.False(manager.DailyEvent.IsDailyEventLevelIsFinished(1));
                manager.UpdateLevelProgress(1, new LevelResult { IsWin = true });
                Assert.True(manager.DailyEvent.IsDailyEventLevelIsFinished(1));
                Assert.False(manager.IsDailyEventLevelAvailable(1));
                RunRequests();
                // The request body is matched as an exact JSON fragment, so key order and spacing
                // matter.
                Assert.Contains(server.Requests, request => request.Contains("\"event_id\":\"e1\",\"finished\":[{\"level\":1}]"));

                // The progress outlasts a restart, even before the server answers.
                Restart();
                DailyEventManager.Instance.Initialize();
                manager = DailyEventManager.Instance;
                Assert.Equal(1, manager.DailyEvent.CompletedLevels);
                Assert.False(manager.IsDailyEventCompleted);

                // Levels 1 and 5 are opened in the normal progress first; winning event levels 0
                // and 5 then finishes all three and completes the event.
                LevelsStorage.Instance.UpdateLevelProgress(1, new LevelProgress(100, 1));
                LevelsStorage.Instance.UpdateLevelProgress(5, new LevelProgress(100, 1));
                manager.UpdateLevelProgress(0, new LevelResult { IsWin = true });
                manager.UpdateLevelProgress(5, new LevelResult { IsWin = true });
                Assert.True(manager.IsDailyEventCompleted);
                // The completion rewards come in the order the answer lists them: energy, then
                // gems.
                Assert.Equal(new[] { RewardType.Energy, RewardType.Gems }, manager.GetDailyEventRewards().Select(reward => reward.Type));

                // The complete popup's button closes it and opens the rewards, which its claim gives.
                var complete = UIManager.Instance.CreateNewUIElement<DailyEventCompletePopup>(UIElementType.DailyEventCompletePopup);
                complete.Initilized(new LevelData { LevelNumber = 5 });
                EngineHost.Frame();
                Click(complete, "_okButton");
                Assert.True(complete == null);
                var rewards = UIManager.Instance.GetUiElement<DailyEventRewardsPopup>();
                // The two reward labels are expected with these texts, in the popup's hierarchy
                // order.
                Assert.Equal(new[] { "+20", "5" }, rewards.GetComponentsInChildren<UILabel>().Where(label => label.name == "_rewardLabel").Select(label => label.text));
                int gems = UserStorage.Instance.Gems.TotalValue;
                Click(rewards, "_claimButton");
                // The claim adds the event's 20 gems.
                Assert.Equal(gems + 20, UserStorage.Instance.Gems.TotalValue);
            }
        }

        [Fact]
        public void DailyEventIsNotPlayedOutsideItsTime()
        {
            using (var server = new CannedServer())
            {
                // The event ended an hour ago: it is still stored, but neither the event nor its
                // levels are available.
                server.Answers["/xsf/dailyevent"] = EventAnswer(DateTime.Now.AddHours(-3), DateTime.Now.AddHours(-1));
                UseServer(server.Port);
                DailyEventManager.Instance.Initialize();
                CheckDailyEvent();

                Assert.NotNull(DailyEventManager.Instance.DailyEvent);
                Assert.False(DailyEventManager.Instance.DailyEventAvailable);
                Assert.False(DailyEventManager.Instance.IsDailyEventLevelAvailable(0));
            }
        }

        [Fact]
        public void HiddenTreasureChestIsHiddenFoundOpenedAndExpires()
        {
            // The purchase storage is started first because the chest keys are looked up there by
            // product id.
            PurchaseStorage.Instance.Initialize();
            var storage = HiddenTreasureStorage.Instance;
            storage.Initialize();
            bool generated = false;
            storage.TreasureDataGeneratedAction += () => generated = true;
            storage.CheckTreasureDataGenerate();
            Assert.True(generated);
            // A freshly generated treasure has three chests left.
            Assert.Equal(3, storage.AvailableChestAmount);

            // The keys are the store's purchases, and a key's chest gives one of its rewards.
            Assert.Equal(new[] { PurchaseType.HiddenTreasurePack1, PurchaseType.HiddenTreasurePack2, PurchaseType.HiddenTreasurePack3 },
                storage.PurchaseItems.Select(item => PurchaseStorage.Instance.GetPurchaseByProductId(item.StoreItem).Type));
            Assert.NotNull(storage.PurchaseItems[0].GetUserReward());

            // One chest at a time goes to one of the map's hiding places.
            var places = new GameObject("Places").AddComponent<HiddenTreasurePossiblePositions>();
            // Gives the component exactly one hiding place through its private field
            // "_possitions".
            typeof(HiddenTreasurePossiblePositions).GetField("_possitions", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(places, new[] { new GameObject("Place") });
            storage.AddChest();
            // The second AddChest while a chest is out places no other one; Single fails if two
            // chests exist.
            storage.AddChest();
            var chest = UnityEngine.Object.FindObjectsOfType<TreasureChestButton>().Single();

            // Pressed, the chest is found; opened with a key, one chest less.
            bool found = false;
            storage.TreasureFoundAction += () => found = true;
            chest.OnPress(true);
            Assert.True(found);
            Assert.True(storage.TreasureFound);
            // A found chest has six hours left, with a minute allowed for elapsed test time.
            Assert.InRange(storage.GetCurrentTreasureTimeLeft(), 6 * 3600 - 60, 6 * 3600);
            bool opened = false;
            storage.TreasureOpenedAction += () => opened = true;
            storage.OnTreasureOpenedAction();
            Assert.True(opened);
            Assert.False(storage.TreasureFound);
            Assert.Equal(2, storage.AvailableChestAmount);

            // A chest found seven hours ago has expired by the next launch.
            storage.CurrentTreasureFoundDate = DateTime.Now.AddHours(-7);
            storage.TreasureFound = true;
            Restart();
            storage = HiddenTreasureStorage.Instance;
            storage.Initialize();
            bool expired = false;
            storage.TreasureExpiredAction += () => expired = true;
            storage.CheckUpdate();
            storage.CheckTreasureDataGenerate();
            Assert.True(expired);
            Assert.False(storage.TreasureFound);
            // The expired chest is gone and counted as used: 2 becomes 1.
            Assert.Equal(1, storage.AvailableChestAmount);
        }

        [Fact]
        public void EnergySentToAFriendIsReceivedAndAccepted()
        {
            UseServer(StandInServer.Port);
            // The friend's token is kept so the same user can log in again after the sender has
            // sent.
            string friendToken = NewToken();
            Login(friendToken);
            string friend = ServerTools.Instance.User.Id;
            ServerTools.Instance.Logout();

            Login(NewToken());
            string sender = ServerTools.Instance.User.Id;
            ExchangeManager.Instance.Initialize();
            ExchangeManager.Instance.SendEnergy(friend);
            // Sends the gift to the server before logging out.
            RunRequests();
            ServerTools.Instance.Logout();

            Login(friendToken);
            SynchronizeExchange();
            Assert.True(ExchangeManager.Instance.IsReceivedRequests);
            Assert.Equal(sender, ExchangeManager.Instance.ReceivedRequests.Single().Id);

            // One gift gives one energy, once.
            int energy = UserStorage.Instance.Energy.TotalValue;
            ExchangeManager.Instance.AcceptEnergy(sender, false);
            // Accepting the same sender twice gives one energy only.
            ExchangeManager.Instance.AcceptEnergy(sender, false);
            Assert.Equal(energy + 1, UserStorage.Instance.Energy.TotalValue);
            SynchronizeExchange();
            // After the next synchronization the accepted request is no longer listed.
            Assert.False(ExchangeManager.Instance.IsReceivedRequests);
        }

        [Fact]
        public void PackagedDealIsOfferedWhileItRuns()
        {
            using (var server = new CannedServer())
            {
                // Two deals: the starter pack ended yesterday, the fun pack runs from yesterday to
                // tomorrow.
                server.Answers["/xsf/deals"] = "{\"rc\":0,\"answer\":{\"deals\":["
                    + Deal("LilStarterPack1", DateTime.Now.AddDays(-2), DateTime.Now.AddDays(-1)) + ","
                    + Deal("LilFunPack1", DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1)) + "]}}";
                UseServer(server.Port);
                PackagedDealsStorage.Instance.Initialize();
                // Nothing is offered before the storage has fetched the deals.
                Assert.Null(PackagedDealsStorage.Instance.GetAvailablePackage());

                bool updated = false;
                PackagedDealsStorage.Instance.Updated += () => updated = true;
                PackagedDealsStorage.Instance.UpdateStorage();
                RunUntil(() => updated);

                // The running deal, also on the next launch.
                Restart();
                PackagedDealsStorage.Instance.Initialize();
                var deal = PackagedDealsStorage.Instance.GetAvailablePackage();
                Assert.Equal(PurchaseType.LilFunPack1, deal.Purchase.Type);
                // The 30 gems come from the deal's offers in the canned answer.
                Assert.Equal(30, deal.Purchase.Offers[Assets.Scripts.Server.Store.Purchases.DealOfferType.Gems]);
            }
        }

        [Theory]
        [InlineData("{\"version\":\"9.0\",\"critical\":true}", true, true)]
        [InlineData("{\"version\":\"9.0\"}", true, false)]
        [InlineData("{\"version\":\"1.0.0\",\"critical\":true}", false, false)]
        [InlineData("{}", false, false)]
        public void UpdateIsOfferedForANewerVersion(string answer, bool available, bool critical)
        {
            using (var server = new CannedServer())
            {
                server.Answers["/xsf/updates"] = "{\"rc\":0,\"answer\":" + answer + "}";
                UseServer(server.Port);
                UpdatesManager.Instance.Initialize();
                bool updated = false;
                UpdatesManager.Instance.Updated += () => updated = true;
                UpdatesManager.Instance.CheckUpdates();
                RunUntil(() => updated);

                Assert.Equal(available, UpdatesManager.Instance.IsUpdateAvailable);
                Assert.Equal(critical, UpdatesManager.Instance.IsCriticalUpdate);
            }
        }

        [Fact]
        public void DownloadedLevelTakesThePlaceOfTheBundledOne()
        {
            UseServer(StandInServer.Port);
            Login(NewToken());
            LevelsUpdater.Instance.Initialize();
            ACSController.Instance.Initialize();
            GlobalInfo.Instance.Initialize();
            BoostsManager.Instance.Initialize();
            // The stand-in keeps version 2 of level 0 as a client posted it; the file lies here.
            string file = Path.Combine(Application.persistentDataPath, "lt_1.txt");
            // The level is written through CryptoScript.Crypt, the form the test expects the
            // downloader to read; its v="12" becomes the restriction value checked below.
            File.WriteAllText(file, CryptoScript.Crypt("<Level><Task p1=\"1\" p2=\"2\" p3=\"3\"/><T t=\"4\" o1=\"5\"/><L t=\"0\" v=\"12\"/><Drop/><Grid rows=\"1\" cols=\"1\"><C/></Grid></Level>"));
            // Posts version 2 with level 0 at a file URI, so the download reads the local file.
            Post("levels", "{\"version\":2,\"levels\":[{\"number\":0,\"url\":\"" + new Uri(file).AbsoluteUri + "\"}]}");

            int updated = -1;
            LevelsUpdater.Instance.Updated += level => updated = level;
            LevelsUpdater.Instance.UpdateLevels();
            // Updated reports the number of the level it replaced, 0 here.
            RunUntil(() => updated == 0);
            Assert.Equal(LevelTargetEnum.FillBar, LevelsStorage.Instance.LevelsType[0]);
            Assert.Equal(12, LevelLoader.LoadLevel(0).RestrictionValue);

            // The next launch, at version 2, is offered nothing.
            Restart();
            LevelsUpdater.Instance.Initialize();
            bool offered = false;
            LevelsUpdater.Instance.Updated += level => offered = true;
            LevelsUpdater.Instance.UpdateLevels();
            RunRequests();
            // The stored version is already 2, so the next launch fires no Updated.
            Assert.False(offered);
        }

        /// <summary>
        /// Subscribes before CheckState so an Updated raised during the call is not missed, and
        /// unsubscribes afterwards so a later check cannot set this stale flag.
        /// </summary>
        private static void CheckDailyBonus()
        {
            bool updated = false;
            Action onUpdated = () => updated = true;
            DailyBonusManager.Instance.Updated += onUpdated;
            DailyBonusManager.Instance.CheckState();
            RunUntil(() => updated);
            DailyBonusManager.Instance.Updated -= onUpdated;
        }

        private static void SynchronizeExchange()
        {
            bool updated = false;
            Action onUpdated = () => updated = true;
            ExchangeManager.Instance.Updated += onUpdated;
            ExchangeManager.Instance.CheckState();
            RunUntil(() => updated);
            ExchangeManager.Instance.Updated -= onUpdated;
        }

        private static void CheckDailyEvent()
        {
            bool updated = false;
            Action onUpdated = () => updated = true;
            DailyEventManager.Instance.Updated += onUpdated;
            DailyEventManager.Instance.CheckState();
            RunUntil(() => updated);
            DailyEventManager.Instance.Updated -= onUpdated;
        }

        private static string Deal(string type, DateTime start, DateTime end)
        {
            // A dollar-priced deal offering 30 gems, with start and end in the round-trip "o"
            // format.
            return "{\"purchase\":{\"type\":\"" + type + "\",\"price\":4.99,\"currency\":\"Dollars\",\"offers\":{\"Gems\":30}},"
                + "\"time\":{\"start\":\"" + start.ToString("o") + "\",\"end\":\"" + end.ToString("o") + "\"}}";
        }

        /// <summary>
        /// An event of levels 0, 1 and 5 running from start to end.
        /// </summary>
        private static string EventAnswer(DateTime start, DateTime end)
        {
            // Each event level has its own reward (gems, XCoins, a bomb boost); finishing all
            // three gives 5 energy and 20 gems.
            return "{\"rc\":0,\"answer\":{\"event\":{\"id\":\"e1\",\"time\":{\"start\":\"" + start.ToString("o") + "\",\"end\":\"" + end.ToString("o") + "\"},"
                + "\"levels\":[{\"level\":0,\"reward\":{\"type\":\"Gems\",\"amount\":5}},{\"level\":1,\"reward\":{\"type\":\"XCoins\",\"amount\":100}},{\"level\":5,\"reward\":{\"type\":\"BoostBomb\",\"amount\":1}}],"
                + "\"rewards\":[{\"type\":\"Energy\",\"amount\":5},{\"type\":\"Gems\",\"amount\":20}]}}}";
        }
    }
}
