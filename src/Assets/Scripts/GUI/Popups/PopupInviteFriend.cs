/*
 * Lets the player invite friends: the popup fills its localized labels, sets up the child invite
 * list, and hands that list to FriendsManager when Send is pressed. Closing clears the selected
 * friends and removes the list items.
 */
using UnityEngine;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI.Friends.InviteFriends;
using Assets.Scripts.Server.Friends;
using Assets.Scripts.Shared;

namespace Assets.Scripts.GUI.Popups
{
    internal class PopupInviteFriend:PopupBase
    {
        [SerializeField]
        private UILabel _labelTitle;

        [SerializeField]
        private UILabel _labelInfo;

        [SerializeField]
        private UILabel _labelSelectAll;

        [SerializeField]
        private UILabel _labelInvite;

        public UIButton _BtnSend;

        private UIInviteList tList;

        protected override void GetText()
        {

            _labelTitle.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupInviteFriendTitle");

            _labelInfo.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupInviteFriendInfo");

            _labelSelectAll.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupInviteFriendSelectAll");

            _labelInvite.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupInviteFriendInvite");
        }

        protected override void InitUIHandlers()
        {
            base.InitUIHandlers();

            // The click command is registered under the button's object name.
            Commands.Add(_BtnSend.name, new SimpleActionClickCommand(StartClickbtnSend));
        }
        void StartClickbtnSend()
        {
            // When the reachability controller asks for its popup, that popup is shown and no
            // invite is sent.
            if (UnitySingleton<InternetReachabilityController>.Instance.IsShowNeeded)
            {
                UnitySingleton<InternetReachabilityController>.Instance.ShowPopup();
               return;
            }

            // The list is handed over first because SendInvite is called right after and uses the
            // manager's state.
            UnitySingleton<FriendsManager>.Instance.SettList(tList);
            UnitySingleton<FriendsManager>.Instance.SendInvite();

        }
     
        protected override void FillUIElementsInfo()
        {
            base.FillUIElementsInfo();
            // tList is only set here, so Close relies on FillUIElementsInfo having run.
            tList = GetComponentInChildren<UIInviteList>();
            tList.Initialization();
        }
        public override void Close()
        {
            base.Close();
            UnitySingleton<FriendsManager>.Instance.ClearSelectFriends();
            tList.DestroyItem();
        }
    }
}
