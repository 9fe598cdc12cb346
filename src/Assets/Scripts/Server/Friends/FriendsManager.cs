using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Friends.InviteFriends;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Server.Friends
{
    /// <summary>
    /// The signed-in player's friends as the game server lists them, and the friends picked in the
    /// friends popups to send energy to, to ask for energy, or to invite. Invited people who have
    /// joined the game since count as awards the player can take.
    /// </summary>
    public class FriendsManager : UnitySingleton<FriendsManager>
    {
        #region Events

        /// <summary>
        /// Raised each time a friend list arrives from the server.
        /// </summary>
        public event Action ProgressFriendUpdateComplete;

        /// <summary>
        /// Raised with the number of invited people who have joined, when a friend list shows any.
        /// </summary>
        public event Action<int> NeedRewardForInvites;

        #endregion

        #region Fields

        private readonly Dictionary<string, Friend> _friends = new Dictionary<string, Friend>();
        private readonly Dictionary<string, Friend> _invites = new Dictionary<string, Friend>();

        private readonly List<Friend> _friendsSendEnergy = new List<Friend>();
        private readonly List<Friend> _friendsAskEnergy = new List<Friend>();
        private readonly List<Friend> _friendsInvite = new List<Friend>();

        private FriendsRequest _friendsRequest;
        private UIInviteList _inviteList;

        #endregion

        #region Properties

        /// <summary>
        /// Whether a friend list has arrived for the signed-in player.
        /// </summary>
        public bool IsInit { get; private set; }

        /// <summary>
        /// Invited people who have joined the game and whose award is not taken yet.
        /// </summary>
        public int Awards { get; private set; }

        public IList<Friend> FriendsSendEnergy
        {
            get { return _friendsSendEnergy; }
        }

        public IList<Friend> FriendsAskEnergy
        {
            get { return _friendsAskEnergy; }
        }

        public IList<Friend> FriendsInvite
        {
            get { return _friendsInvite; }
        }

        #endregion

        protected override void LateAwake()
        {
            ServerTools.Instance.LoginStateChanged += ServerTools_LoginStateChanged;
        }

        #region Friend list

        /// <summary>
        /// Asks the server for the signed-in player's friends; ProgressFriendUpdateComplete tells
        /// when they arrive. Does nothing while signed out or while a request is running.
        /// </summary>
        public void Init()
        {
            if (!ServerTools.Instance.IsLogged)
            {
                return;
            }
            if (_friendsRequest == null)
            {
                _friendsRequest = new FriendsRequest(this);
                _friendsRequest.Completed += FriendsRequest_Completed;
            }
            if (_friendsRequest.IsBusy)
            {
                return;
            }
            _friendsRequest.RunAsync();
        }

        private void FriendsRequest_Completed(object sender, FriendsRequestData data)
        {
            _friends.Clear();
            _invites.Clear();
            foreach (var friend in data.Friends)
            {
                _friends[friend.Id] = friend;
            }
            foreach (var invite in data.Invites)
            {
                _invites[invite.Id] = invite;
            }
            IsInit = true;

            // Invited people now in the friend list have joined.
            Awards = InviteManager.Instance.GetInviteFriends(ServerTools.Instance.User.Id).Keys.Count(_friends.ContainsKey);
            if (Awards > 0 && NeedRewardForInvites != null)
            {
                NeedRewardForInvites(Awards);
            }

            if (ProgressFriendUpdateComplete != null)
            {
                ProgressFriendUpdateComplete();
            }
        }

        /// <summary>
        /// A new sign-in has other friends: the old list and picks go, and the new list is asked
        /// for.
        /// </summary>
        private void ServerTools_LoginStateChanged()
        {
            _friends.Clear();
            _invites.Clear();
            ClearSelectFriends();
            ClearSelectInvites();
            IsInit = false;
            Awards = 0;
            Init();
        }

        /// <summary>
        /// Friends keyed by Id: the players, followed by the people to invite when withInvites.
        /// </summary>
        public IDictionary<string, Friend> GetAllFriends(bool withInvites)
        {
            var friends = new Dictionary<string, Friend>(_friends);
            if (withInvites)
            {
                foreach (var invite in _invites)
                {
                    friends[invite.Key] = invite.Value;
                }
            }
            return friends;
        }

        /// <summary>
        /// The people to invite, keyed by Id.
        /// </summary>
        public IDictionary<string, Friend> GetAllInviteId()
        {
            return new Dictionary<string, Friend>(_invites);
        }

        /// <summary>
        /// A person can be invited once; an invited person waits to join.
        /// </summary>
        public bool IsCanSendInvite(string name)
        {
            return !InviteManager.Instance.IsInvited(ServerTools.Instance.User.Id, name);
        }

        #endregion

        #region Picks

        /// <summary>
        /// Select-all: the send or ask popup picks every player, and every popup every person who
        /// can be invited.
        /// </summary>
        public void AddAllFriendsToList(UIElementType type)
        {
            switch (type)
            {
                case UIElementType.PopupSendEnergy:
                    Fill(_friendsSendEnergy, _friends.Values);
                    break;
                case UIElementType.PopupAskEnergy:
                    Fill(_friendsAskEnergy, _friends.Values);
                    break;
            }
            Fill(_friendsInvite, _invites.Values.Where(invite => IsCanSendInvite(invite.Name)));
        }

        private static void Fill(List<Friend> list, IEnumerable<Friend> friends)
        {
            list.Clear();
            list.AddRange(friends);
        }

        public void AddFriendToSendEnergyList(Friend friend)
        {
            Add(_friendsSendEnergy, friend);
        }

        public void RemoveFriendToSendEnergyList(Friend friend)
        {
            _friendsSendEnergy.Remove(friend);
        }

        public void AddFriendToAskEnergyList(Friend friend)
        {
            Add(_friendsAskEnergy, friend);
        }

        public void RemoveFriendToAskEnergyList(Friend friend)
        {
            _friendsAskEnergy.Remove(friend);
        }

        public void AddFriendToInviteList(Friend friend)
        {
            Add(_friendsInvite, friend);
        }

        public void RemoveFriendToInviteList(Friend friend)
        {
            _friendsInvite.Remove(friend);
        }

        private static void Add(List<Friend> list, Friend friend)
        {
            if (!list.Contains(friend))
            {
                list.Add(friend);
            }
        }

        /// <summary>
        /// Clears the send and ask picks.
        /// </summary>
        public void ClearSelectFriends()
        {
            _friendsSendEnergy.Clear();
            _friendsAskEnergy.Clear();
        }

        public void ClearSelectInvites()
        {
            _friendsInvite.Clear();
        }

        /// <summary>
        /// Ids of the friends picked to ask for energy.
        /// </summary>
        public List<string> GetListFriendsAskEnergy()
        {
            return _friendsAskEnergy.Select(friend => friend.Id).ToList();
        }

        /// <summary>
        /// Ids of the friends picked to send energy to.
        /// </summary>
        public List<string> GetListFriendsSendEnergy()
        {
            return _friendsSendEnergy.Select(friend => friend.Id).ToList();
        }

        #endregion

        #region Invites

        /// <summary>
        /// Opens the invite popup.
        /// </summary>
        public void InviteFriends()
        {
            UIManager.Instance.CreateNewUIElement<PopupInviteFriend>(UIElementType.PopupInviteFriend);
        }

        /// <summary>
        /// The invite list whose rows SendInvite removes once the invites are sent.
        /// </summary>
        public void SettList(UIInviteList list)
        {
            _inviteList = list;
        }

        /// <summary>
        /// Sends the invite picks to the server and removes their rows from the list set by
        /// SettList, which clears the picks. The invited people are remembered once the server
        /// has them.
        /// </summary>
        public void SendInvite()
        {
            if (_friendsInvite.Count > 0)
            {
                var request = new InviteRequest(_friendsInvite, this);
                request.Completed += InviteRequest_Completed;
                request.RunAsync();
            }

            if (_inviteList != null)
            {
                _inviteList.DestroyItem();
                _inviteList = null;
            }
        }

        private void InviteRequest_Completed(object sender, EventArgs e)
        {
            InviteManager.Instance.AddInviteFriends(ServerTools.Instance.User.Id, ((InviteRequest)sender).Friends);
        }

        /// <summary>
        /// Gives the gems for the invited people who have joined.
        /// </summary>
        public void AcceptAwards()
        {
            if (Awards == 0)
            {
                return;
            }
            UserStorage.Instance.ModifyGemValue(Awards * FriendsConstant.AwardCount);
            UserStorage.Instance.Save();
            Awards = 0;
        }

        #endregion
    }
}
