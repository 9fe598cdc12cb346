/*
 * Digging achievement of type DiggingWithDrill, non-accumulative, starting at 0 with target 8; all
 * behaviour is inherited from BaseDiggingAchievement.
 */
namespace Assets.Scripts.Achievements.Items
{
    public class DiggingWithDrillAchievement : BaseDiggingAchievement 
    {
        public DiggingWithDrillAchievement(string id, float currentProgress, bool isComplete, int reward)
            : base(id, currentProgress, isComplete, reward)
        {
            Type = AchievementType.DiggingWithDrill;
            IsAccumulative = false;
            CurrentValue = 0;
            TargetValue = 8;
        }
    }
}
