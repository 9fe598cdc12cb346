/*
 * Asks the player whether to turn on notifications, using localized texts that include the product
 * name. Yes turns notifications on in NotificationsManager and schedules remote notifications, No
 * turns them off, and both then close the popup. Opening and closing play the UI popup sounds.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Notifications;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    class PopupNotifications : PopupBase
    {
        #region Components
        [SerializeField]
        private UILabel _titleLabel;
        [SerializeField]
        private UILabel _labelButtonOk;
        [SerializeField]
        private UILabel _labelButtonCancel;
        [SerializeField]
        private UILabel _descriptionLabel;

        #endregion
        protected override void GetText()
        {
            _titleLabel.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupNotificationsTitle");
            string productName = PlatformBuildSettings.Current.ProductName;
            // For this one product name under Chinese, a line break is put into the name before it
            // goes into the description.
            if (productName == "Gems and Dragons" && UnitySingleton<LocalizationManager>.Instance.SystemLanguage == UnityEngine.SystemLanguage.Chinese)
                productName = "Gems and \nDragons";
            _descriptionLabel.text = string.Format(UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupNotificationsDescription"), productName);
            _labelButtonOk.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupNotificationsButtonYes");
            _labelButtonCancel.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupNotificationsButtonNo");
        }

        protected override void InitUIHandlers()
        {
            base.InitUIHandlers();
            // The dictionary is assigned after the base call, so the three handlers are keyed by
            // fixed button object names.
            Commands = new Dictionary<string, ICommandUI>
                       {
                           {"YesButton", new SimpleActionClickCommand(YesClickCommand)},
                           {"NoButton", new SimpleActionClickCommand(NoClickCommand)},
                           {"CloseButton", new SimpleActionClickCommand(CloseClickCommand)}
                       };

        }
        /// <summary>
        /// Used here only to play the open sound.
        /// </summary>
        protected override void FillUIElementsInfo()
        {
            UnitySingleton<AudioManager>.Instance.PlaySoundUi(UIAudioClipTypes.PopupOpen);
        }

        public override void Close()
        {
            UnitySingleton<AudioManager>.Instance.PlaySoundUi(UIAudioClipTypes.PopupClose);
            base.Close();
        }

        private void YesClickCommand()
        {
            UnitySingleton<AudioManager>.Instance.PlaySoundUi(UIAudioClipTypes.PopupClose);
            // Scheduling runs after activation, so it happens with notifications already turned
            // on.
            UnitySingleton<NotificationsManager>.Instance.SetNotificationsActivated(true);
            UnitySingleton<NotificationsManager>.Instance.ScheduleRemoteNotifications();
            Close();
        }

        private void NoClickCommand()
        {
            UnitySingleton<AudioManager>.Instance.PlaySoundUi(UIAudioClipTypes.PopupClose);
            UnitySingleton<NotificationsManager>.Instance.SetNotificationsActivated(false);
            Close();
        }

        private void CloseClickCommand()
        {
            Close();
        }
    }
}
