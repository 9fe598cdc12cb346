using System;
using Assets.Scripts.Map.Constants;
using Assets.Scripts.Server.ACS.Data;
using Assets.Scripts.Shared.Storage;

namespace Assets.Scripts.Server.ACS
{
    /// <summary>
    /// The player's ACS state, kept in the user file: whether ACS is on for the player, the
    /// activity status and its bonus levels, the money pay class, the progress speed, and each
    /// level's attempts. A new player has ACS off, Unknown status, no pay class and speed 1.
    /// </summary>
    internal class ACSStorage
    {
        #region Fields

        private const string EnabledKey = "acs_enabled";
        private const string ActivityStatusKey = "acs_activity_status";
        private const string ActivityBonusStatusKey = "acs_activity_bonus_status";
        private const string ActivityBonusLevelsKey = "acs_activity_bonus_levels";
        private const string MoneyPayClassKey = "acs_money_pay_class";
        private const string ProgressSpeedKey = "acs_progress_speed";
        private const string UserAttemptsTemplate = "acs_user_attempts_{0}";
        private const string AvailableAttemptsTemplate = "acs_available_attempts_{0}";

        #endregion

        #region Events

        /// <summary>
        /// Raised after the player's state (status, bonus levels, pay class) is loaded.
        /// </summary>
        public event Action Updated;

        /// <summary>
        /// Raised after a level's attempts change.
        /// </summary>
        public event Action LevelAttemptsUpdated;

        #endregion

        #region singleton realization

        private ACSStorage()
        {
        }

        private static ACSStorage _instance;

        public static ACSStorage Instance
        {
            get { return _instance ?? (_instance = new ACSStorage()); }
        }

        #endregion singleton realization

        #region Properties

        public bool Enabled { get; private set; }

        public ACSActivityStatus ActivityStatus { get; private set; }

        /// <summary>
        /// The status that the bonus levels were given for; it goes back to Unknown when they run
        /// out.
        /// </summary>
        public ACSActivityStatus ActivityBonusStatus { get; set; }

        public int ActivityBonusLevels { get; set; }

        public ACSMoneyPayClass MoneyPayClass { get; private set; }

        public float ProgressSpeed { get; set; }

        /// <summary>
        /// One entry per level of the map, indexed by level number.
        /// </summary>
        public ACSLevelAttempts[] LevelAttempts { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads the state from the user file, then raises Updated.
        /// </summary>
        public void Initialize()
        {
            var file = UserFile.Current;
            Enabled = file.GetInt(EnabledKey, 0) == 1;
            ActivityStatus = (ACSActivityStatus) file.GetInt(ActivityStatusKey, (int) ACSActivityStatus.Unknown);
            ActivityBonusStatus = (ACSActivityStatus) file.GetInt(ActivityBonusStatusKey, (int) ACSActivityStatus.Unknown);
            ActivityBonusLevels = file.GetInt(ActivityBonusLevelsKey, 0);
            MoneyPayClass = (ACSMoneyPayClass) file.GetInt(MoneyPayClassKey, (int) ACSMoneyPayClass.None);
            ProgressSpeed = file.GetFloat(ProgressSpeedKey, 1f);

            LevelAttempts = new ACSLevelAttempts[ConstLevel.LevelsCount];
            for (var i = 0; i < LevelAttempts.Length; i++)
            {
                LevelAttempts[i] = new ACSLevelAttempts(
                    file.GetInt(string.Format(UserAttemptsTemplate, i), 0),
                    file.GetInt(string.Format(AvailableAttemptsTemplate, i), 0));
                LevelAttempts[i].UserAttempts.Changed += OnLevelAttemptsUpdated;
            }

            OnUpdated();
        }

        /// <summary>
        /// Writes the whole state to the user file.
        /// </summary>
        public void Save()
        {
            var file = UserFile.Current;
            file.SetInt(EnabledKey, Enabled ? 1 : 0);
            file.SetInt(ActivityStatusKey, (int) ActivityStatus);
            file.SetInt(ActivityBonusStatusKey, (int) ActivityBonusStatus);
            file.SetInt(ActivityBonusLevelsKey, ActivityBonusLevels);
            file.SetInt(MoneyPayClassKey, (int) MoneyPayClass);
            file.SetFloat(ProgressSpeedKey, ProgressSpeed);
            for (var i = 0; i < LevelAttempts.Length; i++)
            {
                file.SetInt(string.Format(UserAttemptsTemplate, i), LevelAttempts[i].UserAttempts.TotalValue);
                file.SetInt(string.Format(AvailableAttemptsTemplate, i), LevelAttempts[i].AvailableAttempts);
            }
            file.Save();
        }

        #endregion

        #region Private Methods

        private void OnUpdated()
        {
            var handler = Updated;
            if (handler != null)
            {
                handler();
            }
        }

        private void OnLevelAttemptsUpdated()
        {
            var handler = LevelAttemptsUpdated;
            if (handler != null)
            {
                handler();
            }
        }

        #endregion
    }
}
