/*
 * Digging achievement of type DiggingWithSpoon, non-accumulative, starting at 0 with target 5; all
 * behaviour is inherited from BaseDiggingAchievement.
 */
namespace Assets.Scripts.Achievements.Items
{
    public class DiggingWithSpoonAchievement : BaseDiggingAchievement 
    {
        public DiggingWithSpoonAchievement(string id, float currentProgress, bool isComplete, int reward)
            : base(id, currentProgress, isComplete, reward)
        {
            Type = AchievementType.DiggingWithSpoon;
            IsAccumulative = false;
            CurrentValue = 0;
            TargetValue = 5;
        }
    }
}
