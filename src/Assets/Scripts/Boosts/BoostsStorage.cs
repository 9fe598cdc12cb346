using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts.Boosts.Items;
using Assets.Scripts.Server;
using Assets.Scripts.Shared.Storage;

namespace Assets.Scripts.Boosts
{
    /// <summary>
    /// The boosts the player owns, how many of each, and which kinds they have unlocked, kept in
    /// the user file as {"boosts":[boost, ...],"unlocked":[type, ...]}.
    /// </summary>
    public class BoostsStorage
    {
        #region Constants

        private const string StorageKey = "boosts_storage";
        private const string JsonStringBoosts = "boosts";
        private const string JsonStringUnlocked = "unlocked";
        private const string JsonStringType = "type";

        #endregion

        #region Fields

        private readonly Dictionary<BoostType, BaseBoost> _boosts = new Dictionary<BoostType, BaseBoost>();
        private readonly List<BoostType> _unlockedBoostTypes = new List<BoostType>();

        #endregion

        #region singleton realization

        private BoostsStorage()
        {
        }

        private static BoostsStorage _instance;

        public static BoostsStorage Instance
        {
            get { return _instance ?? (_instance = new BoostsStorage()); }
        }

        #endregion singleton realization

        #region Public Methods

        /// <summary>
        /// Reads the stored boosts; a kind never stored starts with none. The boosts are
        /// synchronized with the game server whenever the player's progress is.
        /// </summary>
        public void Initialize()
        {
            ServerTools.Instance.ProgressSynchronized -= Synchronize;
            ServerTools.Instance.ProgressSynchronized += Synchronize;

            _boosts.Clear();
            _unlockedBoostTypes.Clear();

            var data = UserFile.Current.GetJSONObject(StorageKey);
            if (data != null)
            {
                foreach (var boostData in data[JsonStringBoosts].list)
                {
                    var boost = BoostsHelper.CreateBoost((BoostType) (int) boostData[JsonStringType].n, boostData);
                    if (boost != null)
                    {
                        _boosts[boost.Type] = boost;
                    }
                }

                foreach (var type in data[JsonStringUnlocked].list)
                {
                    _unlockedBoostTypes.Add((BoostType) (int) type.n);
                }
            }

            foreach (var type in GetBoostTypes().Where(type => !_boosts.ContainsKey(type)))
            {
                var boostData = new JSONObject();
                boostData.AddField(JsonStringType, (int) type);
                _boosts.Add(type, BoostsHelper.CreateBoost(type, boostData));
            }
        }

        public BaseBoost GetBoostByType(BoostType type)
        {
            return _boosts[type];
        }

        /// <summary>
        /// Adds value boosts of the type (negative to take them back); needSave writes the change
        /// at once.
        /// </summary>
        public void IncreaseBoostAmount(BoostType type, int value = 1, bool needSave = false)
        {
            _boosts[type].Amount.Modify(value);
            if (needSave)
            {
                Save();
            }
        }

        /// <summary>
        /// Spends one boost of the type; with none left nothing changes.
        /// </summary>
        public void DecreaseBoostAmount(BoostType type)
        {
            if (_boosts[type].Amount.TotalValue <= 0)
            {
                return;
            }

            _boosts[type].Amount.Modify(-1);
            Save();
        }

        /// <summary>
        /// Every kind of boost, the ones the player has most of first; kinds with equal amounts
        /// keep their BoostType order.
        /// </summary>
        public List<BoostType> GetAmountSortedBoostList()
        {
            return GetBoostTypes().OrderByDescending(type => _boosts[type].Amount.TotalValue).ToList();
        }

        public bool IsBoostTypeUnlocked(BoostType type)
        {
            return _unlockedBoostTypes.Contains(type);
        }

        public void AddUnblockedBoostType(BoostType type)
        {
            _unlockedBoostTypes.Add(type);
            Save();
        }

        /// <summary>
        /// Sends the changes made here since the last answer; the server adds them to the amounts
        /// it keeps and answers with those, which become the amounts confirmed here.
        /// </summary>
        public void Synchronize()
        {
            var request = new BoostsRequest(_boosts, BoostsManager.Instance);
            request.Completed += BoostsRequest_Completed;
            request.RunAsync();
        }

        public void Save()
        {
            var boosts = _boosts.Values.Select(boost => boost.ConvertToJSON());
            var unlocked = _unlockedBoostTypes.Select(type => new JSONObject(((int) type).ToString(CultureInfo.InvariantCulture)));

            var data = new JSONObject();
            data.AddField(JsonStringBoosts, new JSONObject(boosts.ToArray()));
            data.AddField(JsonStringUnlocked, new JSONObject(unlocked.ToArray()));

            UserFile.Current.SetJSONObject(StorageKey, data);
            UserFile.Current.Save();
        }

        #endregion

        #region Private Methods

        private void BoostsRequest_Completed(object sender, BoostsRequestData result)
        {
            foreach (var boost in result.Boosts)
            {
                _boosts[boost.Key].Amount.Synchronize(boost.Value.Value, boost.Value.SentDifference);
            }
            Save();
        }

        /// <summary>
        /// The real boosts, every BoostType below Unknown.
        /// </summary>
        private static IEnumerable<BoostType> GetBoostTypes()
        {
            for (var type = (BoostType) 0; type < BoostType.Unknown; type++)
            {
                yield return type;
            }
        }

        #endregion
    }
}
