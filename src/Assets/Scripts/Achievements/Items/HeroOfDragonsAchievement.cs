/*
 * One-day achievement of type HeroOfDragons with target 10 and initial value 0; all behaviour is
 * inherited from BaseOneDayAchievement.
 */
using System;

namespace Assets.Scripts.Achievements.Items
{
    internal class HeroOfDragonsAchievement : BaseOneDayAchievement
    {
        public HeroOfDragonsAchievement(string id, float currentProgress, bool isComplete, int reward)
            : base(id, currentProgress, isComplete, reward)
        {
            Type = AchievementType.HeroOfDragons;
            CurrentValue = 0;
            TargetValue = 10;
        }
    }
}
