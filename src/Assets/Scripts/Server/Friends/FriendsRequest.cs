using System;
using System.Collections.Generic;
using Assets.Scripts.Server.Requests;
using UnityEngine;

namespace Assets.Scripts.Server.Friends
{
    /// <summary>
    /// The signed-in player's friends from the server: those who play and those who can be
    /// invited.
    /// </summary>
    internal class FriendsRequestData : EventArgs
    {
        public FriendsRequestData()
        {
            Friends = new List<Friend>();
            Invites = new List<Friend>();
        }

        public List<Friend> Friends { get; private set; }
        public List<Friend> Invites { get; private set; }
    }

    /// <summary>
    /// Asks the "friends" endpoint for the friend list. The answer holds "friends" (players) and
    /// may hold "invitable" (people to invite), both arrays of uid, name and picture url.
    /// </summary>
    internal class FriendsRequest : AuthorizedRequest
    {
        public FriendsRequest(MonoBehaviour parentManager)
            : base("friends", parentManager)
        {
        }

        public event EventHandler<FriendsRequestData> Completed;

        protected virtual void OnCompleted(FriendsRequestData e)
        {
            IsBusy = false;
            var handler = Completed;
            if (handler != null) handler(this, e);
        }

        public override void RunAsync()
        {
            var jsonParam = new JSONObject();
            jsonParam.AddField("friends", new JSONObject(JSONObject.Type.OBJECT));

            RunAsync(jsonParam);
        }

        protected override void OnXSFDataReady(JSONObject xsfData)
        {
            // A missing or non-array "friends" node fails the request; a missing "invitable" node
            // means nobody to invite.
            if (xsfData["friends"] == null || xsfData["friends"].type != JSONObject.Type.ARRAY)
            {
                OnError();
                LogError("Doesn't contains FRIENDS");
                return;
            }

            var result = new FriendsRequestData();
            Read(xsfData["friends"], false, result.Friends);
            if (xsfData["invitable"] != null && xsfData["invitable"].type == JSONObject.Type.ARRAY)
            {
                Read(xsfData["invitable"], true, result.Invites);
            }

            OnCompleted(result);
        }

        private static void Read(JSONObject array, bool isInvite, List<Friend> friends)
        {
            foreach (var item in array.list)
            {
                var url = item["url"] != null ? item["url"].str : string.Empty;
                friends.Add(new Friend(item["uid"].str, item["name"].str, url ?? string.Empty, isInvite));
            }
        }
    }
}
