/*
 * Counts the PrisonDoor objects collected and, at each track stop, reports the count if it is at
 * least 2, then zeroes it. There is no reset at track start, so the count covers everything
 * collected since the previous track stop.
 */
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Achievements.Items
{
    internal class LockpickerAchievement : BaseAchievement
    {
        public LockpickerAchievement(string id, float currentProgress, bool isComplete, int reward)
            : base(id, currentProgress, isComplete, reward)
        {        
            Type = AchievementType.Lockpicker;
            IsAccumulative = false;
            CurrentValue = 0;
            TargetValue = 2;
        }

        protected override void OnCellSupervisorChanged(object sender, BaseGameObjectEventArgs e)
        {
            if (!IsComplete)
            {
                if (e.Info == "Game Object collected Event")
                {
                    ObjectTypeEnum type = e.GemObjectSender.ObjectType;
                    if (type == ObjectTypeEnum.PrisonDoor)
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

                    // The count is zeroed after every stop, reported or not, so each window is
                    // judged alone: one door in each of two windows gives 1 and 1, never 2.
                    CurrentValue = 0;
                }
            }
        }
    }
}
