/*
 * Popup for asking friends for energy. FillUIElementsInfo finds the UIFriendList child and
 * initializes it with this popup's Type, and the send button uses it afterwards. Sending first
 * checks connectivity and shows the no-internet popup when offline; otherwise it passes the friend
 * list from FriendsManager to ExchangeManager.SendEnergy with false, logs each friend through the
 * platform services and calls DestroyItem on the list. Closing the popup also asks ExchangeManager
 * to synchronize.
 */
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Server.Exchange;
using Assets.Scripts.Server.Friends;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    internal class PopupAskEnergy : PopupBase
    {
        [SerializeField]
        private UILabel _labelTitle;

        [SerializeField]
        private UILabel _labelInfo;

        [SerializeField]
        private UILabel _labelSelectAll;

        [SerializeField]
        private UILabel _labelAskFriend;
        /// <summary>
        /// Public field whose object name is the command key registered in InitUIHandlers.
        /// </summary>
        public UIButton _BtnSend;
        /// <summary>
        /// Set in FillUIElementsInfo; the send handler calls DestroyItem on it, so it must be
        /// filled before sending.
        /// </summary>
        private UIFriendList tList;  
        protected override void GetText()
        {
            this._labelTitle.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupAskEnergyTitle");
            this._labelInfo.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupAskEnergyInfo");
            this._labelSelectAll.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupAskEnergySelectAll");
            this._labelAskFriend.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupAskEnergyAskFriend");
        }

        protected override void InitUIHandlers()
        {
            base.InitUIHandlers();
            // Adds to the base bindings instead of clearing them, keyed by the send button's
            // object name.
            this.Commands.Add(this._BtnSend.name,new SimpleActionClickCommand(StartClickbtnSend));
        }

        private void StartClickbtnSend()
        {
            if (UnitySingleton<InternetReachabilityController>.Instance.IsShowNeeded)
            {
                UnitySingleton<InternetReachabilityController>.Instance.ShowPopup();
            }
            else
            {
                // When offline, nothing is sent or logged and the friend list is left as it is.
                ExchangeManager.Instance.SendEnergy(UnitySingleton<FriendsManager>.Instance.GetListFriendsAskEnergy(), false);
                foreach (var friend in UnitySingleton<FriendsManager>.Instance.FriendsAskEnergy)
                {
                    UnitySingleton<PlatformServices.PlatformServices>.Instance.LogAskForEnergy(friend.Id);
                }
                tList.DestroyItem();
            }
        }

        protected override void FillUIElementsInfo()
        {
            base.FillUIElementsInfo();
            this.tList = GetComponentInChildren<UIFriendList>();
            tList.Initialization(Type);
        }

        public override void Close()
        {
            base.Close();
            // Runs after the base close so the exchange state is synchronized whenever this popup
            // is dismissed.
            ExchangeManager.Instance.Synchronize();
        }
    }
}
