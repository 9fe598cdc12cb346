/*
 * Shows the message inbox, and its labels change depending on whether the build allows invites.
 * When the popup opens, FillUIElementsInfo finds the child message list and initializes it with
 * the popup type. The send button then accepts and removes every message. The invite button either
 * invites friends or, for users who are not logged in, shows a connectivity or Facebook join
 * popup. Closing asks the exchange manager to synchronize.
 */
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.Server;
using Assets.Scripts.Server.Exchange;
using Assets.Scripts.Server.Friends;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Shared;
using SmartLocalization;
using UnityEngine;
using Assets.Scripts.Game.Managers;

namespace Assets.Scripts.GUI.Popups
{
	internal class PopupMessageInBox : PopupBase
	{
		[SerializeField] private UIButton _BtnInvite;
		[SerializeField] private UIButton _BtnSend;
		/// <summary>
		/// Set in FillUIElementsInfo; StartClickbtnSend relies on it being set by then.
		/// </summary>
		private UIMessageList tList;

		[SerializeField]
		[Header ("Localization")]
		private UILabel _labelTitle;
		[SerializeField]
		private UILabel _labelNoMessages;
		[SerializeField]
		private UILabel _labelButtonAccept;
		[SerializeField]
		private UILabel _labelButtonInvite;

		protected override void GetText()
		{
			_labelTitle.text = LocalizationManager.Instance.GetTextValue("KeyPopupMessageInBoxTitle");
			// When invites are disabled, both the empty inbox text and the invite button text use
			// their "NoInvites" keys.
			_labelNoMessages.text = LocalizationManager.Instance.GetTextValue(PlatformBuildSettings.Current.InvitesEnabled ? "KeyPopupMessageInBoxNoMessages" : "KeyPopupMessageInBoxNoMessagesNoInvites");
			_labelButtonAccept.text = LocalizationManager.Instance.GetTextValue("KeyPopupMessageInBoxAccept");
			_labelButtonInvite.text = LocalizationManager.Instance.GetTextValue(PlatformBuildSettings.Current.InvitesEnabled ? "KeyPopupMessageInBoxButtonInvite" : "KeyPopupMessageInBoxButtonInviteNoInvites");
		}

		protected override void InitUIHandlers ()
		{
			base.InitUIHandlers ();
			// Both commands are keyed by the button GameObject names and are added to the commands
			// the base class made.
			Commands.Add (_BtnSend.name, new SimpleActionClickCommand (StartClickbtnSend));
			Commands.Add (_BtnInvite.name, new SimpleActionClickCommand(StartClickbtnInvite));
		}

		private void StartClickbtnInvite()
		{
			// A logged in user closes the popup even when invites are disabled and no invite is
			// sent.
			if (ServerTools.Instance.IsLogged)
			{
                if (PlatformBuildSettings.Current.InvitesEnabled)
                {
                    FriendsManager.Instance.InviteFriends();
                }
                Close ();
			}
			else
			{
			    // A needed connectivity popup comes before the Facebook join prompt.
			    if (InternetReachabilityController.Instance.IsShowNeeded)
			    {
                    InternetReachabilityController.Instance.ShowPopup();
                }
                else if (UIManager.Instance.IsOpenedPopups == false)
                {
                    PlatformServices.PlatformServices.Instance.RegisterJoinToFacebookType(JoinToFbType.InviteFriends);
                    UIManager.Instance.CreateNewUIElement<PopupFaceBook>(UIElementType.PopupFaceBook, true, false);
                }
			}
		}

		private void StartClickbtnSend()
		{
			// Every message is accepted before the list items are destroyed.
			tList.AcceptAll ();
			tList.DestroyAllItem ();
		}

		protected override void FillUIElementsInfo ()
		{
			tList = GetComponentInChildren<UIMessageList> ();

			tList.Initialization (Type);

			AudioManager.Instance.PlaySoundUi (UIAudioClipTypes.PopupOpen);

		}

		public override void Close ()
		{
			// Exchange state is synchronized before the base close; the close sound plays after
			// it.
			ExchangeManager.Instance.Synchronize ();
			base.Close ();
			AudioManager.Instance.PlaySoundUi (UIAudioClipTypes.PopupClose);
		}
	}
}
