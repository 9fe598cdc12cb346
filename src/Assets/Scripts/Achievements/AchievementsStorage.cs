/*
 * Keeps the player's achievement list and two shared counters, the all-time match count and the
 * levels played on one calendar day, in a singleton that loads itself from PlayerPrefs when it
 * wakes. Achievements enter the list only through UpdateAchievementInfo, both from saved data
 * during Load and from later calls, and CreateAchievement picks the class for each type. The
 * counting methods take the reported event object as a token, so several achievements reporting
 * one event raise a counter once. Nothing is written back until Save is called.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts.Achievements.Items;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Achievements
{
    /// <summary>
    /// The player's achievements and the counts they grow from: each achievement the service
    /// named (id, done or not, points), the matches made in all games and the levels played on the
    /// last day played. Kept as JSON under one PlayerPrefs key; Save writes it.
    /// </summary>
    public class AchievementsStorage : UnitySingleton<AchievementsStorage>
    {
        #region Fields

        /// <summary>
        /// The whole state is one JSON string under StorageKey, and the other constants are field
        /// names inside it. Load looks fields up by these same names, so after changing one, data
        /// saved earlier no longer supplies that field.
        /// </summary>
        private const string StorageKey = "achievements_storage";
        private const string JsonAchievements = "achievements";
        private const string JsonType = "type";
        private const string JsonId = "id";
        private const string JsonIsComplete = "complete";
        private const string JsonReward = "reward";
        private const string JsonMatchCount = "match_count";
        private const string JsonDay = "day";
        private const string JsonDayLevels = "day_levels";

        /// <summary>
        /// Holds at most one achievement per type, because UpdateAchievementInfo adds an entry only
        /// when GetAchievementByType finds none.
        /// </summary>
        private readonly List<BaseAchievement> _achievements = new List<BaseAchievement>();
        /// <summary>
        /// Starts as default(DateTime), which is never DateTime.Today. So unless Load read a day,
        /// the first CountLevelPlayed resets the day's count.
        /// </summary>
        private DateTime _day;
        private int _dayLevels;
        /// <summary>
        /// Compared by reference only, to remember the event object counted last; neither token is
        /// saved.
        /// </summary>
        private object _lastMatch;
        private object _lastLevelPlayed;

        #endregion

        #region Properties

        /// <summary>
        /// Matches made in all games so far.
        /// </summary>
        public int MatchCount { get; set; }

        internal IEnumerable<BaseAchievement> Achievements
        {
            get { return _achievements; }
        }

        #endregion

        protected override void LateAwake()
        {
            Load();
        }

        #region Methods

        /// <summary>
        /// Null when the service has not named an achievement of this type.
        /// </summary>
        public BaseAchievement GetAchievementByType(AchievementType type)
        {
            // List.Find scans in order and gives the first achievement whose Type matches, or null
            // when none does.
            return _achievements.Find(achievement => achievement.Type == type);
        }

        /// <summary>
        /// Adds the achievement of this type, or sets the id, state and points of the one kept. A
        /// type without its own achievement class (Unknow, Awesome, Archer) is skipped.
        /// </summary>
        public void UpdateAchievementInfo(AchievementType type, string id, bool isComplete, int reward)
        {
            BaseAchievement achievement = GetAchievementByType(type);
            if (achievement == null)
            {
                achievement = CreateAchievement(type, id, isComplete, reward);
                if (achievement != null)
                {
                    _achievements.Add(achievement);
                }
                return;
            }

            // An existing entry keeps its class, counted value and subscriptions, and only the
            // service's data is overwritten. A later call with isComplete false therefore clears a
            // completed state.
            achievement.Id = id;
            achievement.IsComplete = isComplete;
            achievement.Reward = reward;
        }

        /// <summary>
        /// Counts one match and gives the count of all games. Each matches achievement reports the
        /// same match (the same event), which is counted once.
        /// </summary>
        public int CountMatch(object match)
        {
            // Example: three matches achievements receive the same event object for one track
            // start. With MatchCount at 10, the first call makes it 11, and the next two see the
            // same object and return 11.
            if (match != _lastMatch)
            {
                _lastMatch = match;
                MatchCount++;
            }
            return MatchCount;
        }

        /// <summary>
        /// Counts one level played today and gives today's count; on a new day the count starts
        /// again. Each one-day achievement reports the same game start, which is counted once.
        /// </summary>
        public int CountLevelPlayed(object gameStart)
        {
            DateTime today = DateTime.Today;
            // Example: the saved day is yesterday with 4 levels. The first game today resets the
            // count to 0 here, and the step below makes it 1.
            if (_day != today)
            {
                _day = today;
                _dayLevels = 0;
            }

            if (gameStart != _lastLevelPlayed)
            {
                _lastLevelPlayed = gameStart;
                _dayLevels++;
            }
            return _dayLevels;
        }

        public void Save()
        {
            List<JSONObject> items = new List<JSONObject>();
            foreach (BaseAchievement achievement in _achievements)
            {
                JSONObject item = new JSONObject(JSONObject.Type.OBJECT);
                // The type is stored as its integer value, so reordering or inserting
                // AchievementType members changes what saved numbers mean on the next Load.
                item.AddField(JsonType, (int)achievement.Type);
                item.AddField(JsonId, achievement.Id);
                item.AddField(JsonIsComplete, achievement.IsComplete);
                item.AddField(JsonReward, achievement.Reward);
                items.Add(item);
            }

            JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
            data.AddField(JsonAchievements, new JSONObject(items.ToArray()));
            data.AddField(JsonMatchCount, MatchCount);
            // The invariant culture and fixed pattern keep this text identical to what Load's
            // TryParseExact expects on any device.
            data.AddField(JsonDay, _day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            data.AddField(JsonDayLevels, _dayLevels);

            PlayerPrefs.SetString(StorageKey, data.ToString());
            // PlayerPrefs.Save writes to disk now instead of waiting for the application to quit.
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The counts are read before the achievements are made, as the matches achievements
        /// start from MatchCount.
        /// </summary>
        private void Load()
        {
            JSONObject data = new JSONObject(PlayerPrefs.GetString(StorageKey, string.Empty));
            // When the stored text does not parse as a JSON object, loading stops and the counts
            // and list keep their starting values.
            if (data.type != JSONObject.Type.OBJECT)
            {
                return;
            }

            if (data.HasField(JsonMatchCount))
            {
                MatchCount = (int)data[JsonMatchCount].n;
            }

            DateTime day;
            if (data.HasField(JsonDay) && DateTime.TryParseExact(data[JsonDay].str, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out day))
            {
                _day = day;
                // The day's count is taken only together with a day that parses, so a count is
                // never paired with an unknown day.
                _dayLevels = (int)data[JsonDayLevels].n;
            }

            JSONObject achievements = data[JsonAchievements];
            if (achievements != null && achievements.IsArray)
            {
                foreach (JSONObject item in achievements.list)
                {
                    // Each saved entry goes through the same path as a service update. Types
                    // without a class are dropped, and a repeated type updates the entry already
                    // added.
                    UpdateAchievementInfo((AchievementType)(int)item[JsonType].n, item[JsonId].str, item[JsonIsComplete].b, (int)item[JsonReward].n);
                }
            }
        }

        private static BaseAchievement CreateAchievement(AchievementType type, string id, bool isComplete, int reward)
        {
            // Only the types listed here can ever be in the list, since UpdateAchievementInfo
            // drops a null result.
            switch (type)
            {
                case AchievementType.HungryDragon:
                    // The 0f passed as progress is ignored by BaseAchievement's constructor, so a
                    // loaded achievement's counted value starts from what its own class sets.
                    return new HungryDragonAchievement(id, 0f, isComplete, reward);
                case AchievementType.BigHungryDragon:
                    return new BigHungryDragonAchievement(id, 0f, isComplete, reward);
                case AchievementType.SuperBigHungryDragon:
                    return new SuperBigHungryDragonAchievement(id, 0f, isComplete, reward);
                case AchievementType.DragonNovice:
                    return new DragonNoviceMatchesAchievement(id, 0f, isComplete, reward);
                case AchievementType.DragonVeteran:
                    return new DragonVeteranMatchesAchievement(id, 0f, isComplete, reward);
                case AchievementType.DragonTamer:
                    return new DragonTamerMatchesAchievement(id, 0f, isComplete, reward);
                case AchievementType.DragonMaster:
                    return new DragonMasterMatchesAchievement(id, 0f, isComplete, reward);
                case AchievementType.Defeater:
                    return new DefeaterAchievement(id, 0f, isComplete, reward);
                case AchievementType.FireworksExpert:
                    return new FireworksExpertAchievement(id, 0f, isComplete, reward);
                case AchievementType.RainbowConnoisseur:
                    return new RainbowConnoisseurAchievement(id, 0f, isComplete, reward);
                case AchievementType.DiggingWithSpoon:
                    return new DiggingWithSpoonAchievement(id, 0f, isComplete, reward);
                case AchievementType.DiggingWithShovel:
                    return new DiggingWithShovelAchievement(id, 0f, isComplete, reward);
                case AchievementType.DiggingWithTractor:
                    return new DiggingWithTractorAchievement(id, 0f, isComplete, reward);
                case AchievementType.DiggingWithDrill:
                    return new DiggingWithDrillAchievement(id, 0f, isComplete, reward);
                case AchievementType.DropItLikeItsHot:
                    return new DropItLikeItsHotAchievement(id, 0f, isComplete, reward);
                case AchievementType.SlimeBuster:
                    return new SlimeBusterAchievement(id, 0f, isComplete, reward);
                case AchievementType.Lockpicker:
                    return new LockpickerAchievement(id, 0f, isComplete, reward);
                case AchievementType.MasterMatcher:
                    return new MasterMatcherAchievement(id, 0f, isComplete, reward);
                case AchievementType.Dragtastic:
                    return new DragtasticScoresAchievement(id, 0f, isComplete, reward);
                case AchievementType.Wizardry:
                    return new WizardryScoresAchievement(id, 0f, isComplete, reward);
                case AchievementType.EnjoyerOfDragons:
                    return new EnjoyerOfDragonsAchievement(id, 0f, isComplete, reward);
                case AchievementType.HeroOfDragons:
                    return new HeroOfDragonsAchievement(id, 0f, isComplete, reward);
                case AchievementType.LeaderOfDragons:
                    return new LeaderOfDragonsAchievement(id, 0f, isComplete, reward);
                // Unknow, Awesome, Archer and any integer read from storage that names no listed
                // member end here.
                default:
                    return null;
            }
        }

        #endregion
    }
}
