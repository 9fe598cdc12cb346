using System.Collections.Generic;
using Assets.Scripts.Boosts;
using UnityEngine;

namespace Assets.Scripts.Settings.GlobalInfo
{
    /// <summary>
    /// The game's level thresholds, read from the settings resource Settings/GlobalInfo: from which
    /// level moves are limited, power-ups appear and boosts can be used, and which boosts a level's
    /// tutorial lends. Levels are counted from 0.
    /// </summary>
    public class GlobalInfo
    {
        #region Constants

        private const string SettingsPath = "Settings/GlobalInfo";
        private const string JsonStringLimitedMovesLevel = "LimitedMovesLevel";
        private const string JsonStringPowerUps = "PowerUps";
        private const string JsonStringBoostsAvailableLevels = "BoostsAvailableLevels";
        private const string JsonStringTutorialBoosts = "TutorialBoosts";

        #endregion

        #region Fields

        private JSONObject _boostsAvailableLevels;
        private JSONObject _tutorialBoosts;

        #endregion

        #region singleton realization

        private GlobalInfo()
        {
            PowerUps = new PowerUpsInfo();
        }

        private static GlobalInfo _instance;

        public static GlobalInfo Instance
        {
            get { return _instance ?? (_instance = new GlobalInfo()); }
        }

        #endregion singleton realization

        #region Properties

        /// <summary>
        /// Levels below this one have no move limit.
        /// </summary>
        public int LimitedMovesLevel { get; private set; }

        public PowerUpsInfo PowerUps { get; private set; }

        #endregion

        #region Public Methods

        public void Initialize()
        {
            Load();
        }

        /// <summary>
        /// Reads the settings again, so settings replaced since the start apply from the next visit
        /// of the map.
        /// </summary>
        public void UpdateState()
        {
            Load();
        }

        /// <summary>
        /// The first level on which the boost can be used; 0 for a boost the settings do not name.
        /// </summary>
        public int GetBoostAvailableLevel(BoostType boostType)
        {
            var level = 0;
            _boostsAvailableLevels.GetField(ref level, boostType.ToString(), null);
            return level;
        }

        /// <summary>
        /// How many of each boost the tutorial of the level lends the player, or null when it
        /// lends none.
        /// </summary>
        public Dictionary<BoostType, int> GetTutorialBoosts(int levelNumber)
        {
            var levelBoosts = _tutorialBoosts.GetField(levelNumber.ToString());
            if (levelBoosts == null)
            {
                return null;
            }

            var result = new Dictionary<BoostType, int>();
            for (var boostType = (BoostType) 0; boostType < BoostType.Unknown; boostType++)
            {
                var amount = 0;
                if (levelBoosts.GetField(ref amount, boostType.ToString(), null))
                {
                    result.Add(boostType, amount);
                }
            }
            return result;
        }

        #endregion

        #region Private Methods

        private void Load()
        {
            var settings = new JSONObject(((TextAsset) Resources.Load(SettingsPath)).text);

            var limitedMovesLevel = 0;
            settings.GetField(ref limitedMovesLevel, JsonStringLimitedMovesLevel, null);
            LimitedMovesLevel = limitedMovesLevel;

            var powerUps = settings[JsonStringPowerUps];
            int createBombLevel = 0, createArrowLevel = 0, createPrismLevel = 0, powerUpsComboLevel = 0;
            powerUps.GetField(ref createBombLevel, "CreateBombLevel", null);
            powerUps.GetField(ref createArrowLevel, "CreateArrowLevel", null);
            powerUps.GetField(ref createPrismLevel, "CreatePrismLevel", null);
            powerUps.GetField(ref powerUpsComboLevel, "PowerUpsComboLevel", null);
            PowerUps = new PowerUpsInfo
            {
                CreateBombLevel = createBombLevel,
                CreateArrowLevel = createArrowLevel,
                CreatePrismLevel = createPrismLevel,
                PowerUpsComboLevel = powerUpsComboLevel
            };

            _boostsAvailableLevels = settings[JsonStringBoostsAvailableLevels];
            _tutorialBoosts = settings[JsonStringTutorialBoosts];
        }

        #endregion
    }
}
