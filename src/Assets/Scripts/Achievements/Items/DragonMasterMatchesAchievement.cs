/*
 * Matches achievement of type DragonMaster with target 10000, whose value starts from the match
 * count kept in AchievementsStorage rather than from 0.
 */
namespace Assets.Scripts.Achievements.Items
{
    internal class DragonMasterMatchesAchievement : BaseMatchesAchievement
    {
        public DragonMasterMatchesAchievement(string id, float currentProgress, bool isComplete, int reward)
            : base(id, currentProgress, isComplete, reward)
        {
            Type = AchievementType.DragonMaster;
            CurrentValue = AchievementsStorage.Instance.MatchCount;
            TargetValue = 10000;
        } 
    }
}
