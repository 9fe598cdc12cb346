/*
 * Score achievement base. When the win worker signals that its animation is done, an incomplete
 * achievement copies the scorer's total score into CurrentValue. It reports that value to
 * AchievementsManager if it reaches TargetValue, then sets CurrentValue back to 0. This
 * constructor sets IsAccumulative to false, and subclasses only set Type and TargetValue.
 */
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Game.GameplayWorkers;

namespace Assets.Scripts.Achievements.Items
{
    internal class BaseScoresAchievement : BaseAchievement
    {
        public BaseScoresAchievement(string id, float currentProgress, bool isComplete, int reward)
            : base(id, currentProgress, isComplete, reward)
        {
            IsAccumulative = false;
        }

        public override void SubscribeToCellSupervisorChanged()
        {
            var worker = CellSuperVisor.CellSuperVisor.Instance.GetWorkerByType<WorkerWin>() as WorkerWin;
            worker.OnAnimationDone += OnWinAnimationDone;
        }

        public override void UnSubscribeFromCellSupervisorChanged()
        {
            var worker = CellSuperVisor.CellSuperVisor.Instance.GetWorkerByType<WorkerWin>() as WorkerWin;
            worker.OnAnimationDone -= OnWinAnimationDone;
        }

        private void OnWinAnimationDone()
        {
            if (!IsComplete)
            {
                CurrentValue = CellSuperVisor.CellSuperVisor.Instance.Scorer.TotalScoreCount;

                if (CurrentValue >= TargetValue)
                {
                    AchievementsManager.Instance.UpdateAchievement(Type, CurrentValue);
                }

                // Example: with a target of 50000, a final score of 52000 is reported and 40000 is
                // not; either way the value is cleared until the next win.
                CurrentValue = 0;
            }
        }
    }
}
