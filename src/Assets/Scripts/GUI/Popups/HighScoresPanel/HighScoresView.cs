/*
 * One row of the high scores list, built on UserRatingView and driven by the inherited _rating and
 * _position. UpdateView fills the position, name, score and avatar, and shows the send button only
 * for other players who have an id. Pressing send asks ExchangeManager to send energy to that
 * user, swaps the button for a progress bar and starts the "StopSendingAnimation" coroutine by
 * name. After each send, the enclosing PopupHighScores, if there is one, hides its send-to-all
 * button once nobody is left to send to.
 */
using Assets.Scripts.GUI.Popups.RatingPanel;
using Assets.Scripts.Server;
using Assets.Scripts.Server.Exchange;
using Assets.Scripts.Server.FacebookImageCacheManager;
using Assets.Scripts.Shared;

namespace Assets.Scripts.GUI.Popups.HighScoresPanel
{
    public class HighScoresView : UserRatingView
    {
        private void Start()
        {
            EventDelegate.Add(_sendButton.onClick, SendButtonClick);
        }

        private void SendButtonClick()
        {
            SendEnergyActions();

            PopupHighScores popup = GetComponentInParent<PopupHighScores>();

            // The row may sit outside a PopupHighScores, in which case the lookup gives null and
            // nothing more is done.
            if (popup != null && !popup.CanSendEnergyToAnybody())
            {
                popup.HideSendToAllButton();
            }
        }

        public void SendEnergyActions()
        {
            ExchangeManager.Instance.SendEnergy(_rating.UserId);

            _sendProgressBar.gameObject.SetActive(true);
            _sendButton.gameObject.SetActive(false);

            // Started by name so that UpdateView can stop it with the matching
            // StopCoroutine(string) overload.
            _sendingAnimationCoroutine = StartCoroutine("StopSendingAnimation");
        }

        protected override void UpdateView()
        {
            // _position is zero-based: 0 shows the best-result sprite and label, any other value
            // shows the number plus one, so position 2 shows "3".
            bool topPosition = _position == 0;

            _bestResultSprite.enabled = topPosition;
            _bestPositionLabel.enabled = topPosition;
            _positionLabel.gameObject.SetActive(!topPosition);
            _positionLabel.text = (_position + 1).ToString();

            // Names failing IsCorrectName show as "Friend"; a score of 0 shows "N/A" instead of a
            // number.
            _userNameLabel.text = _rating.UserName.IsCorrectName() ? _rating.UserName : "Friend";
            _scoresLabel.text = _rating.Score == 0 ? "N/A" : _rating.Score.ToCommaString();

            // Only a null id uses the generic avatar sprite; an empty id takes the else branch.
            if (_rating.UserId == null)
            {
                _avatarSprite.gameObject.SetActive(true);
                _avatarSprite.spriteName = GetUserAvatar();
                _avatarTexture.gameObject.SetActive(false);
            }
            else
            {
                if (_rating.UserId == ServerTools.Instance.User.Id)
                {
                    _userNameLabel.text = "You";
                }

                _avatarTexture.mainTexture =
                    UnitySingleton<FacebookImageCacheManager>.Instance.GetOrAddTextureForKey(_rating.UserId);
                // The cached texture is shown when the cache returns one, otherwise the sprite is
                // shown in its place.
                _avatarTexture.gameObject.SetActive(_avatarTexture.mainTexture != null);
                _avatarSprite.gameObject.SetActive(_avatarTexture.mainTexture == null);
            }

            // The send button is shown only for a non-empty id that is not the signed-in user.
            if (!string.IsNullOrEmpty(_rating.UserId) && _rating.UserId != ServerTools.Instance.User.Id)
            {
                _sendButton.gameObject.SetActive(true);
            }
            else
            {
                _sendButton.gameObject.SetActive(false);
            }

            // Refreshing the row cancels any running send animation started by SendEnergyActions.
            if (_sendingAnimationCoroutine != null)
            {
                StopCoroutine("StopSendingAnimation");
                _sendingAnimationCoroutine = null;
            }
        }
    }
}
