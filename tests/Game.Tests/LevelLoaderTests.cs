/*
 * Tests that the level loader turns level files into level data. Each shipped file is read by
 * level number and checked for its target, restriction, board and hit points. A level written to
 * the downloaded-levels folder is read in place of the shipped one, together with its ACS
 * attempts. The map's level types are read from the files and cached. The constructor initializes
 * the levels storage, ACS, global settings and boosts before each test. Download writes an
 * encrypted level file for a given level number.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Boosts;
using Assets.Scripts.Game.LevelTarget;
using Assets.Scripts.Game;
using Assets.Scripts.GameData;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Server.ACS;
using Assets.Scripts.Server.Levels;
using Assets.Scripts.Settings.GlobalInfo;
using Assets.Scripts.Shared;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LevelLoaderTests : EngineTestBase
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so these four singletons are initialized
        /// again before every test.
        /// </summary>
        public LevelLoaderTests()
        {
            LevelsStorage.Instance.Initialize();
            ACSController.Instance.Initialize();
            GlobalInfo.Instance.Initialize();
            BoostsManager.Instance.Initialize();
        }

        [Fact]
        public void EveryShippedLevelLoadsWithItsTargetLimitAndBoard()
        {
            // One row per shipped level, in file order. The row index is the level number passed
            // to LoadLevel, and each row holds that level's expected target and restriction.
            var expected = new[]
            {
                Tuple.Create(LevelTargetEnum.Score, LevelRestrictionEnum.Moves),
                Tuple.Create(LevelTargetEnum.Collect, LevelRestrictionEnum.Moves),
                Tuple.Create(LevelTargetEnum.Score, LevelRestrictionEnum.Moves),
                Tuple.Create(LevelTargetEnum.FillBar, LevelRestrictionEnum.Time),
                Tuple.Create(LevelTargetEnum.DefeatDragons, LevelRestrictionEnum.Moves),
                Tuple.Create(LevelTargetEnum.HatchDragonlingEggs, LevelRestrictionEnum.Moves),
                Tuple.Create(LevelTargetEnum.Prison, LevelRestrictionEnum.Moves),
                Tuple.Create(LevelTargetEnum.FeedDragonlings, LevelRestrictionEnum.Moves),
                Tuple.Create(LevelTargetEnum.Digging, LevelRestrictionEnum.Moves),
                Tuple.Create(LevelTargetEnum.CapturedDragonling, LevelRestrictionEnum.Moves),
                Tuple.Create(LevelTargetEnum.LostDragonlings, LevelRestrictionEnum.Moves),
                Tuple.Create(LevelTargetEnum.BossFight, LevelRestrictionEnum.Moves)
            };
            // The number of lt_*.bytes files in LevelsXML must equal the rows above, so adding a
            // level file without adding a row makes this test fail.
            Assert.Equal(expected.Length, Directory.GetFiles(Path.Combine(EngineHost.ResourcesPath, "LevelsXML"), "lt_*.bytes").Length);

            for (var level = 0; level < expected.Length; level++)
            {
                var data = LevelLoader.LoadLevel(level);
                Assert.Equal(expected[level].Item1, data.LevelType);
                Assert.Equal(expected[level].Item2, data.RestrictionType);
                Assert.True(data.RestrictionValue > 0);
                Assert.True(data.TargetLevel > 0 || data.CollectItems.Count > 0);
                // GridElements holds one element per cell, e.g. a board of 6 rows and 6 columns
                // must give 36 elements.
                Assert.Equal(data.RowsCount * data.ColsCount, data.GridElements.Count);
                Assert.All(data.GridElements, element => Assert.NotNull(element));
                Assert.Equal(100, data.PlayerHp);
            }
            // Between them the levels use every level target there is.
            var kinds = Enumerable.Range(0, expected.Length).Select(level => expected[level].Item1).Distinct();
            // Score appears twice, so the twelve rows give eleven distinct targets. The enum must
            // therefore have exactly one member more than the targets used, Undefined being one of
            // its members.
            Assert.Equal(Enum.GetValues(typeof(LevelTargetEnum)).Length - 1, kinds.Count());
        }

        [Fact]
        public void LevelComesOutAsItsFileWritesIt()
        {
            // Level 3 is the fourth file, the FillBar and Time row of the table in the test above.
            var data = LevelLoader.LoadLevel(3);

            Assert.Equal(new[] { 300, 600, 900 }, data.Stars);
            Assert.Equal(LevelTargetEnum.FillBar, data.LevelType);
            Assert.Equal(2, data.FillBar);
            Assert.Equal(6, data.Parametr1);
            Assert.Equal(LevelRestrictionEnum.Time, data.RestrictionType);
            Assert.Equal(90, data.RestrictionValue);
            Assert.Equal(0, data.ChanceCoin1 + data.ChanceHp3);
            Assert.Equal(25, data.SpawnSettings.ColorChances[ColorEnum.Red]);
            Assert.Equal(0, data.SpawnSettings.ColorChances[ColorEnum.Purple]);
            Assert.Equal(100, data.SpawnSettings.GameObjectsChances[SpawnObjectType.Gem]);
            Assert.True(data.GemsRatioSettings.ControlEnabled);
            Assert.Equal(0.5f, data.GemsRatioSettings.ReduceFactor);
            Assert.Equal(25, data.GemsRatioSettings.ColorsRatio[ColorEnum.Yellow]);
            Assert.Equal(WorldLocationType.Forest, data.LocationType);
            Assert.Null(data.TutorialData);
            // With no boost of its own the level offers the common ones, each from its unlock
            // level on: of Bomb (3), Arrow (4) and Prism (5) only the Bomb on level 3.
            Assert.Equal(new[] { BoostType.Bomb }, data.Boosts.Select(boost => boost.Type));
            // After LoadLevel, the boosts manager's available types must match the level's own
            // boost list.
            Assert.Equal(new[] { BoostType.Bomb }, BoostsManager.Instance.LevelAvailableBoostTypes);
        }

        [Fact]
        public void BoardAndTutorialComeOutAsTheFileDrawsThem()
        {
            var data = LevelLoader.LoadLevel(0);

            // The file lists rows from the top: its last row is the board's row 0, left to right.
            Func<int, int, GridElement> cell = (x, y) => data.GridElements[x * data.RowsCount + y];
            Assert.Equal(ObjectTypeEnum.GemRed, cell(0, 0).Type);
            Assert.Equal(ObjectTypeEnum.GemRed, cell(2, 0).Type);
            Assert.Equal(ObjectTypeEnum.GemBlue, cell(3, 0).Type);
            Assert.Equal(ColorEnum.Yellow, cell(5, 0).Color);
            Assert.Equal(ObjectTypeEnum.Undefined, cell(0, 5).Type);
            Assert.Equal(6, data.PlayDimension.DimY);

            var page = data.TutorialData.Pages.Single();
            Assert.Equal("tutorial1_step1", page.StepName);
            Assert.Equal(new[] { 0, 1, 2 }, page.GameObjects.Select(hole => hole.Coordinates.X));
            Assert.Equal("Keytutorial1_step1", page.TutorialText.LocalizationKey);
            Assert.Equal(new[] { 0f, 2f }, page.Hand.Points.Select(point => point.RelativePoint.x));
            Assert.Equal(200, page.Hand.Points[1].Speed);
        }

        [Fact]
        public void DownloadedLevelTakesThePlaceOfTheShippedOne()
        {
            // Download(1) writes the file under number 2, since the path template receives
            // levelNumber + 1.
            Download(1);

            var data = LevelLoader.LoadLevel(1);

            // A collect target without items to collect is a score target.
            Assert.Equal(LevelTargetEnum.Score, data.LevelType);
            Assert.Equal(12, data.RestrictionValue);
            // The written file sets playerhp to 0, yet the loaded level still reports 100.
            Assert.Equal(100, data.PlayerHp);
            // The written grid has 1 row and 3 columns, so it gives 3 elements.
            Assert.Equal(3, data.GridElements.Count);
            Assert.Equal(7, LevelLoader.LoadACSData(1).Attemps);
            Assert.True(LevelLoader.LoadACSData(1).Enabled);
            // Level 0 has no downloaded file in this test, so its ACS data reports no attempts.
            Assert.Equal(0, LevelLoader.LoadACSData(0).Attemps);

            // Levels from 320 on lie in Greece.
            Download(320);
            Assert.Equal(WorldLocationType.Greek, LevelLoader.LoadLevel(320).LocationType);
        }

        [Fact]
        public void AnAttemptAtALevelFillsTheAllowedAttemptsOfPlayedLevelsFromTheirFiles()
        {
            Download(0);

            // Only LevelNumber is set on the level data. The test expects the controller to count
            // one user attempt and to take the allowed 7 attempts from level 0's downloaded file.
            ACSController.Instance.IncreaseLevelAttempts(new LevelData { LevelNumber = 0 });

            Assert.Equal(1, ACSStorage.Instance.LevelAttempts[0].UserAttempts.TotalValue);
            Assert.Equal(7, ACSStorage.Instance.LevelAttempts[0].AvailableAttempts);
        }

        /// <summary>
        /// A downloaded level of 12 moves that allows 7 attempts, in the place of the shipped one.
        /// </summary>
        private static void Download(int levelNumber)
        {
            // The Grid holds rows × cols C elements, 1 × 3 = 3. The L element's v of 12 is the
            // value the download test reads back as RestrictionValue.
            const string xml = "<Level playerhp=\"0\"><ACS enabled=\"true\" attempts=\"7\"/><Task p1=\"1\" p2=\"2\" p3=\"3\"/>" +
                               "<T t=\"0\" o1=\"5\"/><L t=\"0\" v=\"12\"/><Drop/><Grid rows=\"1\" cols=\"3\"><C/><C/><C/></Grid></Level>";
            Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "ServerLevels"));
            // The content is written through CryptoScript.Crypt rather than as plain XML, at the
            // templated path numbered levelNumber + 1.
            System.IO.File.WriteAllText(Path.Combine(Application.persistentDataPath, string.Format(LevelsUpdater.ServerLevelPathTemplate, levelNumber + 1)), CryptoScript.Crypt(xml));
        }

        [Fact]
        public void MapLevelTypesAreReadFromTheLevelFilesAndKept()
        {
            var types = LevelTypeLoader.LoadLevelTypes();

            Assert.Equal(LevelTargetEnum.FillBar, types[3]);
            Assert.Equal(LevelTargetEnum.BossFight, types[11]);
            // Index 12 lies past the twelve shipped files and comes out as Undefined.
            Assert.Equal(LevelTargetEnum.Undefined, types[12]);
            // The first load leaves a cache file behind. The second load on the next line checks
            // that the types still come out the same once that file exists.
            Assert.True(File.Exists(LevelTypeLoader.CacheFileTypePath));
            Assert.Equal(LevelTargetEnum.Digging, LevelTypeLoader.LoadLevelTypes()[8]);
        }
    }
}
