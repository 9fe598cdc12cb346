using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Server.PackagedDeals
{
    /// <summary>
    /// The deals the server offers, kept between launches; one of them is shown at a time.
    /// </summary>
    public class PackagedDealsStorage : UnitySingleton<PackagedDealsStorage>
    {
        #region Fields

        private const string StorageKey = "packaged_deals";

        private List<PackagedDeal> _deals = new List<PackagedDeal>();

        #endregion

        #region Events

        /// <summary>
        /// Raised when the server's deals are in.
        /// </summary>
        public event Action Updated;

        #endregion

        #region Public functions

        /// <summary>
        /// Takes up the deals stored by the last launch.
        /// </summary>
        public void Initialize()
        {
            var stored = PlayerPrefs.GetString(StorageKey, string.Empty);
            if (stored.Length > 0)
            {
                Read(new JSONObject(stored));
            }
        }

        /// <summary>
        /// Asks the server for the deals on offer.
        /// </summary>
        public void UpdateStorage()
        {
            var request = new PackagedDealsRequest(this);
            request.Completed += PackagedDealsRequest_Completed;
            request.RunAsync();
        }

        /// <summary>
        /// The first deal that runs now and whose purchase the player's level allows; null when
        /// there is none.
        /// </summary>
        public PackagedDeal GetAvailablePackage()
        {
            return _deals.FirstOrDefault(deal => deal.IsAvailable);
        }

        #endregion

        #region Private functions

        private void Read(JSONObject deals)
        {
            _deals = deals.list.Select(deal => new PackagedDeal(deal)).ToList();
        }

        #endregion

        #region Event handlers

        private void PackagedDealsRequest_Completed(object sender, PackagedDealsRequestData e)
        {
            Read(e.Deals);
            PlayerPrefs.SetString(StorageKey, e.Deals.ToString());
            PlayerPrefs.Save();

            var handler = Updated;
            if (handler != null) handler();
        }

        #endregion
    }
}
