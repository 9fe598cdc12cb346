using System;
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts.HiddenTreasure;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Server.UserRewards;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Server.HiddenTreasure
{
    /// <summary>
    /// The hidden treasure: each day a few chests are hidden on the map, one at a time. A found
    /// chest can be opened with a key bought within its lifetime; opened or expired, it is gone and
    /// the next one is hidden, until none is left for the day. The state is kept between launches.
    /// </summary>
    public class HiddenTreasureStorage : UnitySingleton<HiddenTreasureStorage>
    {
        #region Fields

        private const string StorageKey = "hidden_treasure";
        private const string JsonGenerationDate = "generation_date";
        private const string JsonChests = "chests";
        private const string JsonFound = "found";
        private const string JsonFoundDate = "found_date";
        private const string ChestPrefabPath = "Prefabs/Map/HiddenTreasureChest";

        /// <summary>
        /// Chests hidden a day.
        /// </summary>
        private const int ChestsPerDay = 3;

        /// <summary>
        /// How long a found chest waits for its key.
        /// </summary>
        private static readonly TimeSpan TreasureLifeTime = TimeSpan.FromHours(6);

        private DateTime _generationDate;
        private bool _treasureFound;

        #endregion

        #region Events

        public event Action TreasureFoundAction;
        public event Action TreasureOpenedAction;
        public event Action TreasureExpiredAction;
        public event Action TreasureDataGeneratedAction;
        public event Action TreasureAddChestAction;

        #endregion

        #region Properties

        /// <summary>
        /// Chests have been hidden, today or before.
        /// </summary>
        public bool TreasureDataGenerated
        {
            get { return _generationDate != DateTime.MinValue; }
        }

        /// <summary>
        /// Chests left to find today, the one found among them.
        /// </summary>
        public int AvailableChestAmount { get; private set; }

        public DateTime CurrentTreasureFoundDate { get; set; }

        /// <summary>
        /// A chest has been found and waits for its key; setting it tells the listeners.
        /// </summary>
        public bool TreasureFound
        {
            get { return _treasureFound; }
            set
            {
                _treasureFound = value;
                Save();
                if (value && TreasureFoundAction != null)
                {
                    TreasureFoundAction();
                }
            }
        }

        /// <summary>
        /// The keys: bronze, silver and gold.
        /// </summary>
        public List<HiddenTreasurePurchaseItem> PurchaseItems { get; private set; }

        #endregion

        #region Public functions

        public void Initialize()
        {
            PurchaseItems = new List<HiddenTreasurePurchaseItem>
            {
                CreatePurchaseItem(PurchaseType.HiddenTreasurePack1,
                    new UserReward(RewardType.Gems, 15), new UserReward(RewardType.XCoins, 300), new UserReward(RewardType.BoostBomb, 1), new UserReward(RewardType.BoostArrow, 1)),
                CreatePurchaseItem(PurchaseType.HiddenTreasurePack2,
                    new UserReward(RewardType.Gems, 40), new UserReward(RewardType.XCoins, 800), new UserReward(RewardType.BoostBomb, 3), new UserReward(RewardType.BoostPrism, 2)),
                CreatePurchaseItem(PurchaseType.HiddenTreasurePack3,
                    new UserReward(RewardType.Gems, 90), new UserReward(RewardType.XCoins, 2000), new UserReward(RewardType.BoostPrism, 5), new UserReward(RewardType.BoostClearDragon, 3))
            };
            Load();
        }

        /// <summary>
        /// A found chest whose lifetime ran out while the game was closed expires now.
        /// </summary>
        public void CheckUpdate()
        {
            if (TreasureFound && GetCurrentTreasureTimeLeft() <= 0)
            {
                OnTreasureExpiredAction();
            }
        }

        /// <summary>
        /// Hides the day's chests, once a day; not while a found chest waits for its key.
        /// </summary>
        public void CheckTreasureDataGenerate()
        {
            if (_generationDate == DateTime.Now.Date || TreasureFound)
            {
                return;
            }
            _generationDate = DateTime.Now.Date;
            AvailableChestAmount = ChestsPerDay;
            _treasureFound = false;
            Save();

            if (TreasureDataGeneratedAction != null)
            {
                TreasureDataGeneratedAction();
            }
        }

        /// <summary>
        /// Puts the next chest at one of the map's hiding places, while chests are left, none is
        /// found and none is on the map. Without the map there is no place to put it.
        /// </summary>
        public void AddChest()
        {
            if (!TreasureDataGenerated || AvailableChestAmount <= 0 || TreasureFound || FindObjectOfType<TreasureChestButton>() != null)
            {
                return;
            }
            var places = FindObjectOfType<HiddenTreasurePossiblePositions>();
            if (places == null)
            {
                return;
            }

            var chest = (GameObject)Instantiate(Resources.Load(ChestPrefabPath));
            chest.transform.parent = places.transform;
            chest.transform.localPosition = places.GetRandomPosition();

            if (TreasureAddChestAction != null)
            {
                TreasureAddChestAction();
            }
        }

        /// <summary>
        /// Seconds left to buy a key for the found chest, never below 0.
        /// </summary>
        public float GetCurrentTreasureTimeLeft()
        {
            var timeLeft = TreasureLifeTime - (DateTime.Now - CurrentTreasureFoundDate);
            return Math.Max(0f, (float)timeLeft.TotalSeconds);
        }

        /// <summary>
        /// The found chest was opened with a key.
        /// </summary>
        public void OnTreasureOpenedAction()
        {
            RemoveFoundChest();
            if (TreasureOpenedAction != null)
            {
                TreasureOpenedAction();
            }
        }

        /// <summary>
        /// The found chest's lifetime ran out.
        /// </summary>
        public void OnTreasureExpiredAction()
        {
            RemoveFoundChest();
            if (TreasureExpiredAction != null)
            {
                TreasureExpiredAction();
            }
        }

        #endregion

        #region Private functions

        private static HiddenTreasurePurchaseItem CreatePurchaseItem(PurchaseType type, params UserReward[] rewards)
        {
            return new HiddenTreasurePurchaseItem(PurchaseStorage.Instance.GetPurchase(type).ProductId, new List<UserReward>(rewards));
        }

        private void RemoveFoundChest()
        {
            _treasureFound = false;
            AvailableChestAmount = Math.Max(0, AvailableChestAmount - 1);
            Save();
        }

        private void Load()
        {
            var stored = PlayerPrefs.GetString(StorageKey, string.Empty);
            if (stored.Length == 0)
            {
                return;
            }
            var data = new JSONObject(stored);
            _generationDate = DateTime.Parse(data[JsonGenerationDate].str, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            AvailableChestAmount = (int)data[JsonChests].n;
            _treasureFound = data[JsonFound].b;
            CurrentTreasureFoundDate = DateTime.Parse(data[JsonFoundDate].str, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        private void Save()
        {
            var data = new JSONObject();
            data.AddField(JsonGenerationDate, _generationDate.ToString("o", CultureInfo.InvariantCulture));
            data.AddField(JsonChests, AvailableChestAmount);
            data.AddField(JsonFound, _treasureFound);
            data.AddField(JsonFoundDate, CurrentTreasureFoundDate.ToString("o", CultureInfo.InvariantCulture));
            PlayerPrefs.SetString(StorageKey, data.ToString());
            PlayerPrefs.Save();
        }

        #endregion
    }
}
