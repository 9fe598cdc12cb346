/*
 * Counts the PowerUpBomb objects added to the board during one track and reports the count at
 * track stop once it reaches 4. Counting is gated by NeedUpdate, which starts false, is set by the
 * "Game started event" and is cleared when the level target is reached. Bombs added after the
 * target is met are therefore ignored. For this reason the class subscribes to both the
 * supervisor's Changed event and LevelTarget.OnTargetReached.
 */
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Achievements.Items
{
    internal class FireworksExpertAchievement : BaseAchievement
    {
        public FireworksExpertAchievement(string id, float currentProgress, bool isComplete, int reward)
            : base(id, currentProgress, isComplete, reward)
        {
            Type = AchievementType.FireworksExpert;
            IsAccumulative = false;
            CurrentValue = 0;
            TargetValue = 4;
            NeedUpdate = false;
        }

        public override void SubscribeToCellSupervisorChanged()
        {
            CellSuperVisor.CellSuperVisor.Instance.Changed += OnCellSupervisorChanged;
            CellSuperVisor.CellSuperVisor.Instance.LevelTarget.OnTargetReached += OnLevelTargetComplete;
        }

        public override void UnSubscribeFromCellSupervisorChanged()
        {
            CellSuperVisor.CellSuperVisor.Instance.Changed -= OnCellSupervisorChanged;
            CellSuperVisor.CellSuperVisor.Instance.LevelTarget.OnTargetReached -= OnLevelTargetComplete;
        }

        protected override void OnCellSupervisorChanged(object sender, BaseGameObjectEventArgs e)
        {
            // This check sits before the gate below, so a new game turns counting back on even
            // after an earlier level's target cleared NeedUpdate.
            if (e.Info == "Game started event")
            {
                NeedUpdate = true;
            }

            if (!IsComplete && NeedUpdate)
            {
                if (e.Info == "Track Start Work Event")
                {
                    CurrentValue = 0;
                }

                // Unlike the other item achievements here, this counts objects that are added, not
                // collected.
                if (e.Info == "Add Game Object Event")
                {
                    ObjectTypeEnum type = e.GemObjectSender.ObjectType;              
                    if (type == ObjectTypeEnum.PowerUpBomb)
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

        private void OnLevelTargetComplete()
        {
            NeedUpdate = false;
        }
    }
}
