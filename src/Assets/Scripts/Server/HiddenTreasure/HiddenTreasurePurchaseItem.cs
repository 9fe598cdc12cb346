using System.Collections.Generic;
using Assets.Scripts.Server.UserRewards;
using UnityEngine;

namespace Assets.Scripts.Server.HiddenTreasure
{
    /// <summary>
    /// A key to the found chest: the store item that sells it and the rewards the chest may hold
    /// when opened with it.
    /// </summary>
    public class HiddenTreasurePurchaseItem
    {
        private readonly List<UserReward> _rewards;

        public HiddenTreasurePurchaseItem(string storeItem, List<UserReward> rewards)
        {
            StoreItem = storeItem;
            _rewards = rewards;
        }

        /// <summary>
        /// The product id of the key's purchase.
        /// </summary>
        public string StoreItem { get; private set; }

        /// <summary>
        /// One of the key's rewards, chosen at random.
        /// </summary>
        public UserReward GetUserReward()
        {
            return _rewards[Random.Range(0, _rewards.Count)];
        }
    }
}
