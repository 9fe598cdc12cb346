/*
 * Tests drive the achievements end to end. Each test readies the service's list of achievements
 * with AGSClient.StandInReady, starts the manager, feeds the board events through Move or direct
 * OnChanged calls, and then checks three things: the storage, the progress sent to
 * AGSAchievementsClient, and the MAT events recorded. xUnit builds a new instance for each test,
 * so the constructor initializes the level and user storages and builds a new board every time.
 * Some tests save, call Restart and initialize again, and expect the saved counts and completions
 * to come back.
 */
using System.Linq;
using Assets.Scripts.Achievements;
using Assets.Scripts.Achievements.Items;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Configuration;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Shared;
using MATSDK.Android;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Achievements named by the platform's service (the GameCircle stand-in, readied by the test),
    /// counted from the board's events while a level is played, reported back to the service
    /// through the Google Play handler that AchievementsManager selects, and kept in
    /// AchievementsStorage.
    /// </summary>
    public class AchievementsTests : EngineTestBase
    {
        /// <summary>
        /// The board whose OnChanged events the subscribed achievements count.
        /// </summary>
        private readonly CellSuperVisor _board;

        public AchievementsTests()
        {
            MATBinding.StandInReset();
            LevelsStorage.Instance.Initialize();
            UserStorage.Instance.Initialize();
            _board = new GameObject("CellSuperVisor").AddComponent<CellSuperVisor>();
        }

        private static BaseAchievement Achievement(AchievementType type)
        {
            return AchievementsStorage.Instance.GetAchievementByType(type);
        }

        /// <summary>
        /// Builds one entry in the service's list from its id, whether the service holds it
        /// unlocked, and its points; the first test reads the points back as the achievement's
        /// Reward, 25 for dragon_novice.
        /// </summary>
        private static AGSAchievement AtService(string id, bool isUnlocked, int points = 10)
        {
            return new AGSAchievement { id = id, isUnlocked = isUnlocked, pointValue = points };
        }

        /// <summary>
        /// The achievements start as Bootstraper starts them, and listen to the level's board as
        /// its building does.
        /// </summary>
        private static void StartAchievements()
        {
            AchievementsManager.Instance.Initialize();
            AchievementsManager.Instance.SubscribeAllAchievementsToCellSupervisorChanged();
        }

        /// <summary>
        /// One move on the board: the track starts, the pieces of these types are collected, and
        /// the board settles.
        /// </summary>
        private void Move(params ObjectTypeEnum[] collected)
        {
            // The tests show that the pieces collected between a start and a stop count per piece,
            // not per move: five ObstacleDigging pieces in one Move add five diggings, while two
            // Moves of one gem each count two matches.
            _board.OnChanged("Track Start Work Event", Point.Default, null);
            foreach (var type in collected)
            {
                var piece = new GameObject(type.ToString()).AddComponent<BaseGameObject>();
                // The configuration is built with all its parts null and only ObjectType set, the
                // one property the tests vary.
                piece.Configuration = new StrategyConfiguration<BaseGameObject>(null, null, null, null, null, null) { ObjectType = type };
                _board.OnChanged("Game Object collected Event", Point.Default, piece);
            }
            _board.OnChanged("Track Stop Work Event", Point.Default, null);
        }

        private static void Restart()
        {
            // Resets the engine host as a new launch, then assigns to DataPath the value it reads
            // after the reset; the tests that call this expect data written by SaveDataInStorage
            // before the reset to be found after it.
            EngineHost.Reset();
            EngineHost.DataPath = EngineHost.DataPath;
        }

        [Fact]
        public void InitializeStoresTheAchievementsTheServiceNamesAndSkipsIdsWithNoType()
        {
            // top_scorer has no AchievementType, so only the other two are stored, in the
            // service's order.
            AGSClient.StandInReady(AtService("dragon_novice", true, 25), AtService("digging_with_a_spoon", false), AtService("top_scorer", true));
            string reported = null;
            // The callback's two values are joined with a space, so "False " means an error of
            // False and an empty or null message.
            AchievementsManager.Instance.SubscribeToInitializeComplete((error, message) => reported = error + " " + message);

            StartAchievements();

            Assert.Equal(new[] { AchievementType.DragonNovice, AchievementType.DiggingWithSpoon }, AchievementsStorage.Instance.Achievements.Select(a => a.Type));
            Assert.True(Achievement(AchievementType.DragonNovice).IsComplete);
            Assert.Equal(25, Achievement(AchievementType.DragonNovice).Reward);
            Assert.False(Achievement(AchievementType.DiggingWithSpoon).IsComplete);
            Assert.True(AchievementsManager.Instance.IsInitialized());
            Assert.Equal("False ", reported);
        }

        [Fact]
        public void AnAchievementCompleteHereButLockedAtTheServiceIsSentAt100()
        {
            AGSClient.StandInReady(AtService("digging_with_a_spoon", true));
            StartAchievements();
            // The achievement is saved as complete here; the service is then readied again with it
            // locked, and after Restart, Initialize sends it at 100.
            AchievementsManager.Instance.SaveDataInStorage();

            // The service lost the unlock; the next launch finds it locked there.
            AGSClient.StandInReady(AtService("digging_with_a_spoon", false));
            Restart();
            AchievementsManager.Instance.Initialize();

            Assert.Equal(100f, AGSAchievementsClient.StandInProgress["digging_with_a_spoon"]);
        }

        [Fact]
        public void DiggingAchievementCompletesOnTheMoveThatDigsItsTargetReachesTheServiceAndStaysDoneAfterARestart()
        {
            AGSClient.StandInReady(AtService("digging_with_a_spoon", false));
            StartAchievements();

            // Four diggings, then one digging with a gem, make five in all, which is short of the
            // target, and no progress has reached the service yet.
            Move(Enumerable.Repeat(ObjectTypeEnum.ObstacleDigging, 4).ToArray());
            Move(ObjectTypeEnum.ObstacleDigging, ObjectTypeEnum.GemRed);
            Assert.False(Achievement(AchievementType.DiggingWithSpoon).IsComplete);
            Assert.Empty(AGSAchievementsClient.StandInProgress);

            // Five more make ten and complete it. The service gets 100, and MAT records one
            // achievement_unlocked event whose contentId is the type's name.
            Move(Enumerable.Repeat(ObjectTypeEnum.ObstacleDigging, 5).ToArray());
            Assert.True(Achievement(AchievementType.DiggingWithSpoon).IsComplete);
            Assert.Equal(100f, AGSAchievementsClient.StandInProgress["digging_with_a_spoon"]);
            Assert.Equal(new[] { "DiggingWithSpoon" }, MATBinding.StandInEvents.Where(e => e.name == "achievement_unlocked").Select(e => e.contentId));

            // The next launch starts the achievements as Bootstraper does.
            Restart();
            // Only Initialize runs this time, without the board subscription, and the achievement
            // still reads as complete.
            AchievementsManager.Instance.Initialize();
            Assert.True(Achievement(AchievementType.DiggingWithSpoon).IsComplete);
        }

        [Fact]
        public void MatchesAreCountedOverGamesAndSessions()
        {
            AGSClient.StandInReady(AtService("dragon_novice", false), AtService("dragon_veteran", false));
            StartAchievements();

            Move(ObjectTypeEnum.GemRed);
            Move(ObjectTypeEnum.GemBlue);
            AchievementsManager.Instance.SaveDataInStorage();
            Restart();

            // Two one-gem moves give two matches, and both survive the Restart. DragonVeteran at
            // 0.1 percent for 2 matches implies a target of 2000 (2 / 2000 * 100 = 0.1), and the
            // service got the same figure.
            Assert.Equal(2, AchievementsStorage.Instance.MatchCount);
            Assert.Equal(2, Achievement(AchievementType.DragonNovice).CurrentValue);
            Assert.Equal(0.1f, Achievement(AchievementType.DragonVeteran).GetProgressInPercent(), 3);
            Assert.Equal(0.1f, AGSAchievementsClient.StandInProgress["dragon_veteran"], 3);
        }

        [Fact]
        public void OneDayAchievementCompletesAtItsCountOfLevelsPlayedThatDay()
        {
            AGSClient.StandInReady(AtService("enjoyer_of_dragons", false), AtService("hero_of_dragons", false));
            StartAchievements();

            for (var level = 0; level < 5; level++)
            {
                // Five game-start events stand for five levels played that day.
                _board.OnChanged("Game started event", Point.Default, null);
            }

            // EnjoyerOfDragons completes at five levels, while HeroOfDragons counts 5 and stays
            // incomplete, so its count is higher.
            Assert.True(Achievement(AchievementType.EnjoyerOfDragons).IsComplete);
            Assert.False(Achievement(AchievementType.HeroOfDragons).IsComplete);
            Assert.Equal(5, Achievement(AchievementType.HeroOfDragons).CurrentValue);
        }

        [Fact]
        public void WithoutTheServiceNothingIsStoredAndNothingCounted()
        {
            // With no StandInReady, the manager never initializes: it stores no achievements, and
            // the gem move counts no match.
            StartAchievements();
            Move(ObjectTypeEnum.GemRed);

            Assert.False(AchievementsManager.Instance.IsInitialized());
            Assert.Empty(AchievementsStorage.Instance.Achievements);
            Assert.Equal(0, AchievementsStorage.Instance.MatchCount);
            Assert.Empty(AGSAchievementsClient.StandInProgress);
        }
    }
}
