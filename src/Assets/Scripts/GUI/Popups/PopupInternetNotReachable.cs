/*
 * Shows a localized no-internet message. On closing it unblocks the buttons of the popup now on
 * top and also closes any open PopupNotEnough.
 */
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    internal class PopupInternetNotReachable : PopupBase
    {
        [SerializeField]
        private UILabel _labelTitle;

        [SerializeField]
        private UILabel _labelText;

        protected override void GetText()
        {
            _labelTitle.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupInternetNotReachableTitle");
            _labelText.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupInternetNotReachableText");
        }

        public override void Close()
        {
            base.Close();
            // Read after base.Close, so this is the popup left on top once this one is gone.
            var topPopup = UIManager.Instance.GetTopPopup();
            if (topPopup != null)
            {
                topPopup.BlockButtons(false);
            }
            // Searches the scene for an active PopupNotEnough and closes it if one is found.
            var notEnoughPopup = FindObjectOfType<PopupNotEnough>();
            if (notEnoughPopup != null)
            {
                notEnoughPopup.Close();
            }
        }
    }
}
