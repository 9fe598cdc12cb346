/*
 * Score achievement of type Wizardry: a final score of at least 200000 at the end of the win
 * animation is reported.
 */
namespace Assets.Scripts.Achievements.Items
{
	internal class WizardryScoresAchievement : BaseScoresAchievement
    {
		public WizardryScoresAchievement(string id, float currentProgress, bool isComplete, int reward)
			: base(id, currentProgress, isComplete, reward)
        {
			Type = AchievementType.Wizardry;
            CurrentValue = 0;
			TargetValue = 200000;
		}
    }
}
