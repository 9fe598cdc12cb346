using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Server.Store.Discounts;
using Assets.Scripts.Server.UserRewards;

namespace Assets.Scripts.Server.DailyEvent
{
    /// <summary>
    /// An event that the server runs for a while: a few map levels to win again, each with its
    /// reward, and the rewards for winning them all. Read from the answer's "event" node:
    /// {"id":..., "time":{"start":..., "end":...}, "levels":[{"level":n, "reward":reward}, ...],
    /// "rewards":[reward, ...]}, a reward being {"type":"Gems", "amount":5}.
    /// </summary>
    public class DailyEvent
    {
        #region Fields

        private const string JsonId = "id";
        private const string JsonTime = "time";
        private const string JsonLevels = "levels";
        private const string JsonLevel = "level";
        private const string JsonReward = "reward";
        private const string JsonRewards = "rewards";
        private const string JsonType = "type";
        private const string JsonAmount = "amount";

        #endregion

        public DailyEvent(JSONObject data)
        {
            Id = data[JsonId].str;
            ActiveTime = new TimeInterval(data[JsonTime]);
            Levels = data[JsonLevels].list.Select(level => new DailyEventLevel((int)level[JsonLevel].n, ReadReward(level[JsonReward]))).ToArray();
            Rewards = data[JsonRewards].list.Select(ReadReward).ToList();
        }

        #region Properties

        public string Id { get; private set; }

        public TimeInterval ActiveTime { get; private set; }

        /// <summary>
        /// The event's levels, in the order they are played.
        /// </summary>
        public DailyEventLevel[] Levels { get; private set; }

        /// <summary>
        /// Given once every level is won.
        /// </summary>
        public List<UserReward> Rewards { get; private set; }

        public int CompletedLevels
        {
            get { return Levels.Count(level => level.IsFinished.Value); }
        }

        /// <summary>
        /// The levels the player has opened on the map.
        /// </summary>
        public int AvailableLevels
        {
            get { return Levels.Count(level => level.IsAvailable); }
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Null when the level is not one of the event's.
        /// </summary>
        public UserReward GetLevelReward(int levelNumber)
        {
            var level = GetLevel(levelNumber);
            return level != null ? level.Reward : null;
        }

        public bool IsDailyEventLevelIsFinished(int levelNumber)
        {
            var level = GetLevel(levelNumber);
            return level != null && level.IsFinished.Value;
        }

        /// <summary>
        /// Null when the level is not one of the event's.
        /// </summary>
        public DailyEventLevel GetLevel(int levelNumber)
        {
            return Levels.FirstOrDefault(level => level.LevelNumber == levelNumber);
        }

        #endregion

        private static UserReward ReadReward(JSONObject data)
        {
            return new UserReward((RewardType)Enum.Parse(typeof(RewardType), data[JsonType].str), (int)data[JsonAmount].n);
        }
    }
}
