using System;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Achievements.Items
{
    /// <summary>
    /// Counts the levels played in one calendar day (each game started) and reports each step; the
    /// count starts again on the next day. The day's count is kept in AchievementsStorage, so it
    /// carries over a restart on the same day.
    /// </summary>
    internal class BaseOneDayAchievement : BaseAchievement
    {
        private DateTime _day;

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
                    DateTime today = DateTime.Today;
                    if (_day != today)
                    {
                        _day = today;
                        CurrentValue = AchievementsStorage.Instance.GetLevelsPlayedOn(today);
                    }

                    CurrentValue++;
                    // Every one-day achievement counts the same level, so the stored count takes
                    // the highest of them rather than adding each.
                    AchievementsStorage.Instance.SetLevelsPlayedOn(today, Math.Max(AchievementsStorage.Instance.GetLevelsPlayedOn(today), CurrentValue));
                    AchievementsManager.Instance.UpdateAchievement(Type, CurrentValue);
                }
            }
        }
    }
}
