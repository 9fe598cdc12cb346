/*
 * Shows a prompt to update the app, in either a normal or a critical form. Initialize stores the
 * critical flag. FillUIElementsInfo and Close read that flag, so it has effect only if it is set
 * before they run. In the critical form the popup cannot be dismissed: the cancel and close
 * buttons are hidden, the update button is moved into their place, and closing quits the
 * application. In the normal form closing falls through to the base popup's behaviour.
 */
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    internal class PopupUpdates : PopupBase
    {
        #region Variables

        [SerializeField] private UILabel _labelTitle;
        [SerializeField] private UILabel _labelDescription;
        [SerializeField] private UILabel _labelButtonUpdate;
        [SerializeField] private UIButton _updateButton;
        [SerializeField] private UIButton _cancelButton;
        /// <summary>
        /// Read by FillUIElementsInfo to choose the button layout and by Close to choose between
        /// quitting and a normal close.
        /// </summary>
        private bool _isCriticalUpdate;

        #endregion

        #region private functions

        /// <summary>
        /// Заполняет текстовую информацию попапа
        /// </summary>
        protected override sealed void GetText()
        {
            _labelTitle.text = LocalizationManager.Instance.GetTextValue("KeyPopupUpdatesTitle");
            _labelDescription.text = LocalizationManager.Instance.GetTextValue("KeyPopupUpdatesDescription");
            _labelButtonUpdate.text = LocalizationManager.Instance.GetTextValue("KeyPopupUpdatesButtonUpdate");
        }

        private void UpdateButtonClick()
        {
            // The update button opens the platform build's RateLink in the system handler; the
            // popup itself stays open.
            Application.OpenURL(PlatformBuildSettings.Current.RateLink);
        }

        private void CancelButtonClick()
        {
            // Goes through the overridden Close, so when the update is critical the cancel path
            // also quits the application.
            Close();
        }

       
        #endregion

        #region public functions

        /// <summary>
        /// Инициализирует состояние попапа - критическое обновление или нет
        /// </summary>
        public void Initialize(bool isCriticalUpdate)
        {
            _isCriticalUpdate = isCriticalUpdate;
        }

        /// <summary>
        /// Инициализирует кнопки попапа
        /// </summary>
        protected override sealed void InitUIHandlers()
        {
            // Commands are keyed by the buttons' GameObject names, so renaming a button in the
            // scene breaks its binding.
            Commands.Add(_updateButton.name, new SimpleActionClickCommand(UpdateButtonClick));
            Commands.Add(_cancelButton.name, new SimpleActionClickCommand(CancelButtonClick));

            // Fills the labels once now; the LanguageChanged subscription below refreshes them
            // when the language changes later.
            GetText();
            LocalizationManager.Instance.LanguageChanged += OnLanguageChanged;
        }

        /// <summary>
        /// Заполняет UI элементы попапа
        /// </summary>
        protected override sealed void FillUIElementsInfo()
        {
            base.FillUIElementsInfo();

            // A critical update hides every way to dismiss the popup, leaving only the update
            // button.
            if (_isCriticalUpdate)
            {
                _cancelButton.gameObject.SetActive(false);
                // Moves the lone update button to x = -18.8 and keeps its current y and z, so it
                // sits where the pair of buttons was.
                _updateButton.transform.localPosition = new Vector3( -18.8f, _updateButton.transform.localPosition.y, _updateButton.transform.localPosition.z);
                _updateButton.transform.localScale = new Vector3(1, 1, 1);
                BtnClose.enabled = false;
                BtnClose.gameObject.SetActive(false);
            }
            else
            {
                // The close button is bound only in the non-critical case; in the critical case it
                // is both disabled and hidden.
                Commands.Add(BtnClose.name, new SimpleActionClickCommand(Close));
            }
        }

        public override void Close()
        {
            if (_isCriticalUpdate)
            {
                // In a critical update, closing from any path ends the application instead of
                // removing the popup.
                Application.Quit();
            }
            else
            {
                base.Close();
            }
        }

        #endregion






    }
}
