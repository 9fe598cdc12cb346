/*
 * Offers a Facebook connect prompt and runs the login from it. A stored preference decides whether
 * the prompt is visible; when it is hidden, handler setup deactivates the content and starts the
 * login at once. Starting the login subscribes to the server's authorization started and completed
 * events and to the login failure event. These show a loading bar, show a hint for two seconds
 * before closing, or restore input. Close clears the preference, so later instances run hidden,
 * and removes all three subscriptions.
 */
using System;
using System.Collections;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Server;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    class PopupFaceBook : PopupBase
    {
        [SerializeField]
        private UILabel _labelTitle;
        [SerializeField]
        private UILabel _labelTextTop;
        [SerializeField]
        private UILabel _labelTextBottom;
        [SerializeField]
        private UILabel _labelButtonConnect;

        public UIButton BtnFaceBook;

        private PopupHint hint;
        private PopupLoadingBar _popupLoading;
        /// <summary>
        /// Read once on first use; Close writes 0, so every later instance skips the
        /// view.
        /// </summary>
        private bool? _showViewValue;
        private bool _showView
        {
            get
            {
                if (!_showViewValue.HasValue)
                    _showViewValue = PlayerPrefs.GetInt("show_Popup_FaceBook", 1) == 1;
                return _showViewValue.Value;
            }
        }

        protected override void GetText()
        {
            _labelTitle.text = LocalizationManager.Instance.GetTextValue("KeyPopupFaceBookTitle");
            _labelTextTop.text = LocalizationManager.Instance.GetTextValue("KeyPopupFaceBookTextTop");
            // The bottom text is a format string whose {0} placeholder receives the fixed value
            // 100.
            _labelTextBottom.text = String.Format(LocalizationManager.Instance.GetTextValue("KeyPopupFaceBookTextBottom"), 100);
            _labelButtonConnect.text = LocalizationManager.Instance.GetTextValue("KeyPopupFaceBookButtonConnect");
        }

        protected override void InitUIHandlers()
        {
            base.InitUIHandlers();
            Commands.Add(BtnFaceBook.name, new SimpleActionClickCommand(StartClickbtnFaceBook));
            // This is logged on every handler setup, even when the content stays hidden and the
            // login starts on its own.
            PlatformServices.PlatformServices.Instance.LogFBConnectionPresented();
            _content.SetActive(_showView);
            if (!_showView)
            {
                StartClickbtnFaceBook();
            }
        }

        protected override void FillUIElementsInfo()
        {
            // When the prompt is hidden, the base fill step is skipped entirely.
            if(_showView)
                base.FillUIElementsInfo();
        }

        private void StartClickbtnFaceBook()
        {
            // Input stays disabled until authorization completes or the login fails, because both
            // of those handlers call EnableInput.
            DisableInput();
            FbManager.Instance.FbLogin();
            ServerTools.Instance.AuthorizationCompleted += ShowHint;
            ServerTools.Instance.AuthorizationStarted += ShowProgress;
            FbManager.Instance.LoginFailed += FbManagerLoginFailed;
            if (!_showView)
                return;
            // Hiding the button after the first click keeps a second click from subscribing the
            // handlers again.
            BtnFaceBook.gameObject.SetActive(false);
        }

	    public override void Close()
	    {
            DebugLogger.Log("Close" + this);
            base.Close();
	        // Every close stores 0, whether it follows success, failure or dismissal, so later
	        // instances start the login without showing the prompt.
	        PlayerPrefs.SetInt("show_Popup_FaceBook", 0);
	        PlayerPrefs.Save();
	        ServerTools.Instance.AuthorizationCompleted -= ShowHint;
			ServerTools.Instance.AuthorizationStarted -= ShowProgress;
			FbManager.Instance.LoginFailed -= FbManagerLoginFailed;
	    }
	    
        private void ShowProgress()
        {
            _popupLoading = UIManager.Instance.CreateNewUIElement<PopupLoadingBar>(UIElementType.LoadingBar);
        }

        void FbManagerLoginFailed()
        {
            DebugLogger.Log("FbManagerLoginFailed" + this);
            EnableInput();
            // The bar exists only if authorization started, so it may still be null here.
            if (_popupLoading != null)
                _popupLoading.Close();
            // In hidden mode the popup closes itself on failure; in visible mode it stays open
            // with input restored.
            if(!_showView)
                Close();
		}

        private void ShowHint()
        {
            _content.gameObject.SetActive(false);
            DebugLogger.Log("ShowHint" + this);
            EnableInput();
            hint = UIManager.Instance.CreateNewUIElement<PopupHint>(UIElementType.PopupHint);
            if(_popupLoading!=null)
                _popupLoading.Close();

            StartCoroutine(Pause());
        }

        /// <summary>
        /// Waits two seconds of scaled time, closes the hint if it was created, then closes this
        /// popup, which also stores the preference and drops the subscriptions.
        /// </summary>
        IEnumerator Pause()
        {
            yield return new WaitForSeconds(2);
            if (hint!=null)
            {
                hint.Close();
            }
            Close();
        }
    }
}
