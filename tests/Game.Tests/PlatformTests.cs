using System;
using System.Collections.Generic;
using System.Linq;
using Analytics;
using Assets.Scripts.GameData;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.Navigation.Scenes.VideoAd;
using Assets.Scripts.HelpShift;
using AppodealAds.Unity.Api;
using Assets.Scripts.InApps;
using Assets.Scripts.Notifications;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server.ACS;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.Settings.GlobalInfo;
using MATSDK.Android;
using Plugins.Vungle;
using Prime31;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Ads, analytics, the in-app store and notifications through PlatformServices with its Google
    /// Play handler, InAppsManager and NotificationsManager, over the SDK stand-ins.
    /// </summary>
    public class PlatformTests : EngineTestBase, IDisposable
    {
        public PlatformTests()
        {
            VungleDroid.StandInReset();
            Appodeal.StandInReset();
            GoogleIAB.StandInReset();
            FlurryAndroid.StandInReset();
            MATBinding.StandInReset();
            AppsFlyer.StandInReset();
            Infinario.Infinario.StandInReset();
            LocalNotification.StandInReset();
            LevelsStorage.Instance.Initialize();
            UserStorage.Instance.Initialize();
            PurchaseStorage.Instance.Initialize();
        }

        private static PlatformServices Platform
        {
            get { return PlatformServices.Instance; }
        }

        /// <summary>
        /// LevelsStorage outlives the test: the banner's subscription to its updates goes with
        /// the test's PlatformServices.
        /// </summary>
        public new void Dispose()
        {
            // Because the class lists IDisposable again, the interface call made at the end of
            // each test lands on this hiding method. The method must therefore call base.Dispose
            // itself, after detaching from level updates.
            Platform.UnsubscribeFromLevelsUpdate();
            base.Dispose();
        }

        /// <summary>
        /// Wins the levels before this one, so that it is the highest opened (counted from 0).
        /// </summary>
        private static void OpenLevels(int maxOpenedLevel)
        {
            // Wins levels 0 to maxOpenedLevel minus 1: OpenLevels(5) wins 0 to 4, making 5 the
            // highest opened level. A later OpenLevels(7) wins 0 to 4 again and then 5 and 6.
            for (var level = 0; level < maxOpenedLevel; level++)
            {
                LevelsStorage.Instance.UpdateLevelProgress(level, new LevelProgress(1000, 1));
            }
        }

        [Fact]
        public void VideoAdIsOfferedOnceReadyAndRewardsOnlyAViewWatchedToTheEnd()
        {
            var loaded = new List<bool>();
            var opened = 0;
            var rewards = new List<bool>();
            Platform.InitVideoAd();
            Platform.SubscribeToVideoAdEvents(loaded.Add, () => opened++, () => { }, (needReward, amount) => rewards.Add(needReward));

            Platform.ShowVideoAd();
            Assert.False(Platform.IsVideoAdAvailable());
            Assert.Equal(0, opened);

            // Readying an ad reports true to the loaded handler once. The test readies an ad again
            // before the second ShowVideoAd; the two views finish with false then true, and the
            // rewards list records needReward in that order.
            VungleDroid.StandInReadyAd();
            Assert.Equal(new[] { true }, loaded);
            Platform.ShowVideoAd();
            VungleDroid.StandInFinishAd(false);
            VungleDroid.StandInReadyAd();
            Platform.ShowVideoAd();
            VungleDroid.StandInFinishAd(true);

            Assert.Equal(2, opened);
            Assert.Equal(new[] { false, true }, rewards);
        }

        [Fact]
        public void VideoAdRewardScreenGoesOnToOneLevelPopup()
        {
            ACSController.Instance.Initialize();
            GlobalInfo.Instance.Initialize();
            var popup = UIManager.Instance.CreateNewUIElement<PopupVideoAd>(UIElementType.PopupVideoAd);
            popup.Initialize(VideoAdPopupType.Reward, 5, 2);

            // Clicking the reward screen's _coolButton and running one frame must close this popup
            // and open exactly one PopupLoadOut.
            popup.GetComponentsInChildren<UIButton>().Single(button => button.name == "_coolButton").SendMessage("OnClick");
            EngineHost.Frame();

            Assert.Null(UIManager.Instance.GetUiElement<PopupVideoAd>());
            Assert.Single(UnityEngine.Object.FindObjectsOfType<PopupLoadOut>());
        }

        [Fact]
        public void BannerShowsPastTheSixthLevelAndTheInterstitialEveryThirdAttemptFromTheEighth()
        {
            Appodeal.StandInLoad(Appodeal.BANNER | Appodeal.INTERSTITIAL);
            OpenLevels(5);
            Platform.InitAd();
            Assert.False(Appodeal.StandInBannerShowing);

            OpenLevels(7);
            Assert.True(Appodeal.StandInBannerShowing);

            // Attempts reach 2, then 3; the three ShowFullscreenAd calls come at counts 2, 3 and
            // 3, and only one interstitial may be shown across them.
            Platform.IncreaseLevelAttemptCounter();
            Platform.IncreaseLevelAttemptCounter();
            Platform.ShowFullscreenAd();
            Platform.IncreaseLevelAttemptCounter();
            Platform.ShowFullscreenAd();
            Platform.ShowFullscreenAd();

            Assert.Equal(1, Appodeal.StandInShown.Count(shown => shown == Appodeal.INTERSTITIAL));
        }

        [Fact]
        public void BuyingNoAdsHidesTheBannerAndKeepsEveryAdAway()
        {
            Appodeal.StandInLoad(Appodeal.BANNER | Appodeal.INTERSTITIAL);
            OpenLevels(10);
            Platform.InitAd();
            Assert.True(Appodeal.StandInBannerShowing);

            GoogleIAB.StandInPayNext("remove_all_ads");
            PurchaseStorage.Instance.GetPurchase(PurchaseType.RemoveAllAds).Buy(null);

            Assert.False(Appodeal.StandInBannerShowing);
            Assert.True(UserStorage.Instance.BannerAdsRemoved.Value);
            // Even after three more attempts, neither ShowFullscreenAd nor ShowAd may bring back
            // the banner or show an interstitial.
            for (var attempt = 0; attempt < 3; attempt++)
            {
                Platform.IncreaseLevelAttemptCounter();
            }
            Platform.ShowFullscreenAd();
            Platform.ShowAd();
            Assert.False(Appodeal.StandInBannerShowing);
            Assert.DoesNotContain(Appodeal.INTERSTITIAL, Appodeal.StandInShown);
        }

        [Fact]
        public void ALevelStartAndItsWinReachEveryAnalyticsServiceWithTheirParameters()
        {
            var level = new LevelData { LevelNumber = 0 };
            var result = new LevelResult
            {
                IsWin = true,
                IsFinished = true,
                Score = 1500,
                Stars = 2,
                MovesLeft = 3,
                ObjectivesLeft = new Dictionary<string, object>(),
                StartObjectives = new Dictionary<string, object>()
            };

            Platform.LogLevelStart(level);
            Platform.LogLevelAttemptedEvent(level, result);

            // Level number 0 is reported as 1 to Flurry, MAT and AppsFlyer. The win shows as
            // result 1 for Flurry and as passed for Infinario, whose level events must come in the
            // order start, then end.
            var attempted = FlurryAndroid.StandInEvents.Single(e => e.Key == "LevelAttemptedEvent").Value;
            Assert.Equal("1", attempted["level_number"]);
            Assert.Equal("1", attempted["result"]);
            Assert.Equal("3", attempted["moves_left"]);
            Assert.Contains(MATBinding.StandInEvents, e => e.name == "level_achieved" && e.level == 1 && e.contentId == "1500");
            Assert.Contains(new KeyValuePair<string, string>("1_level_complete", "Complete"), AppsFlyer.StandInEvents);
            var levelEvents = Infinario.Infinario.StandInTracked.Where(e => e.Key.StartsWith("level")).ToList();
            Assert.Equal(new[] { "level start", "level_end" }, levelEvents.Select(e => e.Key));
            Assert.Equal("passed", levelEvents[1].Value["result"]);
        }

        [Fact]
        public void AGemPackStaysUnpaidAndAddsNothingUntilPaidThenAddsItsGemsOnce()
        {
            var pack = (ItemDiscountPurchase)PurchaseStorage.Instance.GetPurchase(PurchaseType.GemPackSmall);
            var gems = UserStorage.Instance.Gems.TotalValue;
            var completed = 0;

            // Without PayNext the store is asked for the product but pays nothing, so gems stay
            // the same and the callback never runs; the callback increments completed, and its
            // result is just the comparison.
            pack.Buy(() => ++completed > 0);
            Assert.Equal(new[] { "gem_pack_small" }, GoogleIAB.StandInAsked);
            Assert.Equal(gems, UserStorage.Instance.Gems.TotalValue);
            Assert.Equal(0, completed);

            // After PayNext the same Buy adds the pack's TotalValue in gems and runs the callback
            // exactly once.
            GoogleIAB.StandInPayNext("gem_pack_small");
            pack.Buy(() => ++completed > 0);
            Assert.Equal(gems + pack.TotalValue, UserStorage.Instance.Gems.TotalValue);
            Assert.Equal(1, completed);
        }

        [Fact]
        public void RestoringGivesBackTheNoAdsBoughtBefore()
        {
            var results = new List<bool>();
            GoogleIAB.StandInOwn("remove_banner_ads");
            InAppsManager.Instance.RestoreFinish += results.Add;

            InAppsManager.Instance.RestoreInAppPurchases();

            Assert.Equal(new[] { true }, results);
            Assert.True(Platform.GetNoAds(AdType.Banner));
            Assert.False(Platform.GetNoAds(AdType.Video));
        }

        [Fact]
        public void NotificationsAreScheduledForFullEnergyAndDaysAwayOnlyWhileTurnedOn()
        {
            // Energy is lowered by 2 so that it is not full and a notification for full energy
            // gets scheduled.
            UserStorage.Instance.ModifyEnergy(-2);
            NotificationsManager.Instance.Initialize();

            NotificationsManager.Instance.ScheduleRemoteNotifications();

            // The first delay, for full energy, must fall between 3500 and 3600 seconds; the rest
            // are one day (86400) and three days (259200) away.
            var delays = LocalNotification.StandInScheduled.Select(notification => notification.DelaySeconds).ToList();
            Assert.InRange(delays[0], 3500, 3600);
            Assert.Equal(new long[] { 86400, 3 * 86400 }, delays.Skip(1));

            // Turning notifications off and scheduling again must leave nothing scheduled, the
            // earlier three included.
            NotificationsManager.Instance.SetNotificationsActivated(false);
            NotificationsManager.Instance.ScheduleRemoteNotifications();
            Assert.Empty(LocalNotification.StandInScheduled);
        }
        [Fact]
        public void HelpIsAskedOfTheHelpshiftStandInWhichHasNoUnreadMessages()
        {
            HelpShiftManager.Instance.ShowFAQs();

            Assert.Equal(0, HelpShiftManager.Instance.GetCountNewConversation());
            Assert.False(HelpShiftManager.Instance.GetStateConversation());
        }
    }
}
