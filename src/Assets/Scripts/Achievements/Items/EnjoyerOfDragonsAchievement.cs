/*
 * One-day achievement of type EnjoyerOfDragons with target 5 and initial value 0; all behaviour is
 * inherited from BaseOneDayAchievement.
 */
namespace Assets.Scripts.Achievements.Items 
{
    internal class EnjoyerOfDragonsAchievement : BaseOneDayAchievement
    {
        public EnjoyerOfDragonsAchievement(string id, float currentProgress, bool isComplete, int reward)
            : base(id, currentProgress, isComplete, reward)
        {
            Type = AchievementType.EnjoyerOfDragons;
            CurrentValue = 0;
            TargetValue = 5;
        }
    }
}
