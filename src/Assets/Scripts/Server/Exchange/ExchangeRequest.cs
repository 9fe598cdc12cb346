using System;
using System.Collections.Generic;
using Assets.Scripts.Server.Requests;
using UnityEngine;

namespace Assets.Scripts.Server.Exchange
{
    /// <summary>
    /// The energy the player has been sent and not yet accepted: one sender a gift.
    /// </summary>
    internal class ExchangeRequestData : EventArgs
    {
        public ExchangeRequestData()
        {
            Received = new List<UserData>();
        }

        public List<UserData> Received { get; private set; }
    }

    /// <summary>
    /// The "exchange" endpoint passes energy between players: it gives one energy from the player
    /// to each id in "send", takes the gifts from the ids in "accept" out of the player's inbox,
    /// and answers with the inbox ("received": [{"id":..., "name":...}, ...]).
    /// </summary>
    internal class ExchangeRequest : AuthorizedRequest
    {
        private const string JsonSend = "send";
        private const string JsonAccept = "accept";
        private const string JsonReceived = "received";

        private readonly List<string> _send;
        private readonly List<string> _accept;

        public ExchangeRequest(IEnumerable<string> send, IEnumerable<string> accept, MonoBehaviour parentManager)
            : base("exchange", parentManager)
        {
            _send = new List<string>(send);
            _accept = new List<string>(accept);
        }

        public event EventHandler<ExchangeRequestData> Completed;

        protected virtual void OnCompleted(ExchangeRequestData e)
        {
            IsBusy = false;
            var handler = Completed;
            if (handler != null) handler(this, e);
        }

        public override void RunAsync()
        {
            var jsonParam = new JSONObject();
            jsonParam.AddField(JsonSend, ToJSON(_send));
            jsonParam.AddField(JsonAccept, ToJSON(_accept));

            RunAsync(jsonParam);
        }

        protected override void OnXSFDataReady(JSONObject xsfData)
        {
            if (xsfData[JsonReceived] == null || xsfData[JsonReceived].type != JSONObject.Type.ARRAY)
            {
                OnError();
                LogError("Doesn't contains RECEIVED");
                return;
            }

            var result = new ExchangeRequestData();
            foreach (var item in xsfData[JsonReceived].list)
            {
                var sender = new UserData();
                sender.InitFromJSON(item);
                result.Received.Add(sender);
            }
            OnCompleted(result);
        }

        private static JSONObject ToJSON(IEnumerable<string> ids)
        {
            var array = new JSONObject(JSONObject.Type.ARRAY);
            foreach (var id in ids)
            {
                array.list.Add(new JSONObject(new Dictionary<string, string> { { "id", id } }));
            }
            return array;
        }
    }
}
