using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Server.Friends
{
    /// <summary>
    /// Remembers, for each player of this device, the people the player has invited (uid and
    /// name), until they join the game and their award is taken. Kept in PlayerPrefs.
    /// </summary>
    public class InviteManager
    {
        private const string InviteFriendsKey = "InviteFriends_";

        #region singleton realization

        private InviteManager()
        {
        }

        private static InviteManager _instance;

        public static InviteManager Instance
        {
            get { return _instance ?? (_instance = new InviteManager()); }
        }

        #endregion singleton realization

        /// <summary>
        /// Uid and name of each person the player has invited.
        /// </summary>
        public IDictionary<string, string> GetInviteFriends(string userId)
        {
            var result = new Dictionary<string, string>();
            var saved = new JSONObject(PlayerPrefs.GetString(InviteFriendsKey + userId, "[]"));
            if (saved.type != JSONObject.Type.ARRAY)
            {
                return result;
            }
            foreach (var item in saved.list)
            {
                result[item["uid"].str] = item["name"].str;
            }
            return result;
        }

        public void AddInviteFriends(string userId, IEnumerable<Friend> friends)
        {
            var invited = GetInviteFriends(userId);
            foreach (var friend in friends)
            {
                invited[friend.Id] = friend.Name;
            }
            Save(userId, invited);
        }

        public bool IsInvited(string userId, string name)
        {
            return GetInviteFriends(userId).Values.Contains(name);
        }

        /// <summary>
        /// Forgets the invited people who now play, once their award is taken; those still to join
        /// stay.
        /// </summary>
        public void RemoveInviteFriends(string userId)
        {
            var players = FriendsManager.Instance.GetAllFriends(false);
            var invited = GetInviteFriends(userId);
            foreach (var uid in invited.Keys.Where(players.ContainsKey).ToList())
            {
                invited.Remove(uid);
            }
            Save(userId, invited);
        }

        private static void Save(string userId, IDictionary<string, string> invited)
        {
            var items = invited.Select(friend => new JSONObject(new Dictionary<string, string> { { "uid", friend.Key }, { "name", friend.Value } }));
            PlayerPrefs.SetString(InviteFriendsKey + userId, new JSONObject(items.ToArray()).ToString());
            PlayerPrefs.Save();
        }
    }
}
