using System;
using Assets.Scripts.Achievements.Items;
using Assets.Scripts.Achievements.Platforms;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Achievements
{
    /// <summary>
    /// The game's way to its achievements: it starts the achievement service of the platform, hooks
    /// the achievements to each level played, and passes the progress they count to the service.
    /// </summary>
    public class AchievementsManager : UnitySingleton<AchievementsManager>
    {
        private AbstractAchievementsHandler _handler;

        private event Action<bool, string> InitializeComplete;

        /// <summary>
        /// The handler of the platform the build is for (Google Play, as PlatformBuildSettings
        /// and the in-app store): the achievements kept in storage stay as they are until its
        /// service names them.
        /// </summary>
        protected override void LateAwake()
        {
            _handler = new GooglePlayAchievementsHandler();
            _handler.InitializeComplete += OnInitializeComplete;
        }

        public void Initialize()
        {
            _handler.Initialize();
        }

        public bool IsInitialized()
        {
            return _handler.IsInitialize;
        }

        public void SubscribeToInitializeComplete(Action<bool, string> action)
        {
            InitializeComplete += action;
        }

        public void UnsubscribeFromInitializeComplete(Action<bool, string> action)
        {
            InitializeComplete -= action;
        }

        public void ShowAchievementsPopup()
        {
            _handler.ShowAchievementsPopup();
        }

        /// <summary>
        /// Passes the value counted for an achievement to the service. The update that completes
        /// it is stored at once and logged as unlocked; a type the service has not named is
        /// skipped.
        /// </summary>
        public void UpdateAchievement(AchievementType type, int currentValue)
        {
            BaseAchievement achievement = AchievementsStorage.Instance.GetAchievementByType(type);
            if (achievement == null)
            {
                return;
            }

            bool wasComplete = achievement.IsComplete;
            _handler.UpdateAchievementProgress(type, currentValue);

            if (!wasComplete && achievement.IsComplete)
            {
                AchievementsStorage.Instance.Save();
                PlatformServices.PlatformServices.Instance.LogAchievementUnlocked(type);
            }
        }

        /// <summary>
        /// Runs as each level's board is built: every achievement listens to that level's cell
        /// supervisor, which goes with the level.
        /// </summary>
        public void SubscribeAllAchievementsToCellSupervisorChanged()
        {
            foreach (BaseAchievement achievement in AchievementsStorage.Instance.Achievements)
            {
                achievement.SubscribeToCellSupervisorChanged();
            }
        }

        public void SaveDataInStorage()
        {
            AchievementsStorage.Instance.Save();
        }

        private void OnInitializeComplete(bool error, string errorMessage)
        {
            if (InitializeComplete != null)
            {
                InitializeComplete(error, errorMessage);
            }
        }
    }
}
