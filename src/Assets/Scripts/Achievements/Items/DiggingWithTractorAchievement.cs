/*
 * Digging achievement of type DiggingWithTractor, non-accumulative, starting at 0 with target 7;
 * all behaviour is inherited from BaseDiggingAchievement.
 */
namespace Assets.Scripts.Achievements.Items
{
    public class DiggingWithTractorAchievement : BaseDiggingAchievement 
    {
        public DiggingWithTractorAchievement(string id, float currentProgress, bool isComplete, int reward)
            : base(id, currentProgress, isComplete, reward)
        {
            Type = AchievementType.DiggingWithTractor;
            IsAccumulative = false;
            CurrentValue = 0;
            TargetValue = 7;
        }
    }
}
