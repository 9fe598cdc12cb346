using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Server.UserRewards;

namespace Assets.Scripts.Server.DailyEvent
{
    /// <summary>
    /// A map level played again for the daily event, with the reward for winning it there.
    /// </summary>
    public class DailyEventLevel
    {
        public DailyEventLevel(int levelNumber, UserReward reward)
        {
            LevelNumber = levelNumber;
            Reward = reward;
            IsFinished = false;
        }

        public int LevelNumber { get; private set; }

        public UserReward Reward { get; private set; }

        /// <summary>
        /// Won during this event.
        /// </summary>
        public bool? IsFinished { get; set; }

        /// <summary>
        /// The player has opened the level on the map.
        /// </summary>
        public bool IsAvailable
        {
            get { return LevelNumber <= LevelsStorage.Instance.MaxOpenedLevel; }
        }
    }
}
