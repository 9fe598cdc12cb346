using System;
using System.Collections.Generic;
using Assets.Scripts.Server.Requests;
using UnityEngine;

namespace Assets.Scripts.Server.Friends
{
    /// <summary>
    /// Sends invites to the "invite" endpoint: an "invite" array with the uid of each invited
    /// person.
    /// </summary>
    internal class InviteRequest : AuthorizedRequest
    {
        private readonly List<Friend> _friends;

        /// <summary>
        /// Takes its own copy of the friends, so a selection cleared later is still sent.
        /// </summary>
        public InviteRequest(IEnumerable<Friend> friends, MonoBehaviour parentManager)
            : base("invite", parentManager)
        {
            _friends = new List<Friend>(friends);
        }

        public IList<Friend> Friends
        {
            get { return _friends; }
        }

        public event EventHandler Completed;

        protected virtual void OnCompleted()
        {
            IsBusy = false;
            var handler = Completed;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public override void RunAsync()
        {
            var invited = new List<JSONObject>();
            foreach (var friend in _friends)
            {
                invited.Add(new JSONObject(new Dictionary<string, string> { { "uid", friend.Id } }));
            }
            var jsonParam = new JSONObject();
            jsonParam.AddField("invite", new JSONObject(invited.ToArray()));

            RunAsync(jsonParam);
        }

        protected override void OnXSFDataReady(JSONObject xsfData)
        {
            OnCompleted();
        }
    }
}
