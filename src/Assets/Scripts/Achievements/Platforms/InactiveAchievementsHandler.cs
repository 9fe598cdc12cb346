/*
 * Handler whose Initialize, popup and progress update are all empty, so it never sets IsInitialize
 * or reports initialization itself.
 */
namespace Assets.Scripts.Achievements.Platforms
{
    internal class InactiveAchievementsHandler : AbstractAchievementsHandler
    {
        public InactiveAchievementsHandler() { }

        public override void Initialize() { }
        public override void ShowAchievementsPopup() { }
        public override void UpdateAchievementProgress(AchievementType type, int currentValue) { }
    }
}
