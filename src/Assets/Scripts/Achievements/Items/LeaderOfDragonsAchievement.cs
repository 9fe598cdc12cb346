/*
 * One-day achievement of type LeaderOfDragons with target 20 and initial value 0; all behaviour is
 * inherited from BaseOneDayAchievement.
 */
namespace Assets.Scripts.Achievements.Items
{
    internal class LeaderOfDragonsAchievement : BaseOneDayAchievement
    {
        public LeaderOfDragonsAchievement(string id, float currentProgress, bool isComplete, int reward)
            : base(id, currentProgress, isComplete, reward)
        {
            Type = AchievementType.LeaderOfDragons;
            CurrentValue = 0;
            TargetValue = 20;
        }
    }
}
