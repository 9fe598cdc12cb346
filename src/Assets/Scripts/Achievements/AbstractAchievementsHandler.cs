using System;

namespace Assets.Scripts.Achievements
{
    /// <summary>
    /// The base of the achievement services that AchievementsManager selects. A handler fills
    /// AchievementsStorage with the achievements its service knows, reports the progress made in
    /// play, and tells once whether it came up (error false) or not (error true, with a message).
    /// </summary>
    public abstract class AbstractAchievementsHandler
    {
        public event Action<bool, string> InitializeComplete;

        public bool IsInitialize { get; protected set; }

        public abstract void Initialize();
        public abstract void ShowAchievementsPopup();
        public abstract void UpdateAchievementProgress(AchievementType type, int currentValue);

        protected void OnInitializeComplete(bool error, string errorMessage)
        {
            if (InitializeComplete != null)
            {
                InitializeComplete(error, errorMessage);
            }
        }
    }
}
