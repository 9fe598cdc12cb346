/*
 * Shows the localized "daily event complete" message and, when dismissed, passes the level data on
 * to the daily event rewards popup. Initilized must be called before the OK button is pressed,
 * because OkButtonClick hands LevelData to DailyEventRewardsPopup.Initialize. The close button and
 * the OK button both run OkButtonClick, so dismissing the popup either way opens the rewards
 * popup.
 */
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups.DailyEvent
{
    internal class DailyEventCompletePopup : PopupBase
    {
        [SerializeField]
        private UIButton _okButton;

        [SerializeField]
        private UILabel _title;

        [SerializeField]
        private UILabel _congratulationsText;

        [SerializeField]
        private UILabel _okButtonLabel;

        private LevelData LevelData;

        public void Initilized(LevelData _levelData)
        {
            LevelData = _levelData;
        }

        protected override void InitUIHandlers()
        {
            base.InitUIHandlers();

            // Drops whatever the base call registered, so only the two bindings below remain and
            // the close button also goes on to the rewards popup.
            this.Commands.Clear();

            this.Commands.Add(this.BtnClose.name, new SimpleActionClickCommand(OkButtonClick));
            this.Commands.Add(this._okButton.name, new SimpleActionClickCommand(OkButtonClick));
        }

        protected override void GetText()
        {
            base.GetText();
            this._title.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupDailyEventCompleteTitle");
            this._congratulationsText.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupDailyEventCompleteMessage");
            this._okButtonLabel.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupDailyEventCompleteButtonOk");
        }

        private void OkButtonClick()
        {
            // The rewards popup is created and initialized before this one closes; its Initialize
            // is what fetches, logs and lays out the event rewards.
            DailyEventRewardsPopup popup = UIManager.Instance.CreateNewUIElement<DailyEventRewardsPopup>(UIElementType.DailyEventRewardsPopup);
            popup.Initialize(LevelData);

            this.Close();
        }
    }
}
