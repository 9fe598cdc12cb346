using Assets.Scripts.Shared;

namespace Assets.Scripts.Achievements.Items
{
    /// <summary>
    /// Counts the digging obstacles cleared in one move, from track start to track stop, and
    /// reports when the move cleared at least TargetValue of them.
    /// </summary>
    public class BaseDiggingAchievement : BaseAchievement
    {
        public BaseDiggingAchievement(string id, float currentProgress, bool isComplete, int reward)
            : base(id, currentProgress, isComplete, reward)
        {
            IsAccumulative = false;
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
                    if (e.GemObjectSender.ObjectType == ObjectTypeEnum.ObstacleDigging)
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
                }
            }
        }
    }
}
