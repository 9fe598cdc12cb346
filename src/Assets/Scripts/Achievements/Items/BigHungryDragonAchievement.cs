/*
 * Feed-dragon achievement with type BigHungryDragon and target 3; it overrides nothing, so its
 * progress handling comes from BaseFeedDragonAchievement.
 */
namespace Assets.Scripts.Achievements.Items
{
    public class BigHungryDragonAchievement : BaseFeedDragonAchievement
    {
        public BigHungryDragonAchievement(string id, float currentProgress, bool isComplete, int reward)
            : base(id, currentProgress, isComplete, reward)
        {
            Type = AchievementType.BigHungryDragon;
            CurrentValue = 0;
            TargetValue = 3;
        }
    }
}
