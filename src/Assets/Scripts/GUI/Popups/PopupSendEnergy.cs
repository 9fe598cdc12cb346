/*
 * Popup for sending energy to friends. FillUIElementsInfo finds the child UIFriendList and
 * initializes it with this popup's Type, so it must run before sending or closing uses tList. Send
 * checks connectivity first, then sends energy to the friends FriendsManager lists and logs each
 * entry in FriendsAskEnergy. It also sends pending invites and clears the list items. Close
 * synchronizes the exchange state after the base close.
 */
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Server.Friends;
using Assets.Scripts.Server.Exchange;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
	internal class PopupSendEnergy : PopupBase
	{
		#region Inspector variables

		[SerializeField] private UILabel _labelTitle;
		[SerializeField] private UILabel _labelInfo;
		[SerializeField] private UILabel _labelSelectAll;
		[SerializeField] private UILabel _labelSend;

		public UIButton _BtnSend;

		#endregion

		private UIFriendList tList;
		
		protected override void GetText()
		{
			_labelTitle.text = LocalizationManager.Instance.GetTextValue("KeyPopupSendEnergyTitle");
			_labelInfo.text = LocalizationManager.Instance.GetTextValue("KeyPopupSendEnergyInfo");
			_labelSelectAll.text = LocalizationManager.Instance.GetTextValue("KeyPopupSendEnergySelectAll");
			_labelSend.text = LocalizationManager.Instance.GetTextValue("KeyPopupSendEnergySend");
		}

		protected override void InitUIHandlers()
		{
			base.InitUIHandlers();
			Commands.Add(_BtnSend.name, new SimpleActionClickCommand(StartClickbtnSend));
		}

		private void StartClickbtnSend()
		{
			// When connectivity must be reported, the reachability popup is shown and nothing is
			// sent.
			if (UnitySingleton<InternetReachabilityController>.Instance.IsShowNeeded)
			{
				UnitySingleton<InternetReachabilityController>.Instance.ShowPopup();
				return;
			}

			ExchangeManager.Instance.SendEnergy(FriendsManager.Instance.GetListFriendsSendEnergy(), false);

			// The hint appears only when the send list is non-empty; the list is read again after
			// SendEnergy has been called.
			if (UnitySingleton<FriendsManager>.Instance.GetListFriendsSendEnergy().Count > 0)
			{
				PopupHint hint = GUI.Managers.UIManager.Instance.CreateNewUIElement<PopupHint>(UIElementType.PopupHint, true, false);
				hint.Initialized(UITypeHint.SentEnergy);
			}

			foreach (var friend in FriendsManager.Instance.FriendsAskEnergy)
			{
				UnitySingleton<PlatformServices.PlatformServices>.Instance.LogEnergySent(friend.Id);
			}

			if (FriendsManager.Instance.FriendsInvite.Count > 0)
			{
				UnitySingleton<FriendsManager>.Instance.SendInvite();
			}

		    // Clears the list items after sending; Close clears them again.
		    tList.DestroyItem();
		}

		protected override void FillUIElementsInfo()
		{
			base.FillUIElementsInfo();

			tList = GetComponentInChildren<UIFriendList>();
			tList.Initialization(Type);
		}

		public override void Close()
		{
			base.Close();
			// Synchronize runs after the base close, followed by a second clearing of the friend
			// list items.
			ExchangeManager.Instance.Synchronize();
			 tList.DestroyItem();
		}
	}
}
