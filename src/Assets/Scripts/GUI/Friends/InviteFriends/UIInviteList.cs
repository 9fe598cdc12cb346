/*
 * Builds and keeps a scrollable grid of invite rows, one for each friend the FriendsManager
 * reports as invitable. Init makes sure the manager is initialized and creates the row map;
 * Initialization then builds the rows and sets the scroll state. The rows are rebuilt whenever the
 * manager raises ProgressFriendUpdateComplete. The master checkbox selects or clears every invite
 * in the manager and sets each row's checkbox to match. DestroyItem removes the rows of the
 * currently selected invites and clears that selection.
 */
using System.Collections.Generic;
using Assets.Scripts.Configuration;
using Assets.Scripts.Map.Class;
using Assets.Scripts.Server.Friends;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Friends.InviteFriends
{
    public class UIInviteList : HelperSubscribe
    {
        /// <summary>
        /// Maps friend Id to its row, so rows can be found for removal and for mirroring the master
        /// checkbox.
        /// </summary>
        private Dictionary<string, UIInviteItem> _listItems;
        [SerializeField]
        private UIScrollBar _scrollBar;
        UIScrollView scroll;

        public UIToggle chBox;
        public UIGrid GridList;

        public override void Init()
        {
            if (!UnitySingleton<FriendsManager>.Instance.IsInit)
            {
                UnitySingleton<FriendsManager>.Instance.Init();
            }
            _listItems = new Dictionary<string, UIInviteItem>();
        }

        public void Initialization()
        {
            SetContentView();
            SetScroll();
            // Puts the scroll bar at value 0 only after the rows and the scroll state are set.
            _scrollBar.value = 0F;
        }

        private void SetContentView()
        {
            // Counts only the rows actually created, so skipped friends don't break the
            // alternating row look: with friends A (skipped), B and C, B gets index 0 and C gets
            // 1.
            var i = 0;
            foreach (var friend in UnitySingleton<FriendsManager>.Instance.GetAllInviteId())
            {
                // Skips a friend that cannot be invited; later friends still get their rows.
                if (!UnitySingleton<FriendsManager>.Instance.IsCanSendInvite(friend.Value.Name))
                {
                    continue;
                }
                var go = Instantiate(Resources.Load(Strings.PathInviteItem)) as GameObject;
                
                // A prefab that fails to load or isn't a GameObject gives null; that friend gets
                // no row and the index is not advanced.
                if (go == null)
                {
                    continue;
                }

                go.name = friend.Value.Name;
                var invite = go.GetComponent<UIInviteItem>();
                // UpdateInviteList clears the old rows before a rebuild, so each Id is new here.
                _listItems.Add(friend.Value.Id, invite);
                invite.Initialization(friend.Value, i);

                GridList.AddChild(go.transform);
                // Reparenting under the grid can change the local scale, so it is reset to one to
                // keep the prefab's size.
                go.transform.localScale = Vector3.one;
                i++;
            }
            // Lays out the grid once, after all rows are added.
            GridList.Reposition();
        }

        
        /// <summary>
        /// Removes the rows of friends in the manager's FriendsInvite selection, then clears that
        /// selection and lays out the grid again. Ids without a row are skipped. It uses scroll as
        /// set by an earlier SetScroll call, so Initialization must have run first.
        /// </summary>
        public void DestroyItem()
        {
            foreach (var id in UnitySingleton<FriendsManager>.Instance.FriendsInvite)
            {
                if (!_listItems.ContainsKey(id.Id))
                {
                    continue;
                }
                NGUITools.Destroy(_listItems[id.Id].gameObject); 
                _listItems.Remove(id.Id);
            }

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
        /// Scrolling and the scroll bar are on only when the grid holds more than four children:
        /// four rows turn both off, five turn both on.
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

        public override void Subscribe()
        {
            UnitySingleton<FriendsManager>.Instance.ProgressFriendUpdateComplete += UpdateInviteList;
            UIEventListener.Get(chBox.gameObject).onClick += OnCheckListner; 
        }

        /// <summary>
        /// The update handler is removed before the early return, so it is detached even when the
        /// click delegate is already null.
        /// </summary>
        public override void Unsubscribe()
        {
            UnitySingleton<FriendsManager>.Instance.ProgressFriendUpdateComplete -= UpdateInviteList;

            if (UIEventListener.Get(chBox.gameObject).onClick == null)
            {
                return;
            }

            if (chBox.gameObject != null)
            {
                UIEventListener.Get(chBox.gameObject).onClick -= OnCheckListner;
            }
        }

        private void UpdateInviteList()
        {
            // Clears the existing rows first, then rebuilds the list.
            foreach (var item in _listItems.Values)
            {
                NGUITools.Destroy(item.gameObject);
            }
            _listItems.Clear();
            SetContentView();
            SetScroll();
        }

        /// <summary>
        /// When checked, the master checkbox selects every friend for the invite popup in the
        /// manager; when unchecked, it clears the invite selection. The rows' checkboxes are then
        /// set to match.
        /// </summary>
        private void OnCheckListner(GameObject go)
        {
            if (chBox.value)
            {
                UnitySingleton<FriendsManager>.Instance.AddAllFriendsToList(UIElementType.PopupInviteFriend);
            }
            else
            {
                UnitySingleton<FriendsManager>.Instance.ClearSelectInvites();
            }

            SetChbox(chBox.value);
        }

        /// <summary>
        /// Only sets each row's checkbox value; it doesn't change the manager's selection itself.
        /// </summary>
        public void SetChbox(bool state)
        {
            foreach (var invite in _listItems)
            {
                invite.Value.chBox.value = state;
            }
            
        }


    }
}
