using System;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Achievements.Items
{
    /// <summary>
    /// Counts every match (each track start) over all games and reports each step. The count is
    /// kept in AchievementsStorage.MatchCount, where each matches achievement starts from, so it
    /// carries over between sessions.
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
                    CurrentValue++;
                    // Every matches achievement counts the same match, so the stored count takes
                    // the highest of them rather than adding each.
                    AchievementsStorage.Instance.MatchCount = Math.Max(AchievementsStorage.Instance.MatchCount, CurrentValue);
                    AchievementsManager.Instance.UpdateAchievement(Type, CurrentValue);
                }
            }
        }
    }
}
