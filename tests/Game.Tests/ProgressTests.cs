/*
 * Tests energy, gem, XCoin and level progress kept by UserStorage and LevelsStorage, and what is
 * read back after a restart. Each test starts both storages; Restart resets EngineHost and starts
 * them again, so values can only come from what the previous run stored. CloseGameFor fakes time
 * spent with the game closed by moving the stored start of the energy countdown into the past
 * before restarting. In these tests full energy is 5 and one unit comes back every 1800 seconds.
 */
using System;
using System.Globalization;
using Assets.Scripts.Configuration;
using Assets.Scripts.GameData;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Energy, currencies and level progress, and what of them a restart finds in the user file.
    /// </summary>
    public class ProgressTests : EngineTestBase
    {
        public ProgressTests()
        {
            Start();
        }

        /// <summary>
        /// Starts the player's storages in Bootstraper's order.
        /// </summary>
        private static void Start()
        {
            LevelsStorage.Instance.Initialize();
            UserStorage.Instance.Initialize();
        }

        /// <summary>
        /// Quits, then starts again on what was stored.
        /// </summary>
        private static void Restart()
        {
            EngineHost.Reset();
            // The restart tests read back what the previous run wrote, so the data path is set
            // again after Reset to the same value.
            EngineHost.DataPath = EngineHost.DataPath;
            Start();
        }

        [Fact]
        public void StartingALevelSpendsEnergyAndStartsTheTimerAndWinningGivesItBack()
        {
            var user = UserStorage.Instance;
            var changes = 0;
            user.EnergyChanged += () => changes++;

            // GameManager.StartToPlay, then WorkerWin on the win.
            user.ModifyEnergy(-1);
            // One unit spent from a full 5 leaves 4 and starts a 1800-second countdown; the range
            // allows up to ten seconds of elapsed test time.
            Assert.Equal(4, user.Energy.TotalValue);
            Assert.InRange(EnergyRestoreTimer.Instance.SecondsForRestore, 1790, 1800);

            user.ModifyEnergy(1);
            Assert.Equal(5, user.Energy.TotalValue);
            // Back at full, the countdown is 0; two ModifyEnergy calls raised EnergyChanged once
            // each.
            Assert.Equal(0, EnergyRestoreTimer.Instance.SecondsForRestore);
            Assert.Equal(2, changes);
        }

        [Fact]
        public void EnergyComesBackEveryHalfHourWhileTheGameIsClosedButNotBeyondFull()
        {
            UserStorage.Instance.ModifyEnergy(-3);
            // Trace: 5 - 3 = 2; 70 minutes hold two whole half-hours, so 2 + 2 = 4, and 10 minutes
            // into the third leave 20 minutes, 1200 seconds.
            CloseGameFor(TimeSpan.FromMinutes(70));

            Assert.Equal(4, UserStorage.Instance.Energy.TotalValue);
            Assert.InRange(EnergyRestoreTimer.Instance.SecondsForRestore, 1190, 1200);

            // Ten hours would give 20 units, but energy stops at 5 and the countdown stops at 0.
            CloseGameFor(TimeSpan.FromHours(10));

            Assert.Equal(5, UserStorage.Instance.Energy.TotalValue);
            Assert.Equal(0, EnergyRestoreTimer.Instance.SecondsForRestore);
        }

        /// <summary>
        /// Moves the stored start of the energy countdown back by the time the game stays closed,
        /// then restarts.
        /// </summary>
        private static void CloseGameFor(TimeSpan closed)
        {
            // The countdown start is stored as a UTC tick count written with the invariant
            // culture; it is parsed, moved back, written the same way and saved, so the restarted
            // storage sees the earlier start.
            var start = new DateTime(long.Parse(PlayerPrefs.GetString(PlayerPrefsKeys.UserEnergyTimer), CultureInfo.InvariantCulture), DateTimeKind.Utc);
            PlayerPrefs.SetString(PlayerPrefsKeys.UserEnergyTimer, (start - closed).Ticks.ToString(CultureInfo.InvariantCulture));
            PlayerPrefs.Save();
            Restart();
        }

        [Fact]
        public void LevelRewardsRaiseTheBalancesWithTheirEventsAndARestartKeepsThem()
        {
            var user = UserStorage.Instance;
            int gemsChanges = 0, xCoinsChanges = 0;
            user.GemsChanged += () => gemsChanges++;
            user.XCoinsChanged += () => xCoinsChanges++;
            // A three-star win; starting from an empty user, the test expects 3 gems and 30 XCoins
            // from its rewards.
            var levelResult = new LevelResult { IsWin = true, Stars = 3 };

            // WorkerWin works the rewards out, PopupClaim hands them over.
            RewardsHelper.AddLevelRewards(levelResult);
            user.ModifyGemValue(levelResult.GemsReward);
            user.ModifyXCoinsValue(levelResult.XCoinsReward);

            // Each modify call raised its own event once, and the later restart must still show
            // the new balances.
            Assert.Equal(1, gemsChanges);
            Assert.Equal(1, xCoinsChanges);
            Restart();
            Assert.Equal(3, UserStorage.Instance.Gems.TotalValue);
            Assert.Equal(30, UserStorage.Instance.XCoins.TotalValue);
        }

        [Fact]
        public void AWonLevelKeepsItsBestResultOpensTheNextLevelOnceAndARestartKeepsBoth()
        {
            LevelProgressUpdateArgs update = null;
            LevelsStorage.Instance.LevelProgressUpdated += args => update = args;

            // The first win on level 0 reports true and a first win; a second win with a lower
            // score but more stars reports false and is no longer a first win.
            Assert.True(LevelsStorage.Instance.UpdateLevelProgress(0, new LevelProgress(1500, 2)));
            Assert.True(update.IsFirstWin);
            Assert.False(LevelsStorage.Instance.UpdateLevelProgress(0, new LevelProgress(900, 3)));
            Assert.False(update.IsFirstWin);

            Restart();
            var levels = LevelsStorage.Instance;
            // The best score and the best stars are kept separately: 1500 from the first result, 3
            // stars from the second.
            Assert.Equal(1500, levels.LevelsProgress[0].Score);
            Assert.Equal(3, levels.LevelsProgress[0].Stars);
            // Level 1 was opened once, not again by the second win, and is not yet finished; the
            // total star count is 3.
            Assert.Equal(1, levels.MaxOpenedLevel);
            Assert.False(levels.LevelsProgress[1].IsFinished);
            Assert.Equal(3, levels.Stars);
        }
    }
}
