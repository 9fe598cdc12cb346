using System;
using System.Globalization;
using Assets.Scripts.Configuration;
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Storage;

namespace Assets.Scripts.Progress.User
{
    /// <summary>
    /// Gives back one energy point every RestoreSeconds while energy is below MaxEnergy, also for
    /// the time the game was closed, and tells how long the next point still takes.
    /// </summary>
    public class EnergyRestoreTimer : UnitySingleton<EnergyRestoreTimer>
    {
        #region Constants

        /// <summary>
        /// Energy is full at this value; time restores it up to here and no further.
        /// </summary>
        public const int MaxEnergy = 5;

        /// <summary>
        /// Half an hour a point.
        /// </summary>
        public const float RestoreSeconds = 30 * 60;

        #endregion

        #region Fields

        /// <summary>
        /// When the countdown to the next point began (UTC), kept in the user file.
        /// </summary>
        private DateTime _countdownStart;

        #endregion

        #region Properties

        /// <summary>
        /// Seconds until the next point comes back; 0 while energy is full.
        /// </summary>
        public float SecondsForRestore
        {
            get
            {
                if (UserStorage.Instance.Energy.TotalValue >= MaxEnergy)
                {
                    return 0;
                }

                var passed = (float) (DateTime.UtcNow - _countdownStart).TotalSeconds;
                return Math.Max(0, RestoreSeconds - passed);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads when the countdown began and gives back what was earned since. UserStorage calls
        /// it once its values are loaded.
        /// </summary>
        public void Initialize()
        {
            var stored = UserFile.Current.GetString(PlayerPrefsKeys.UserEnergyTimer, string.Empty);
            long ticks;
            if (long.TryParse(stored, NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks))
            {
                _countdownStart = new DateTime(ticks, DateTimeKind.Utc);
            }
            else
            {
                StartCountdown();
            }

            RestoreEnergy();
        }

        /// <summary>
        /// The next point comes RestoreSeconds from now.
        /// </summary>
        public void StartCountdown()
        {
            SetCountdownStart(DateTime.UtcNow);
        }

        #endregion

        #region Private Methods

        private void Update()
        {
            RestoreEnergy();
        }

        /// <summary>
        /// Adds one point for each whole RestoreSeconds passed, up to MaxEnergy; the part of a
        /// period already passed counts towards the next point. Example: 2 energy and 70 minutes
        /// passed give 4 energy with 10 minutes of the next half hour gone.
        /// </summary>
        private void RestoreEnergy()
        {
            var energy = UserStorage.Instance.Energy;
            if (energy.TotalValue >= MaxEnergy)
            {
                return;
            }

            var periods = (int) ((DateTime.UtcNow - _countdownStart).TotalSeconds / RestoreSeconds);
            if (periods <= 0)
            {
                return;
            }

            var restored = Math.Min(periods, MaxEnergy - energy.TotalValue);
            SetCountdownStart(_countdownStart.AddSeconds(restored * RestoreSeconds));
            energy.Modify(restored);
        }

        private void SetCountdownStart(DateTime start)
        {
            _countdownStart = start;
            UserFile.Current.SetString(PlayerPrefsKeys.UserEnergyTimer, start.Ticks.ToString(CultureInfo.InvariantCulture));
            UserFile.Current.Save();
        }

        #endregion
    }
}
