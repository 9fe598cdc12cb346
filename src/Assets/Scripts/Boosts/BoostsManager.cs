/*
 * Singleton front for boost storage: amount changes, the sorted list, lookups and unlock state are
 * passed on to BoostsStorage, while the list of boosts enabled for the current level is held here.
 */
using System.Collections.Generic;
using Assets.Scripts.Boosts.Items;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Boosts
{
    public class BoostsManager : UnitySingleton<BoostsManager>
    {
        /// <summary>
        /// Filled through AddLevelAvailableBoostType and read by IsBoostAvailable; nothing in this
        /// class clears it, and List.Add keeps duplicates.
        /// </summary>
        public List<BoostType> LevelAvailableBoostTypes = new List<BoostType>();

        public BoostsManager()
        {
        }
        
        public void Initialize()
        {
            BoostsStorage.Instance.Initialize();
        }

        public void IncreaseBoostAmount(BoostType type)
        {
            BoostsStorage.Instance.IncreaseBoostAmount(type);
        }

        public void IncreaseBoostAmount(BoostType type, int value)
        {
            BoostsStorage.Instance.IncreaseBoostAmount(type, value, true);
        }

        public void DecreaseBoostAmount(BoostType type)
        {
            BoostsStorage.Instance.DecreaseBoostAmount(type);
        }

        public List<BoostType> GetAmountSortedBoostList()
        {
            return BoostsStorage.Instance.GetAmountSortedBoostList();
        }

        public BaseBoost GetBoostByType(BoostType type)
        {
            return BoostsStorage.Instance.GetBoostByType(type);
        }
        
        /// <summary>
        /// Enabling a boost for the level also records it as unlocked in storage the first time it
        /// is seen, so any boost a level has enabled also counts as unlocked.
        /// </summary>
        public void AddLevelAvailableBoostType(BoostType type)
        {
            LevelAvailableBoostTypes.Add(type);
            if (!BoostsStorage.Instance.IsBoostTypeUnlocked(type))
            {
                BoostsStorage.Instance.AddUnblockedBoostType(type);
            }
        }
		
        public bool IsBoostTypeUnlocked(BoostType type)
        {
            return BoostsStorage.Instance.IsBoostTypeUnlocked(type);
        }

        /// <summary>
        /// Checks only the level list and not the storage unlock state, so an unlocked boost stays
        /// unavailable until the current level adds it.
        /// </summary>
        public bool IsBoostAvailable(BoostType type)
        {
            return LevelAvailableBoostTypes.Contains(type);
        }
    }
}
