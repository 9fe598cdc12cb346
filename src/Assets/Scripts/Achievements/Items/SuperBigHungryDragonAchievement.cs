/*
 * Feed-dragon achievement with type SuperBigHungryDragon and target 4; it overrides nothing, so
 * its progress handling comes from BaseFeedDragonAchievement.
 */
namespace Assets.Scripts.Achievements.Items
{
    public class SuperBigHungryDragonAchievement : BaseFeedDragonAchievement
    {
        public SuperBigHungryDragonAchievement(string id, float currentProgress, bool isComplete, int reward)
            : base(id, currentProgress, isComplete, reward)
        {
            Type = AchievementType.SuperBigHungryDragon;
            CurrentValue = 0;
            TargetValue = 4;
        }
    }
}
