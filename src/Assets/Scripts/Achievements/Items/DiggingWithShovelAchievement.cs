/*
 * Digging achievement of type DiggingWithShovel, non-accumulative, starting at 0 with target 6;
 * all behaviour is inherited from BaseDiggingAchievement.
 */
namespace Assets.Scripts.Achievements.Items 
{
    public class DiggingWithShovelAchievement : BaseDiggingAchievement 
    {
        public DiggingWithShovelAchievement(string id, float currentProgress, bool isComplete, int reward)
            : base(id, currentProgress, isComplete, reward)
        {
            Type = AchievementType.DiggingWithShovel;
            IsAccumulative = false;
            CurrentValue = 0;
            TargetValue = 6;
        }
    }
}
