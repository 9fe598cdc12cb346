/*
 * Counts the eggs collected during one track. The counter is zeroed at track start, grows by one
 * for each collected object of type Egg, and is reported at track stop once it reaches 2. Event
 * kinds are matched by exact Info strings.
 */
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Achievements.Items
{
    internal class DropItLikeItsHotAchievement : BaseAchievement
    {
        public DropItLikeItsHotAchievement(string id, float currentProgress, bool isComplete, int reward)
            : base(id, currentProgress, isComplete, reward)
        {        
            Type = AchievementType.DropItLikeItsHot;
            IsAccumulative = false;
            CurrentValue = 0;
            TargetValue = 2;
        }

        protected override void OnCellSupervisorChanged(object sender, BaseGameObjectEventArgs e)
        {
            if (!IsComplete)
            {
                if (e.Info == "Track Start Work Event")
                {
                    // Clearing at track start keeps eggs from earlier tracks out of this track's
                    // count.
                    CurrentValue = 0;
                }

                if (e.Info == "Game Object collected Event")
                {
                    ObjectTypeEnum type = e.GemObjectSender.ObjectType;
                    if (type == ObjectTypeEnum.Egg)
                    {
                        CurrentValue++;
                    }
                }

                if (e.Info == "Track Stop Work Event")
                {
                    // Example: one egg in a track leaves 1 < 2 and nothing is reported; two eggs
                    // report 2.
                    if (CurrentValue >= TargetValue)
                    {
                        AchievementsManager.Instance.UpdateAchievement(Type, CurrentValue);
                    }
                }
            }
        }
    }
}
