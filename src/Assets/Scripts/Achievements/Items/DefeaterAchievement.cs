/*
 * Counts the dragons collected during one track. The counter is zeroed when a track starts, grows
 * by one for each collected object of type Dragon, and is checked when the track stops. Event
 * kinds are told apart only by exact Info strings.
 */
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Achievements.Items
{
    internal class DefeaterAchievement : BaseAchievement
    {
        public DefeaterAchievement(string id, float currentProgress, bool isComplete, int reward)
            : base(id, currentProgress, isComplete, reward)
        {
            IsAccumulative = false;
            Type = AchievementType.Defeater;
            CurrentValue = 0;
            TargetValue = 2;
        }

        protected override void OnCellSupervisorChanged(object sender, BaseGameObjectEventArgs e)
        {
            if (!IsComplete)
            {
                if (e.Info == "Track Start Work Event")
                {
                    CurrentValue = 0;
                }

                if (e.Info == "Game Object collected Event")
                {
                    ObjectTypeEnum type = e.GemObjectSender.ObjectType;
                    if (type == ObjectTypeEnum.Dragon)
                    {
                        CurrentValue++;
                    }
                }

                if (e.Info == "Track Stop Work Event")
                {
                    // Example: three dragons in one track give 3 ≥ 2, so 3 is reported; the value
                    // then stays until the next track start clears it.
                    if (CurrentValue >= TargetValue)
                    {
                        AchievementsManager.Instance.UpdateAchievement(Type, CurrentValue);
                    }
                }
            }
        }
    }
}
