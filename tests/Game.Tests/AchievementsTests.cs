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
    /// Achievements counted from the board's events while a level is played, reported through the
    /// Google Play handler that AchievementsManager selects (its service is not on this device),
    /// and kept in AchievementsStorage.
    /// </summary>
    public class AchievementsTests : EngineTestBase
    {
        private readonly CellSuperVisor _board;

        public AchievementsTests()
        {
            MATBinding.StandInReset();
            LevelsStorage.Instance.Initialize();
            UserStorage.Instance.Initialize();
            AchievementsManager.Instance.Initialize();
            _board = new GameObject("CellSuperVisor").AddComponent<CellSuperVisor>();
        }

        private static BaseAchievement Achievement(AchievementType type)
        {
            return AchievementsStorage.Instance.GetAchievementByType(type);
        }

        /// <summary>
        /// Stores these achievements as the platform's service names them, still locked, and hooks
        /// them to the board.
        /// </summary>
        private static void Named(params string[] ids)
        {
            foreach (var id in ids)
            {
                AchievementsStorage.Instance.UpdateAchievementInfo(AchievementsHelper.GetAchievementTypeById(id), id, false, 10);
                Achievement(AchievementsHelper.GetAchievementTypeById(id)).SubscribeToCellSupervisorChanged();
            }
        }

        /// <summary>
        /// One move on the board: the track starts, the pieces of these types are collected, and
        /// the board settles.
        /// </summary>
        private void Move(params ObjectTypeEnum[] collected)
        {
            _board.OnChanged("Track Start Work Event", Point.Default, null);
            foreach (var type in collected)
            {
                var piece = new GameObject(type.ToString()).AddComponent<BaseGameObject>();
                piece.Configuration = new StrategyConfiguration<BaseGameObject>(null, null, null, null, null, null) { ObjectType = type };
                _board.OnChanged("Game Object collected Event", Point.Default, piece);
            }
            _board.OnChanged("Track Stop Work Event", Point.Default, null);
        }

        private static void Restart()
        {
            EngineHost.Reset();
            EngineHost.DataPath = EngineHost.DataPath;
        }

        [Fact]
        public void DiggingAchievementCompletesOnTheMoveThatDigsItsTargetAndStaysDoneAfterARestart()
        {
            Named("digging_with_a_spoon");

            Move(Enumerable.Repeat(ObjectTypeEnum.ObstacleDigging, 4).ToArray());
            Move(ObjectTypeEnum.ObstacleDigging, ObjectTypeEnum.GemRed);
            Assert.False(Achievement(AchievementType.DiggingWithSpoon).IsComplete);

            Move(Enumerable.Repeat(ObjectTypeEnum.ObstacleDigging, 5).ToArray());
            Assert.True(Achievement(AchievementType.DiggingWithSpoon).IsComplete);
            Assert.Equal(new[] { "DiggingWithSpoon" }, MATBinding.StandInEvents.Where(e => e.name == "achievement_unlocked").Select(e => e.contentId));

            // The next launch starts the achievements as Bootstraper does.
            Restart();
            AchievementsManager.Instance.Initialize();
            Assert.True(Achievement(AchievementType.DiggingWithSpoon).IsComplete);
        }

        [Fact]
        public void MatchesAreCountedOverGamesAndSessions()
        {
            Named("dragon_novice", "dragon_veteran");

            Move(ObjectTypeEnum.GemRed);
            Move(ObjectTypeEnum.GemBlue);
            AchievementsManager.Instance.SaveDataInStorage();
            Restart();

            Assert.Equal(2, AchievementsStorage.Instance.MatchCount);
            Assert.Equal(2, Achievement(AchievementType.DragonNovice).CurrentValue);
            Assert.Equal(0.1f, Achievement(AchievementType.DragonVeteran).GetProgressInPercent(), 3);
        }

        [Fact]
        public void OneDayAchievementCompletesAtItsCountOfLevelsPlayedThatDay()
        {
            Named("enjoyer_of_dragons", "hero_of_dragons");

            for (var level = 0; level < 5; level++)
            {
                _board.OnChanged("Game started event", Point.Default, null);
            }

            Assert.True(Achievement(AchievementType.EnjoyerOfDragons).IsComplete);
            Assert.False(Achievement(AchievementType.HeroOfDragons).IsComplete);
            Assert.Equal(5, Achievement(AchievementType.HeroOfDragons).CurrentValue);
        }
    }
}
