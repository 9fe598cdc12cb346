using System;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Navigation
{
    /// <summary>
    /// Answers the device's back button. A popup that handles the back button itself subscribes
    /// to PopupBackButtonAction, which then takes the press; otherwise the press goes to the
    /// running scene's BackButtonActions (BackButtonAction). While paused the back button does
    /// nothing.
    /// </summary>
    public class BackButtonManager : UnitySingleton<BackButtonManager>
    {
        #region Fields

        private bool _isPaused;

        #endregion

        #region Events

        /// <summary>
        /// The running scene's answer to the back button.
        /// </summary>
        public event Action BackButtonAction;

        /// <summary>
        /// The answer of the popup that handles the back button itself; it takes precedence.
        /// </summary>
        public event Action PopupBackButtonAction;

        #endregion

        #region Unity

        /// <summary>
        /// The device's back button arrives as the Escape key.
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackButton();
            }
        }

        #endregion

        #region Public methods

        public void SetPause(bool isPaused)
        {
            _isPaused = isPaused;
        }

        /// <summary>
        /// A press of the back button.
        /// </summary>
        public void OnBackButton()
        {
            if (_isPaused)
            {
                return;
            }

            if (PopupBackButtonAction != null)
            {
                PopupBackButtonAction();
            }
            else if (BackButtonAction != null)
            {
                BackButtonAction();
            }
        }

        #endregion
    }
}
