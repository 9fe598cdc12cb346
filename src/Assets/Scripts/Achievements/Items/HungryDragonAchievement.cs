/*
 * Feed-dragon achievement with type HungryDragon and target 2; it overrides nothing, so its
 * progress handling comes from BaseFeedDragonAchievement.
 */
namespace Assets.Scripts.Achievements.Items
{
    public class HungryDragonAchievement : BaseFeedDragonAchievement
    {
        public HungryDragonAchievement(string id, float currentProgress, bool isComplete, int reward)
            : base(id, currentProgress, isComplete, reward)
        {
            Type = AchievementType.HungryDragon;
            CurrentValue = 0;
            TargetValue = 2;
        }
    }
}
