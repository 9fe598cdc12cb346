using System;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Achievements.Items
{
    /// <summary>
    /// One achievement: its type and service id, the value counted in play (CurrentValue) and the
    /// value that completes it (TargetValue). While a level is played it listens to the cell
    /// supervisor's events and reports through AchievementsManager. An accumulative achievement
    /// reports every step of its progress, the others only the value that completes them.
    /// </summary>
    public class BaseAchievement
    {
        /// <summary>
        /// currentProgress is the service's percentage; the value counted here starts from what
        /// each achievement sets, so it is not used.
        /// </summary>
        public BaseAchievement(string id, float currentProgress, bool isComplete, int reward)
        {
            Id = id;
            IsComplete = isComplete;
            Reward = reward;
            NeedUpdate = true;
        }

        public AchievementType Type { get; protected set; }

        public string Id { get; set; }

        public bool IsComplete { get; set; }

        /// <summary>
        /// The points the service gives for the achievement.
        /// </summary>
        public int Reward { get; set; }

        public bool IsAccumulative { get; protected set; }

        public int CurrentValue { get; protected set; }

        public int TargetValue { get; protected set; }

        /// <summary>
        /// Whether the events are counted at the moment.
        /// </summary>
        protected bool NeedUpdate { get; set; }

        public virtual void SubscribeToCellSupervisorChanged()
        {
            CellSuperVisor.CellSuperVisor.Instance.Changed += OnCellSupervisorChanged;
        }

        public virtual void UnSubscribeFromCellSupervisorChanged()
        {
            CellSuperVisor.CellSuperVisor.Instance.Changed -= OnCellSupervisorChanged;
        }

        protected virtual void OnCellSupervisorChanged(object sender, BaseGameObjectEventArgs e)
        {
        }

        /// <summary>
        /// Takes the value reported; reaching TargetValue completes the achievement.
        /// </summary>
        public void UpdateProgress(int currentValue)
        {
            CurrentValue = currentValue;
            if (CurrentValue >= TargetValue)
            {
                IsComplete = true;
            }
        }

        /// <summary>
        /// 0 to 100: 3 of 5 gives 60, and anything past the target gives 100.
        /// </summary>
        public float GetProgressInPercent()
        {
            return Math.Min(100f, CurrentValue * 100f / TargetValue);
        }
    }
}
