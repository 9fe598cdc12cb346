/*
 * Sends each boost's amount difference to the server and reports the parsed reply. The constructor
 * snapshots the boost objects, RunAsync records each DifferenceValue in a result object and sends
 * the same values as JSON fields, and when server data arrives the parser fills that result before
 * Completed fires.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Boosts.Items;
using Assets.Scripts.Server.Requests;
using Assets.Scripts.Server.SynchronizedValues;
using UnityEngine;

namespace Assets.Scripts.Boosts
{
    internal class BoostsRequestData : EventArgs
    {
        public BoostsRequestData()
        {
            Boosts = new Dictionary<BoostType, SynchronizedIntRequestData>();
        }

        public Dictionary<BoostType, SynchronizedIntRequestData> Boosts { get; private set; }
    }

    internal class BoostsRequest : AuthorizedRequest
    {
        private readonly List<BaseBoost> _boosts;
        private BoostsRequestData _result;

        /// <summary>
        /// Copies the dictionary values into a list, so later changes to the caller's dictionary do
        /// not change which boosts are sent.
        /// </summary>
        public BoostsRequest(Dictionary<BoostType, BaseBoost> boosts, MonoBehaviour parentManager)
            : base("do", parentManager)
        {
            _boosts = new List<BaseBoost>();
            foreach (KeyValuePair<BoostType, BaseBoost> pair in boosts)
            {
                _boosts.Add(pair.Value);
            }
        }

        public event EventHandler<BoostsRequestData> Completed;

        protected virtual void OnCompleted(BoostsRequestData e)
        {
            // IsBusy is cleared before handlers run, so handlers already see the request as not
            // busy.
            IsBusy = false;
            EventHandler<BoostsRequestData> handler = Completed;
            if (handler != null) handler(this, e);
        }

        public override void RunAsync()
        {
            _result = new BoostsRequestData();

            foreach (var boost in _boosts)
            {
                // Dictionary.Add throws if two boosts share a Type.
                _result.Boosts.Add(boost.Type, new SynchronizedIntRequestData(boost.Amount.DifferenceValue));
            }

            var xsfData = new JSONObject();

            foreach (var boost in _boosts)
            {
                // Each field name is Boost followed by the enum name, for example BoostBomb for
                // the Bomb type.
                string fieldName = string.Format("Boost{0}", boost.Type.ToString());
                xsfData.AddField(fieldName, boost.Amount.DifferenceValue);
            }

            RunAsync(xsfData);
        }

        protected override void OnXSFDataReady(JSONObject xsfData)
        {
            // Relies on the _result created by RunAsync; the parser writes into that same object
            // before it is passed to handlers.
            BoostsDataParser.Parse(xsfData, _result);
            OnCompleted(_result);
        }
    }
}
