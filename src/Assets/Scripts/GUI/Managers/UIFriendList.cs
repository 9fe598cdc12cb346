/*
 * Lists friends in a scrollable grid for a popup whose UIElementType is set by Initialization, and
 * keeps the FriendsManager's selections in step with the rows. Each rebuild destroys all current
 * rows and creates new ones from the manager's friends. It skips invitees who can't be invited
 * and, in the invite popup, everyone who isn't an invitee. The list rebuilds on
 * ProgressFriendUpdateComplete, a master checkbox selects or clears all friends, and DestroyItem
 * removes the rows of the selected friends and clears the selections.
 */
using System.Collections.Generic;
using Assets.Scripts.Configuration;
using Assets.Scripts.GUI.Friends;
using Assets.Scripts.GUI.Friends.InviteFriends;
using Assets.Scripts.Map.Class;
using Assets.Scripts.Server.Friends;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Managers
{
    public class UIFriendList : HelperSubscribe
    {
        public UIToggle chBox;
        [SerializeField]
        private UIGrid GridList;
        [SerializeField]
        private UIScrollBar _scrollBar;

        /// <summary>
        /// Popup type; it filters rows in SetContentView and picks the lists used by DestroyItem
        /// and the master checkbox.
        /// </summary>
        private UIElementType _type;

        /// <summary>
        /// Rows keyed by the key that GetAllFriends yields for each friend.
        /// </summary>
        IDictionary<string, UIFriendItem> listItems;
        private UIScrollView scroll;

        public override void Init()
        {
            if (!UnitySingleton<FriendsManager>.Instance.IsInit)
            {
                UnitySingleton<FriendsManager>.Instance.Init();
            }
            listItems = new Dictionary<string, UIFriendItem>();
        }

        public void Initialization(UIElementType type)
        {
            _type = type;
            UpdateFriendList();
            // Reset only in Initialization, not on later rebuilds started by the manager event.
            _scrollBar.value = 0F;

        }

        private void UpdateFriendList()
        {
            SetContentView();
            SetScroll();
        }

        /// <summary>
        /// More than four grid children turn on scrolling and show the scroll bar; four or fewer
        /// turn both off.
        /// </summary>
        private void SetScroll()
        {
            scroll = GetComponent<UIScrollView>();
            if (scroll != null)
            {
                scroll.enabled = (GridList.GetChildList().Count > 4);
            }
            if (_scrollBar != null)
            {
                _scrollBar.gameObject.SetActive((GridList.GetChildList().Count > 4));
            }
        }

        private void SetContentView()
        {
            // Counts only created rows, so skipped friends don't break the alternating row look.
            var index = 0;
            // Starts true and changes only in the invite popup, so in any other popup every friend
            // that passes the invite check gets a row.
            bool add = true;
            foreach (var item in listItems.Values)
            {
                NGUITools.Destroy(item.gameObject);
            }
            listItems.Clear();
            foreach (var id in UnitySingleton<FriendsManager>.Instance.GetAllFriends(true))
            {
                if (id.Value.IsInvite)
                {
                    // Skips an invitee that cannot be invited; later friends still get rows.
                    if (!UnitySingleton<FriendsManager>.Instance.IsCanSendInvite(id.Value.Name))
                    {
                        continue;
                    }
                }
                // In the invite popup only invitees reach instantiation.
                if (_type == UIElementType.PopupInviteFriend)
                {
                    add = id.Value.IsInvite;
                }
                if (!add)
                {
                    continue;
                }

                var go = Instantiate(Resources.Load(Strings.PathFriendItem)) as GameObject;

                // A failed load or cast gives null; the friend is skipped without advancing index.
                if (go == null)
                {
                    continue;
                }

                go.name = id.Value.Name;
                var stream = go.GetComponent<UIFriendItem>();
                // Old rows are removed at the start of the rebuild, so each key is new here.
                listItems.Add(id.Key, stream);
                stream.Initialization(_type, id.Value, index);
                index++;
                GridList.AddChild(go.transform);
                go.transform.localScale = Vector3.one;

            }
            GridList.Reposition();
        }

        public override void Subscribe()
        {
            UnitySingleton<FriendsManager>.Instance.ProgressFriendUpdateComplete += UpdateFriendList;
            UIEventListener.Get(chBox.gameObject).onClick += OnCheckListner;
        }

        /// <summary>
        /// Picks the selected list of the ask-energy or send-energy popup (an empty list for any
        /// other type) and removes the matching rows. It then removes the rows of selected invitees
        /// and clears both selections. Rows are found by Friend.Id against the keys used at
        /// creation. It uses scroll as last set by SetScroll.
        /// </summary>
        public void DestroyItem()
        {
            IList<Friend> users = new List<Friend>();
           
            switch (_type)
            {
                case UIElementType.PopupAskEnergy:
                    users = UnitySingleton<FriendsManager>.Instance.FriendsAskEnergy;
                    break;
                case UIElementType.PopupSendEnergy:
                    users = UnitySingleton<FriendsManager>.Instance.FriendsSendEnergy;
                    break;
            }
            foreach (var id in users)
            {
                if (!listItems.ContainsKey(id.Id))
                {
                    continue;
                }
                NGUITools.Destroy(listItems[id.Id].gameObject);
                listItems.Remove(id.Id);
            }

            foreach (var id in UnitySingleton<FriendsManager>.Instance.FriendsInvite)
            {
                if (!listItems.ContainsKey(id.Id))
                {
                    continue;
                }
                NGUITools.Destroy(listItems[id.Id].gameObject);
                listItems.Remove(id.Id);
            }

            UnitySingleton<FriendsManager>.Instance.ClearSelectFriends();
            UnitySingleton<FriendsManager>.Instance.ClearSelectInvites();
            if (GridList == null)
            {
                return;
            }
            GridList.Reposition();
            scroll.ResetPosition();
            scroll.Scroll(0.1F);
            SetScroll();
        }

        /// <summary>
        /// The update handler is removed before the early return, so it is detached even when the
        /// click delegate is null.
        /// </summary>
        public override void Unsubscribe()
        {
            UnitySingleton<FriendsManager>.Instance.ProgressFriendUpdateComplete -= UpdateFriendList;

            if (UIEventListener.Get(chBox.gameObject).onClick == null)
            {
                return;
            }

            if (chBox.gameObject != null)
            {
                UIEventListener.Get(chBox.gameObject).onClick -= OnCheckListner;
            }
        }

        /// <summary>
        /// When checked, asks the manager to select every friend for this popup type; when
        /// unchecked, clears both the friend and invite selections. The row checkboxes are then set
        /// to match.
        /// </summary>
        private void OnCheckListner(GameObject go)
        {
            if (chBox.value)
            {
                UnitySingleton<FriendsManager>.Instance.AddAllFriendsToList(_type);
            }
            else
            {
                UnitySingleton<FriendsManager>.Instance.ClearSelectFriends();
                UnitySingleton<FriendsManager>.Instance.ClearSelectInvites();
            }
            
            SetChbox(chBox.value);
        }

        /// <summary>
        /// Only sets row checkbox values; the caller has already changed the manager's selection.
        /// </summary>
        private void SetChbox(bool state)
        {
            foreach (var friend in listItems)
            {
               friend.Value.chBox.value = state; 
            }
            
        }
    }
}
