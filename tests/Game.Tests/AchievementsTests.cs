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
    /// editor handler that AchievementsManager selects, and kept in AchievementsStorage.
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
            Achievement(AchievementType.DiggingWithSpoon).SubscribeToCellSupervisorChanged();

            Move(Enumerable.Repeat(ObjectTypeEnum.ObstacleDigging, 4).ToArray());
            Move(ObjectTypeEnum.ObstacleDigging, ObjectTypeEnum.GemRed);
            Assert.False(Achievement(AchievementType.DiggingWithSpoon).IsComplete);

            Move(Enumerable.Repeat(ObjectTypeEnum.ObstacleDigging, 5).ToArray());
            Assert.True(Achievement(AchievementType.DiggingWithSpoon).IsComplete);
            Assert.Equal(new[] { "DiggingWithSpoon" }, MATBinding.StandInEvents.Where(e => e.name == "achievement_unlocked").Select(e => e.contentId));

            Restart();
            Assert.True(Achievement(AchievementType.DiggingWithSpoon).IsComplete);
        }

        [Fact]
        public void MatchesAreCountedOverGamesAndSessions()
        {
            Achievement(AchievementType.DragonNovice).SubscribeToCellSupervisorChanged();
            Achievement(AchievementType.DragonVeteran).SubscribeToCellSupervisorChanged();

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
            Achievement(AchievementType.EnjoyerOfDragons).SubscribeToCellSupervisorChanged();
            Achievement(AchievementType.HeroOfDragons).SubscribeToCellSupervisorChanged();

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
