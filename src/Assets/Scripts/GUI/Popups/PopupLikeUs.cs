/*
 * Like-us popup with localized title and button text. When the popup has an Animation component,
 * it waits for that clip to finish before showing the page plugin. Its close button plays the UI
 * close sound, hides the plugin and closes the popup.
 */
using System.Collections;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Navigation;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    internal class PopupLikeUs : PopupBase
    {
        [SerializeField]
        private UILabel _title;

        [SerializeField]
        private UILabel _buttonLikeUs;

        [SerializeField]
        private UIButton _likeUsButton;

        [SerializeField]
        private UIButton _closeButton;

        protected override void GetText()
        {
            _title.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupLikeUsTitle");
            _buttonLikeUs.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupLikeUsButtonLikeUs");
        }

        protected override void InitUIHandlers()
        {
            base.InitUIHandlers();
            EventDelegate.Add(_likeUsButton.onClick, LikeUsClickCommand);
            EventDelegate.Add(_closeButton.onClick, CloseButtonClickCommand);

            // Popups without an Animation component start no coroutine, so ShowFBPagePlugin is not
            // called for them.
            Animation appearingAnimation = GetComponent<Animation>();
            if (appearingAnimation != null)
            {
                StartCoroutine(WaitAnimation(appearingAnimation));
            }
        }

        public override void Close()
        {
            base.Close();
        }

        private void ShowFBPagePlugin()
        {
        }

        private void HideFBPagePlugin()
        {
        }

        private IEnumerator LoadAndExecuteScript(string url)
        {
            // Downloads the given URL with WWW and only logs an error if the download fails.
            var www = new WWW(url);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                DebugLogger.Log(www.error);
            }
        }

        private IEnumerator WaitAnimation(Animation appearingAnimation)
        {
            // Waits exactly one clip length, then turns the Animation component off.
            yield return new WaitForSeconds(appearingAnimation.clip.length);
            appearingAnimation.enabled = false;
            ShowFBPagePlugin();
        }

        /// <summary>
        /// Pressing the like-us button only writes a log line.
        /// </summary>
        private void LikeUsClickCommand()
        {
            DebugLogger.Log("LikeUsClickCommand");
        }

        private void CloseButtonClickCommand()
        {
            // The close sound and plugin hiding happen before Close.
            UnitySingleton<AudioManager>.Instance.PlaySoundUi(UIAudioClipTypes.PopupClose);
            HideFBPagePlugin();
            Close();
        }
    }
}
