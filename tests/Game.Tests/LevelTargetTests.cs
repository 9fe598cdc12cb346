/*
 * Checks that each level's target counts its objectives and reports when they are reached. Each
 * test starts a numbered level and reads the target from the CellSuperVisor singleton. It then
 * drives play in one of two ways: it passes collection events straight to
 * CellSuperVisor.OnChanged, or it drags a track and runs engine time. After that it reads
 * ObjectivesRemaining and IsTargetReached. The constructor opens the level host and Dispose closes
 * it, so each test works on its own level.
 */
using System;
using System.Linq;
using Assets.Scripts.Game.LevelTarget;
using Assets.Scripts.Game.LevelTarget.LevelTargets;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Game;
using Assets.Scripts.Shared;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each level target kind counting its objectives in a shipped level of its kind, as the board
    /// reports the pieces cleared ("Game Object collected Event") or as tracks clear them.
    /// </summary>
    public class LevelTargetTests : EngineTestBase, IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test opens a level here and closes
        /// it in Dispose.
        /// </summary>
        public LevelTargetTests()
        {
            GameLevel.Open();
        }

        void IDisposable.Dispose()
        {
            GameLevel.Close();
        }

        private static BaseLevelTarget Target
        {
            get { return Assets.Scripts.CellSuperVisor.CellSuperVisor.Instance.LevelTarget; }
        }

        /// <summary>
        /// The count comes back as object, so the Assert.Equal checks below compare boxed values.
        /// They pass only if the target stores each count as an int.
        /// </summary>
        private static object Remaining(string key)
        {
            return Target.ObjectivesRemaining[key];
        }

        private static void Collect(BaseGameObject piece)
        {
            // Raises, by its string name, the event the board raises when it clears a piece, with
            // the piece and its coordinates. The piece stays in storage, so the tests can collect
            // the same piece more than once.
            Assets.Scripts.CellSuperVisor.CellSuperVisor.Instance.OnChanged("Game Object collected Event", piece.Coordinates, piece);
        }

        private static BaseGameObject[] Pieces(Func<BaseGameObject, bool> match)
        {
            // Reads the storage when called, so the result follows whichever level was started
            // last.
            return ObjectsStorage<BaseGameObject>.Instance.ObjectsStorageList.Where(match).ToArray();
        }

        /// <summary>
        /// Each row gives a level, the kind of piece that level's target counts, and the key its
        /// count is stored under. Three dragonling kinds share one key.
        /// </summary>
        [Theory]
        [InlineData(4, ObjectTypeEnum.Dragon, "remained_dragons")]
        [InlineData(5, ObjectTypeEnum.Egg, "remained_eggs")]
        [InlineData(6, ObjectTypeEnum.PrisonDoor, "remained_prisons")]
        [InlineData(7, ObjectTypeEnum.Dragonling, "remained_dragonlings")]
        [InlineData(9, ObjectTypeEnum.CapturedDragonling, "remained_dragonlings")]
        [InlineData(10, ObjectTypeEnum.LostDragonling, "remained_dragonlings")]
        [InlineData(11, ObjectTypeEnum.Boss, "remained_bosses")]
        public void PieceTargetsCountEachPieceOfTheirKindCleared(int level, ObjectTypeEnum kind, string key)
        {
            GameLevel.Start(level);
            var pieces = Pieces(o => o.ObjectType == kind);
            // The starting count equals the number of pieces of that kind on the board.
            Assert.Equal(pieces.Length, Remaining(key));

            // A gem is collected first, so the first loop pass shows it neither reached the target
            // nor changed the count.
            Collect(Pieces(o => o.ObjectGroup == ObjectGroupEnum.Gem)[0]);
            for (var i = 0; i < pieces.Length; i++)
            {
                Assert.False(Target.IsTargetReached());
                Collect(pieces[i]);
                // With four pieces, the count reads 3, 2, 1 and then 0. The target is unreached
                // before each collect and reached only after the last.
                Assert.Equal(pieces.Length - i - 1, Remaining(key));
            }
            Assert.True(Target.IsTargetReached());
        }

        [Fact]
        public void ScoreTargetCountsTheScoreOfTracks()
        {
            GameLevel.Start(0);
            // Level 0's score target starts at 300. Three seconds of run time let the track clear
            // and score before the count is read.
            Assert.Equal(300, Remaining("remained_scores"));

            // The lesson's track: the three red gems of the bottom row.
            GameLevel.Drag(0, 0, 2, 0);
            GameLevel.Run(3f);
            Assert.Equal(0, Remaining("remained_scores"));
            Assert.True(Target.IsTargetReached());
        }

        [Fact]
        public void CollectTargetCountsOnlyGemsOfItsColours()
        {
            GameLevel.Start(1);
            var red = Pieces(o => o.ObjectType == ObjectTypeEnum.GemRed)[0];
            Collect(Pieces(o => o.ObjectType == ObjectTypeEnum.GemBlue)[0]);
            // Collecting the same red gem six times counts six times and brings red to 0. The blue
            // gem counts toward neither colour, and green stays at 6.
            for (var i = 0; i < 6; i++)
            {
                Collect(red);
            }
            Assert.Equal(0, Remaining("remained_GemRed"));
            Assert.Equal(6, Remaining("remained_GemGreen"));
            Assert.False(Target.IsTargetReached());

            var green = Pieces(o => o.ObjectType == ObjectTypeEnum.GemGreen)[0];
            for (var i = 0; i < 6; i++)
            {
                Collect(green);
            }
            Assert.True(Target.IsTargetReached());
        }

        [Fact]
        public void FillBarTargetCountsGemsOfTheBarColourUntilTheBarIsFull()
        {
            GameLevel.Start(3);
            // The cast throws if level 3's target is not a fill-bar target.
            var fillBar = (FillBarLevelTarget) Target;
            var barColour = fillBar.CurrentBarColor;
            Collect(Pieces(o => o.ObjectGroup == ObjectGroupEnum.Gem && o.Color != barColour)[0]);
            var gem = Pieces(o => o.ObjectGroup == ObjectGroupEnum.Gem && o.Color == barColour)[0];
            for (var i = 0; i < 5; i++)
            {
                Collect(gem);
            }
            // Five gems of the bar colour, after one gem of another colour, leave the bar at 5 and
            // two fills remaining.
            Assert.Equal(5, fillBar.CurrentSameColorGemsAmount);
            Assert.Equal(2, Remaining("remained_fillbar"));

            // The sixth gem fills the bar: its count returns to 0 and the remaining fills drop
            // from 2 to 1.
            Collect(gem);
            Assert.Equal(0, fillBar.CurrentSameColorGemsAmount);
            Assert.Equal(1, Remaining("remained_fillbar"));
        }

        [Fact]
        public void DiggingTargetCountsRowsClearedOfStones()
        {
            GameLevel.Start(8);
            // Level 8 starts with two rows to dig. Clearing the first row of stones leaves one.
            Assert.Equal(2, Remaining("remained_rows"));

            // The red row lies on the first row of stones: a track along it breaks them all.
            GameLevel.Drag(0, 1, 5, 1);
            GameLevel.Run(5f);
            Assert.Equal(1, Remaining("remained_rows"));
        }
    }
}
