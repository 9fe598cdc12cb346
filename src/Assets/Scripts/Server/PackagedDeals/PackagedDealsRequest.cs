using System;
using System.Collections.Generic;
using Assets.Scripts.Server.Requests;
using UnityEngine;

namespace Assets.Scripts.Server.PackagedDeals
{
    /// <summary>
    /// The deals the server offers to the player, as JSON.
    /// </summary>
    internal class PackagedDealsRequestData : EventArgs
    {
        public PackagedDealsRequestData(JSONObject deals)
        {
            Deals = deals;
        }

        /// <summary>
        /// An array of deals; empty when the server offers none.
        /// </summary>
        public JSONObject Deals { get; private set; }
    }

    /// <summary>
    /// Asks the "deals" endpoint for the deals on offer ("deals": [deal, ...]).
    /// </summary>
    internal class PackagedDealsRequest : AuthorizedRequest
    {
        private const string JsonDeals = "deals";

        public PackagedDealsRequest(MonoBehaviour parentManager)
            : base("deals", parentManager)
        {
        }

        public event EventHandler<PackagedDealsRequestData> Completed;

        protected virtual void OnCompleted(PackagedDealsRequestData e)
        {
            IsBusy = false;
            var handler = Completed;
            if (handler != null) handler(this, e);
        }

        public override void RunAsync()
        {
            RunAsync(new JSONObject(JSONObject.Type.OBJECT));
        }

        protected override void OnXSFDataReady(JSONObject xsfData)
        {
            var deals = xsfData[JsonDeals];
            OnCompleted(new PackagedDealsRequestData(deals != null && deals.type == JSONObject.Type.ARRAY ? deals : new JSONObject(JSONObject.Type.ARRAY)));
        }
    }
}
