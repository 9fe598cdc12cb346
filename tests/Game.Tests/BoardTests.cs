using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;
using UnityEngine;
using Random = UnityEngine.Random;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The board as the game joins it: the Game scene's GameManager loads a level and starts it,
    /// the kernel lays it out, the splash screen hands it to the cell supervisor, and the player's
    /// drags go through the input handler and the object tracker (GameLevel holds what only the
    /// scene would). A track is a drag over adjacent pieces of one colour; three or more resolve
    /// when the finger is lifted. Pieces are put on the board through the storage, as the board's
    /// own reshuffle puts them.
    /// </summary>
    public class BoardTests : EngineTestBase, IDisposable
    {
        /// <summary>
        /// A collect level on a board of random gems, far from its target after a few tracks.
        /// </summary>
        private const int LevelNumber = 1;

        public BoardTests()
        {
            Random.seed = 7;
            GameLevel.Open();
            GameLevel.Start(LevelNumber);
        }

        void IDisposable.Dispose()
        {
            GameLevel.Close();
        }

        [Fact]
        public void TrackOfThreeRemovesItsGemsAndScoresThem()
        {
            var track = new[] { Put(ObjectTypeEnum.GemRed, 0, 0), Put(ObjectTypeEnum.GemRed, 1, 0), Put(ObjectTypeEnum.GemRed, 2, 1) };

            Drag(new Point(0, 0), new Point(1, 0), new Point(2, 1));
            GameLevel.Run(3f);

            Assert.All(track, gem => Assert.True(gem == null));
            Assert.Equal(3 * 200, Scorer<BaseGameObject>.Instance.TotalScoreCount);
            Assert.All(Cells(), cell => Assert.NotNull(cell.GamePlayObject));
        }

        [Fact]
        public void BoardRefillsWhenTheLevelGivesNoColourAChance()
        {
            var chances = GameManager<BaseGameObject>.Instance.CurrentLevelData.SpawnSettings.ColorChances;
            foreach (var color in chances.Keys.ToList())
            {
                chances[color] = 0;
            }
            Put(ObjectTypeEnum.GemRed, 0, 0);
            Put(ObjectTypeEnum.GemRed, 1, 0);
            Put(ObjectTypeEnum.GemRed, 2, 1);

            Drag(new Point(0, 0), new Point(1, 0), new Point(2, 1));
            GameLevel.Run(3f);

            Assert.All(Cells(), cell => Assert.NotNull(cell.GamePlayObject));
        }

        [Fact]
        public void TrackOfTwoIsDroppedAndTheBoardStays()
        {
            var first = Put(ObjectTypeEnum.GemRed, 0, 0);
            var second = Put(ObjectTypeEnum.GemRed, 1, 0);

            Drag(new Point(0, 0), new Point(1, 0));
            GameLevel.Run(1f);

            Assert.Same(first, Supervisor.Container[0, 0].GamePlayObject);
            Assert.Same(second, Supervisor.Container[1, 0].GamePlayObject);
            Assert.Empty(ObjectTracker.Instance.TrackListOfGameObjects);
            Assert.Equal(0, Scorer<BaseGameObject>.Instance.TotalScoreCount);
            Assert.False(InputHandler.BlockInput);
        }

        [Fact]
        public void BoardLeftIdleHintsAPossibleTrack()
        {
            GameLevel.Run(1f);

            var hinted = Hinted();
            Assert.True(hinted.Count >= 3);
            Assert.Single(hinted.Select(o => o.Color).Distinct());
        }

        [Fact]
        public void TrackOfSevenLeavesABombOfItsColour()
        {
            var snake = new[] { new Point(0, 0), new Point(1, 0), new Point(2, 0), new Point(2, 1), new Point(1, 1), new Point(0, 1), new Point(0, 2) };
            foreach (var point in snake)
            {
                Put(ObjectTypeEnum.GemBlue, point.X, point.Y);
            }

            Drag(snake);
            GameLevel.Run(3f);

            var bombs = Storage.ObjectsStorageList.Where(o => o.ObjectType == ObjectTypeEnum.PowerUpBomb).ToList();
            Assert.Single(bombs);
            Assert.Equal(ColorEnum.Blue, bombs[0].Color);
            Assert.Equal(7 * 200 + 4 * 50, Scorer<BaseGameObject>.Instance.TotalScoreCount);
        }

        [Fact]
        public void TrackThatCompletesAnObjectiveEndsWithTheBoardFree()
        {
            // The level collects six red gems; the objective's bonus text floats off the board.
            var snake = new[] { new Point(0, 0), new Point(1, 0), new Point(2, 0), new Point(2, 1), new Point(1, 1), new Point(0, 1) };
            foreach (var point in snake)
            {
                Put(ObjectTypeEnum.GemRed, point.X, point.Y);
            }

            Drag(snake);
            GameLevel.Run(3f);

            Assert.Equal(6 * 200 + 3 * 50 + 1000, Scorer<BaseGameObject>.Instance.TotalScoreCount);
            Assert.Empty(ObjectTracker.Instance.TrackListOfGameObjects);
            Assert.False(InputHandler.BlockInput);
        }

        [Fact]
        public void BombInATrackClearsTheCellsAroundIt()
        {
            Put(ObjectTypeEnum.GemGreen, 0, 1);
            Put(ObjectTypeEnum.PowerUpBomb, ColorEnum.Green, 1, 1);
            Put(ObjectTypeEnum.GemGreen, 1, 2);
            var around = new[] { Put(ObjectTypeEnum.GemRed, 2, 0), Put(ObjectTypeEnum.GemYellow, 2, 2), Put(ObjectTypeEnum.GemPurple, 0, 0) };

            Drag(new Point(0, 1), new Point(1, 1), new Point(1, 2));
            GameLevel.Run(3f);

            Assert.All(around, gem => Assert.True(gem == null));
            Assert.DoesNotContain(Storage.ObjectsStorageList, o => o.ObjectType == ObjectTypeEnum.PowerUpBomb);
        }

        [Fact]
        public void SlimeGrowsOntoAGemAfterATrackThatMissesIt()
        {
            var slime = Put(ObjectTypeEnum.Slime, 0, 0);
            Put(ObjectTypeEnum.GemRed, 3, 3);
            Put(ObjectTypeEnum.GemRed, 4, 3);
            Put(ObjectTypeEnum.GemRed, 4, 4);

            Drag(new Point(3, 3), new Point(4, 3), new Point(4, 4));
            GameLevel.Run(3f);

            var slimes = Storage.ObjectsStorageList.Where(o => o.ObjectType == ObjectTypeEnum.Slime).ToList();
            Assert.Equal(2, slimes.Count);
            Assert.Contains(slimes, o => o.Coordinates == new Point(1, 0) || o.Coordinates == new Point(0, 1));
            Assert.True(slime != null);
        }

        [Fact]
        public void TrackOfPlainGemsHurtsTheCapturedDragonlingInItByItsGemCount()
        {
            Put(ObjectTypeEnum.GemRed, 0, 0);
            Put(ObjectTypeEnum.GemRed, 1, 0);
            Put(ObjectTypeEnum.GemRed, 2, 0);
            Supervisor.Container[2, 1].DestroyGamePlayObject();
            BaseGameObject dragonling;
            Storage.AddGameObject(new ResourceIdentifier(ObjectTypeEnum.CapturedDragonling, ColorEnum.Red), new CapturedDragonlingInfo(10, 20, false), new Point(2, 1), out dragonling, true);

            Drag(new Point(0, 0), new Point(1, 0), new Point(2, 0), new Point(2, 1));
            GameLevel.Run(3f);

            Assert.Equal(10 - 3, ((CapturedDragonling) dragonling).GemsLeft);
        }

        [Fact]
        public void LeapingDragonKeepsTheBoardClosedUntilTheGemItLeftIsAStone()
        {
            Put(ObjectTypeEnum.GemRed, 0, 0);
            Put(ObjectTypeEnum.GemRed, 1, 0);
            Put(ObjectTypeEnum.GemRed, 2, 0);
            var home = new Point(4, 4);
            Supervisor.Container[home.X, home.Y].DestroyGamePlayObject();
            BaseGameObject dragon;
            Storage.AddGameObject(new ResourceIdentifier(ObjectTypeEnum.LeapingDragon, ColorEnum.Red), new LeapingDragonInfo(10, 1, SwitchPlaceType.NearCell, ObjectTypeEnum.ObstacleDigging, ColorEnum.Red), home, out dragon, true);

            Drag(new Point(0, 0), new Point(1, 0), new Point(2, 0));
            // From the swap on, the gem the dragon left its cell to waits there to become a stone,
            // and no track may start on it meanwhile.
            for (var frame = 0; frame < 5f / EngineHost.FrameStep; frame++)
            {
                EngineHost.Frame();
                var left = Supervisor.Container[home.X, home.Y].GamePlayObject;
                if (left != null && left.ObjectGroup == ObjectGroupEnum.Gem)
                {
                    Assert.True(InputHandler.BlockInput);
                }
            }

            Assert.Equal(ObjectTypeEnum.ObstacleDigging, Supervisor.Container[home.X, home.Y].GamePlayObject.ObjectType);
            Assert.NotEqual(home, dragon.Coordinates);
        }

        #region board

        private static ICellSuperVisor Supervisor
        {
            get { return CellSuperVisor.Instance; }
        }

        private static Assets.Scripts.Interfaces.IObjectStorage<BaseGameObject> Storage
        {
            get { return ObjectsStorage<BaseGameObject>.Instance; }
        }

        private static Cell[] Cells()
        {
            return Supervisor.Container.Cast<Cell>().ToArray();
        }

        /// <summary>
        /// The pieces playing their select clip with no track drawn: the hint.
        /// </summary>
        private static List<BaseGameObject> Hinted()
        {
            return Cells().Select(cell => cell.GamePlayObject)
                          .Where(o => o != null && o.GetComponent<Animation>() != null && o.GetComponent<Animation>().PlayedClip == "GemRed_select")
                          .ToList();
        }

        /// <summary>
        /// Puts a piece in a cell through the storage, as the board's own reshuffle does.
        /// </summary>
        private static BaseGameObject Put(ObjectTypeEnum type, int x, int y)
        {
            return Put(type, ColorEnum.Undefined, x, y);
        }

        private static BaseGameObject Put(ObjectTypeEnum type, ColorEnum color, int x, int y)
        {
            Supervisor.Container[x, y].DestroyGamePlayObject();
            BaseGameObject piece;
            Storage.AddGameObject(new ResourceIdentifier(type, color), new Point(x, y), out piece, true);
            return piece;
        }

        /// <summary>
        /// After a frame, in which the pieces that were replaced go, presses on the first cell,
        /// moves over the others a frame each and lets go on the last.
        /// </summary>
        private static void Drag(params Point[] cells)
        {
            EngineHost.Frame();
            foreach (var cell in cells)
            {
                Input.Press(cell.X * 3, cell.Y * 3);
                EngineHost.Frame();
            }
            var last = cells[cells.Length - 1];
            Input.Release(last.X * 3, last.Y * 3);
            EngineHost.Frame();
        }

        #endregion
    }
}
