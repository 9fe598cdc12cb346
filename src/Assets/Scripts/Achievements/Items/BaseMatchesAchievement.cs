using Assets.Scripts.Shared;

namespace Assets.Scripts.Achievements.Items
{
    /// <summary>
    /// Counts every match (each track start) over all games and reports each step. The count is
    /// AchievementsStorage.MatchCount, shared by the matches achievements and kept between
    /// sessions.
    /// </summary>
    internal class BaseMatchesAchievement : BaseAchievement
    {
        public BaseMatchesAchievement(string id, float currentProgress, bool isComplete, int reward)
            : base(id, currentProgress, isComplete, reward)
        {
            IsAccumulative = true;
        }

        protected override void OnCellSupervisorChanged(object sender, BaseGameObjectEventArgs e)
        {
            if (!IsComplete)
            {
                if (e.Info == "Track Start Work Event")
                {
                    CurrentValue = AchievementsStorage.Instance.CountMatch(e);
                    AchievementsManager.Instance.UpdateAchievement(Type, CurrentValue);
                }
            }
        }
    }
}
