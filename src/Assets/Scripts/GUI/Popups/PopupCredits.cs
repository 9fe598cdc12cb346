/*
 * Shows the credits popup: its GetText override fills the title and body labels with the localized
 * strings for the credits title and text keys.
 */
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    class PopupCredits : PopupBase
    {
        [SerializeField]
        private UILabel _title;
        [SerializeField]
        private UILabel _text;

        protected override void GetText()
        {
            _title.text = LocalizationManager.Instance.GetTextValue("KeyPopupCreditsTitle");
            _text.text = LocalizationManager.Instance.GetTextValue("KeyPopupCreditsText");
        }
    }
}
