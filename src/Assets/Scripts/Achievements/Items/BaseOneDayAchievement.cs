using Assets.Scripts.Shared;

namespace Assets.Scripts.Achievements.Items
{
    /// <summary>
    /// Counts the levels played in one calendar day (each game started) and reports each step; the
    /// count starts again on the next day. The day's count is shared by the one-day achievements
    /// and kept in AchievementsStorage, so it carries over a restart on the same day.
    /// </summary>
    internal class BaseOneDayAchievement : BaseAchievement
    {
        public BaseOneDayAchievement(string id, float currentProgress, bool isComplete, int reward)
            : base(id, currentProgress, isComplete, reward)
        {
            IsAccumulative = true;
        }

        protected override void OnCellSupervisorChanged(object sender, BaseGameObjectEventArgs e)
        {
            if (!IsComplete)
            {
                if (e.Info == "Game started event")
                {
                    CurrentValue = AchievementsStorage.Instance.CountLevelPlayed(e);
                    AchievementsManager.Instance.UpdateAchievement(Type, CurrentValue);
                }
            }
        }
    }
}
