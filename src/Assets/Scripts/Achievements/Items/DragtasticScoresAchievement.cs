/*
 * Score achievement of type Dragtastic: a final score of at least 50000 at the end of the win
 * animation is reported.
 */
namespace Assets.Scripts.Achievements.Items
{
	internal class DragtasticScoresAchievement : BaseScoresAchievement
    {
		public DragtasticScoresAchievement(string id, float currentProgress, bool isComplete, int reward)
			: base(id, currentProgress, isComplete, reward)
        {
			Type = AchievementType.Dragtastic;
            CurrentValue = 0;
			TargetValue = 50000;
		}
    }
}
