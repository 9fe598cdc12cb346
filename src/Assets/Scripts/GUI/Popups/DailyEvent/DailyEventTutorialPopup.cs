/*
 * Shows the localized daily event tutorial and closes on release of the left mouse button, except
 * within DisplayMinTime seconds of Start, when releases are ignored.
 */
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups.DailyEvent
{
    internal class DailyEventTutorialPopup : PopupBase
    {
        /// <summary>
        /// Seconds after Start during which a release does not close the popup.
        /// </summary>
        private const float DisplayMinTime = 1.0f;

        [SerializeField]
        private UILabel _title;

        [SerializeField]
        private UILabel _tutorialText;

        private float _displayStartTime;

        public void Initialize()
        {
        }

        protected override void GetText()
        {
            base.GetText();
            _title.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupDailyEventTutorialTitle");
            _tutorialText.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupDailyEventTutorialText");
        }

        private System.Collections.IEnumerator CloseCurrentPopup()
        {
            yield return new WaitForSeconds(5);
            this.Close();
        }

        private void Update()
        {
            if (Input.GetMouseButtonUp(0))
            {
                // Example: shown at Time.time 10.0, a release at 10.4 gives 0.4 below 1.0 and is
                // ignored; a release at 11.2 closes it.
                if ((Time.time - _displayStartTime) < DisplayMinTime)
                {
                    return;
                }

                this.Close();
            }
        }

        protected override void Start()
        {
            base.Start();
     
            _displayStartTime = Time.time;
        }
    }
}
