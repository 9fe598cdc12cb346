/*
 * Counts the PowerUpPrism objects collected over a whole game, because the counter is cleared only
 * on the "Game started event". The running total is checked at every track stop.
 */
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Achievements.Items
{
    internal class RainbowConnoisseurAchievement : BaseAchievement
    {
        public RainbowConnoisseurAchievement(string id, float currentProgress, bool isComplete, int reward)
            : base(id, currentProgress, isComplete, reward)
        {            
            IsAccumulative = false;
            Type = AchievementType.RainbowConnoisseur;
            TargetValue = 5;
        }

        protected override void OnCellSupervisorChanged(object sender, BaseGameObjectEventArgs e)
        {
            if (!IsComplete)
            {
                if (e.Info == "Game started event")
                {
                    CurrentValue = 0;
                }

                if (e.Info == "Game Object collected Event")
                {
                    ObjectTypeEnum type = e.GemObjectSender.ObjectType;              
                    if (type == ObjectTypeEnum.PowerUpPrism)
                    {
                        CurrentValue++;
                    }
                }

                if (e.Info == "Track Stop Work Event")
                {
                    // Example: three prisms in one track and two in the next give 5 at the second
                    // stop, so 5 is reported there.
                    if (CurrentValue >= TargetValue)
                    {
                        AchievementsManager.Instance.UpdateAchievement(Type, CurrentValue);
                    }
                }
            }
        }
    }
}
