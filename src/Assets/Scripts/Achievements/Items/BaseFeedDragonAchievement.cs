using Assets.Scripts.Shared;

namespace Assets.Scripts.Achievements.Items
{
    /// <summary>
    /// Counts the dragonlings fed in one move, from track start to track stop, and reports when the
    /// move fed at least TargetValue of them.
    /// </summary>
    public class BaseFeedDragonAchievement : BaseAchievement
    {
        public BaseFeedDragonAchievement(string id, float currentProgress, bool isComplete, int reward)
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
                    if (e.GemObjectSender.ObjectType == ObjectTypeEnum.Dragonling)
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
