/*
 * Counts collected objects whose group, not their type, is Slime. At each track stop it reports
 * the count if it is at least 3, then zeroes it.
 */
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Achievements.Items
{
    internal class SlimeBusterAchievement : BaseAchievement
    {
        public SlimeBusterAchievement(string id, float currentProgress, bool isComplete, int reward)
            : base(id, currentProgress, isComplete, reward)
        {
            Type = AchievementType.SlimeBuster;
            IsAccumulative = false;
            CurrentValue = 0;
            TargetValue = 3;
        }

        protected override void OnCellSupervisorChanged(object sender, BaseGameObjectEventArgs e)
        {
            if (!IsComplete)
            {
                if (e.Info == "Game Object collected Event")
                {
                    ObjectGroupEnum objectGroup = e.GemObjectSender.ObjectGroup;
                    if (objectGroup == ObjectGroupEnum.Slime)
                    {
                        CurrentValue++;
                    }
                }

                if (e.Info == "Track Stop Work Event")
                {
                    if (CurrentValue >= TargetValue)
                    {
                        AchievementsManager.Instance.UpdateAchievement(Type, CurrentValue);
                    }                                   

                    // There is no reset at track start, so each counting window runs from one
                    // track stop to the next.
                    CurrentValue = 0;
                }
            }
        }
    }
}
