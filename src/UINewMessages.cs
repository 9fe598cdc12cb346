/*
 * Drives a new-messages badge: pending friend invite rewards turn it on, exchange requests set it
 * directly, and logging out hides it.
 */
using Assets.Scripts.Map.Class;
using Assets.Scripts.Server.Exchange;
using Assets.Scripts.Server.Friends;
using Assets.Scripts.Shared;
using Assets.Scripts.Server;
using UnityEngine;

 public class UINewMessages : HelperSubscribe
    {
        public UISprite _sprite;

        public override void Init()
        {
            _sprite.enabled = false;
        }

        public override void Subscribe()
        {
            FriendsManager.Instance.NeedRewardForInvites += SetIcon;
            ExchangeManager.Instance.Updated += SetIcon;
            ServerTools.Instance.LoginStateChanged += CheckState;
        }

        public override void Unsubscribe()
        {
            FriendsManager.Instance.NeedRewardForInvites -= SetIcon;
            ExchangeManager.Instance.Updated -= SetIcon;
            ServerTools.Instance.LoginStateChanged -= CheckState;
        }

        /// <summary>
        /// Handler for NeedRewardForInvites. The argument is ignored, and this path only turns the
        /// badge on, when Awards is above zero.
        /// </summary>
        private void SetIcon(int obj)
        {
            if (FriendsManager.Instance.Awards > 0)
            {
                _sprite.enabled = true;
            }
        }

        /// <summary>
        /// Reflects exchange requests only, so it can hide the badge while invite rewards remain.
        /// </summary>
        private void SetIcon()
        {
            _sprite.enabled = ExchangeManager.Instance.IsReceivedRequests;
        }

        /// <summary>
        /// On login, asks ExchangeManager to recheck; on logout, hides the badge.
        /// </summary>
        private void CheckState()
        {
            if (ServerTools.Instance.IsLogged)
                ExchangeManager.Instance.CheckState();
            else
                _sprite.enabled = false;
        }

    }
