/*
 * Help popup whose GetText override fills its title and body labels with the localized strings for
 * the help title and text keys.
 */
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    class PopupHelp : PopupBase
    {
        [SerializeField]
        private UILabel _title;
        [SerializeField]
        private UILabel _text;

        protected override void GetText()
        {
            _title.text = LocalizationManager.Instance.GetTextValue("KeyPopupHelpTitle");
            _text.text = LocalizationManager.Instance.GetTextValue("KeyPopupHelpText");
        }
    }
}
