/*
 * Introduces the hidden treasure feature. Handler setup maps the close and find buttons, fills the
 * localized title, description and button text, and logs an opened event. Both buttons only close
 * the popup.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Server.HiddenTreasure;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    class PopupHiddenTreasureDescription : PopupBase
    {
        [SerializeField]
        private UIButton _findButton;
        [SerializeField]
        private UILabel _findButtonText;
        [SerializeField]
        private UILabel _title;
        [SerializeField]
        private UILabel _description;

        protected void GetText()
        {
            _title.text = LocalizationManager.Instance.GetTextValue("KeyPopupHiddenTreasureDescriptionTitle");
            _description.text = LocalizationManager.Instance.GetTextValue("KeyPopupHiddenTreasureDescriptionDescription");
            _findButtonText.text = LocalizationManager.Instance.GetTextValue("KeyPopupHiddenTreasureDescriptionFindButtonText");
        }

        protected override void InitUIHandlers()
        {
            base.InitUIHandlers();

            // Replaces Commands so only these two buttons are mapped.
            Commands = new Dictionary<string, ICommandUI>
            {
                {BtnClose.name, new SimpleActionClickCommand(CloseClickCommand)},
                {_findButton.name, new SimpleActionClickCommand(FindClickCommand)}
            };

            GetText();
            // The opened event is logged each time the handlers are set up.
            PlatformServices.PlatformServices.Instance.LogHiddenTreasureDescriptionOpenedEvent();
        }

        private void CloseClickCommand()
        {
            Close();
        }

        private void FindClickCommand()
        {
            Close();
        }
    }
}
