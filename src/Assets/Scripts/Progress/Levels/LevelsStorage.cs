using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Configuration;
using Assets.Scripts.Game.LevelTarget;
using Assets.Scripts.GameData;
using Assets.Scripts.Map.Constants;
using Assets.Scripts.Shared.Storage;

namespace Assets.Scripts.Progress.Levels
{
    /// <summary>
    /// The player's progress on the level map: each level's best score and stars, kept in the user
    /// file, the highest level opened, and each level's target type for the map icons. Levels are
    /// numbered from 0; winning the highest opened level opens the next one.
    /// </summary>
    internal class LevelsStorage
    {
        #region Events

        /// <summary>
        /// Raised after any level's progress is stored.
        /// </summary>
        public event Action Updated;

        public event Action<LevelProgressUpdateArgs> LevelProgressUpdated;

        /// <summary>
        /// Raised with the level number when that level's target type changed.
        /// </summary>
        public event Action<int> UpdatedTypeLevel;

        #endregion

        #region singleton realization

        private LevelsStorage()
        {
            LevelsType = new Dictionary<int, LevelTargetEnum>();
        }

        private static LevelsStorage _instance;

        public static LevelsStorage Instance
        {
            get { return _instance ?? (_instance = new LevelsStorage()); }
        }

        #endregion singleton realization

        #region Properties

        /// <summary>
        /// One entry per level of the map; a level not yet won has score 0.
        /// </summary>
        public LevelProgress[] LevelsProgress { get; private set; }

        public Dictionary<int, LevelTargetEnum> LevelsType { get; private set; }

        /// <summary>
        /// The highest level the player may play: the one after the highest level won, or the last
        /// level of the map.
        /// </summary>
        public int MaxOpenedLevel { get; private set; }

        /// <summary>
        /// Stars won over all levels.
        /// </summary>
        public int Stars
        {
            get { return LevelsProgress.Sum(progress => progress.Stars); }
        }

        /// <summary>
        /// Stars there are to win: three a level.
        /// </summary>
        public int TotalStars
        {
            get { return LevelsProgress.Length * 3; }
        }

        /// <summary>
        /// True when the last stored win opened a new level, the moment to ask the player to
        /// share or invite.
        /// </summary>
        public bool IsNeedSharePopup { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads every level's progress from the user file.
        /// </summary>
        public void Initialize()
        {
            LevelsProgress = new LevelProgress[ConstLevel.LevelsCount];
            for (var i = 0; i < LevelsProgress.Length; i++)
            {
                LevelsProgress[i] = new LevelProgress(
                    UserFile.Current.GetInt(string.Format(PlayerPrefsKeys.LevelScoreTemplate, i), 0),
                    UserFile.Current.GetInt(string.Format(PlayerPrefsKeys.LevelStarsTemplate, i), 0));
            }

            UpdateMaxOpenedLevel();
        }

        /// <summary>
        /// Reads the target type of every level, from the cache or the level files.
        /// </summary>
        public void LoadLevelTypes()
        {
            LevelsType = LevelTypeLoader.LoadLevelTypes();
        }

        /// <summary>
        /// Reads the target type of one level again, after its file was replaced.
        /// </summary>
        public void UpdateLevelType(int levelNumber)
        {
            var levelsType = LevelTypeLoader.UpDateLevelTypes(levelNumber);
            if (levelsType == null)
            {
                return;
            }

            LevelsType = levelsType;

            var handler = UpdatedTypeLevel;
            if (handler != null)
            {
                handler(levelNumber);
            }
        }

        /// <summary>
        /// Stores a played level's result, keeping the better score and the more stars, and opens
        /// the next level on the first win of the highest opened one. Returns whether a new level
        /// was opened.
        /// </summary>
        public bool UpdateLevelProgress(int levelNumber, LevelProgress levelProgress)
        {
            var storedProgress = LevelsProgress[levelNumber];
            var isFirstWin = !storedProgress.IsFinished && levelProgress.IsFinished;

            storedProgress.Score = Math.Max(storedProgress.Score, levelProgress.Score);
            storedProgress.Stars = Math.Max(storedProgress.Stars, levelProgress.Stars);
            UserFile.Current.SetInt(string.Format(PlayerPrefsKeys.LevelScoreTemplate, levelNumber), storedProgress.Score);
            UserFile.Current.SetInt(string.Format(PlayerPrefsKeys.LevelStarsTemplate, levelNumber), storedProgress.Stars);
            UserFile.Current.Save();

            var maxOpenedLevel = MaxOpenedLevel;
            UpdateMaxOpenedLevel();
            var isNewLevelOpened = MaxOpenedLevel > maxOpenedLevel;
            IsNeedSharePopup = isNewLevelOpened;

            var progressHandler = LevelProgressUpdated;
            if (progressHandler != null)
            {
                progressHandler(new LevelProgressUpdateArgs(levelNumber, isFirstWin));
            }

            var handler = Updated;
            if (handler != null)
            {
                handler();
            }

            return isNewLevelOpened;
        }

        #endregion

        #region Private Methods

        private void UpdateMaxOpenedLevel()
        {
            var lastFinished = Array.FindLastIndex(LevelsProgress, progress => progress.IsFinished);
            MaxOpenedLevel = Math.Min(lastFinished + 1, LevelsProgress.Length - 1);
        }

        #endregion
    }
}
