/*
 * Shows a localized prompt to share on Facebook. The share button opens the invite-friend popup,
 * hides this one and closes it once that popup closes. InitUIHandlers replaces Commands with a
 * close entry and a share entry.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    class PopupShareFacebook : PopupBase
    {
		[SerializeField]
		private UILabel _title;
		[SerializeField]
		private UILabel _text;
		[SerializeField]
		private UIButton _button;
		[SerializeField]
		private UILabel _labelButtonShare;

        private int _levelNumber;
        private PopupBase popup;

		protected override void GetText()
		{
			_title.text = LocalizationManager.Instance.GetTextValue("KeyPopupShareFacebookTitle");
			_text.text = LocalizationManager.Instance.GetTextValue("KeyPopupShareFacebookMessage");
			_labelButtonShare.text = LocalizationManager.Instance.GetTextValue("KeyPopupShareFacebookButtonShare");
		}

        /// <summary>
        /// Stores the level number passed in by the caller.
        /// </summary>
        public void Initilized(int levleNumber)
        {
            _levelNumber = levleNumber;
        }

        protected override void InitUIHandlers()
        {
            base.InitUIHandlers();
            // Replaces whatever Commands held after base.InitUIHandlers, so only these two entries
            // remain.
            Commands = new Dictionary<string, ICommandUI>
                           {
                               {"CloseButton", new SimpleActionClickCommand(Close)},
                               {_button.name, new SimpleActionClickCommand(ShareClickCommand)}
                           };
        }

	    private void ShareClickCommand()
	    {

            // The popup is kept in a field so OnCloseSharePopup can remove its handler; Hide keeps
            // this popup alive until then.
            popup = UIManager.Instance.CreateNewUIElement<PopupInviteFriend>(UIElementType.PopupInviteFriend, true, false);
	        popup.OnClosePopup += OnCloseSharePopup;
            Hide();
        }

	    private void OnCloseSharePopup()
	    {
            // Unsubscribes before closing so a later close of the invite popup cannot reach this
            // closed popup.
            popup.OnClosePopup -= OnCloseSharePopup;
            Close();
        }
    }
}
