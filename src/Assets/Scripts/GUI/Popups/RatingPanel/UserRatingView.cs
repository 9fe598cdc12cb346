/*
 * Renders a single leaderboard row: rank, name, score, avatar and a send-energy button.
 * RatingPanel creates each row from a prefab and calls SetRating with the entry and its zero-based
 * rank, and that call fills every widget. Avatars come from a named sprite for entries without an
 * id. Entries with an id use a texture from FacebookImageCacheManager, and the row swaps that
 * texture in later when the TextureLoaded event reports the same id. Sending energy shows a hint
 * popup and a short progress animation, after which the button stays hidden and the name label is
 * re-centred.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Configuration;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server;
using Assets.Scripts.Server.Exchange;
using Assets.Scripts.Server.FacebookImageCacheManager;
using Assets.Scripts.Server.Rating;
using Assets.Scripts.Shared;
using UnityEngine;
using Assets.Scripts.PlatformServices;

namespace Assets.Scripts.GUI.Popups.RatingPanel
{
    public class UserRatingView : MonoBehaviour
    {
        [SerializeField] protected UISprite _bestResultSprite;
        [SerializeField] protected UILabel _bestPositionLabel;
        [SerializeField] protected UILabel _positionLabel;
        [SerializeField] protected UITexture _avatarTexture;
        [SerializeField] protected UISprite _avatarSprite;
        [SerializeField] protected UILabel _userNameLabel;
        [SerializeField] protected UILabel _scoresLabel;
        [SerializeField] protected UIButton _sendButton;
        [SerializeField] protected UISprite _sendProgressBar;

        protected RatingData _rating;
        protected int _position;

        protected Coroutine _sendingAnimationCoroutine;
        private Vector3 _defaultPosition;
        private int _defaultUserNameWidth;
        /// <summary>
        /// Stores the name label's layout-time position and width as the baseline that
        /// UpdateUserNameView offsets from, so layout must be final before Awake runs.
        /// </summary>
        private void Awake()
        {
            UnitySingleton<FacebookImageCacheManager>.Instance.TextureLoaded += FacebookImageCacheManager_TextureLoaded;
            UIEventListener.Get(_sendButton.gameObject).onClick += SendButton_Click;
            _defaultPosition = _userNameLabel.transform.localPosition;
             _defaultUserNameWidth = _userNameLabel.GetComponent<UIWidget>().width;
        }

        private void OnDestroy()
        {
            UnitySingleton<FacebookImageCacheManager>.Instance.TextureLoaded -= FacebookImageCacheManager_TextureLoaded;
            UIEventListener.Get(_sendButton.gameObject).onClick -= SendButton_Click;
        }

        public void SetRating(RatingData ratingData, int position)
        {
            _rating = ratingData;
            _position = position;
            UpdateView();
        }

        protected virtual void UpdateView()
        {
            // Rank 0 shows the best-result sprite and label in place of a numeric position; other
            // ranks display position + 1, so rank 2 reads "3".
            bool _isBestResult = _position == 0;
            

            _bestResultSprite.enabled = _isBestResult;
            _bestPositionLabel.enabled = _isBestResult;
            _positionLabel.gameObject.SetActive(!_isBestResult);
            _positionLabel.text = (_position + 1).ToString();
            _userNameLabel.text = Helper.IsCorrectName(_rating.UserName) ? _rating.UserName : LocalizationManager.Instance.GetTextValue("KeyRatingPanelUserFriendName");
            // A zero score displays the localized not-available text instead of "0".
            _scoresLabel.text = _rating.Score != 0 ? Helper.ToCommaString(_rating.Score) : LocalizationManager.Instance.GetTextValue("KeyRatingPanelUserResultNA");
            // Entries without an id, such as the fake rivals and the offline player, get a sprite
            // avatar chosen by name.
            if (_rating.UserId == null)
            {
                _avatarSprite.gameObject.SetActive(true);
                _avatarSprite.spriteName = GetUserAvatar();
                _avatarTexture.gameObject.SetActive(false);
            }
            else
            {
                // For the signed-in user's own row, the name label shows the localized "you" text.
                if (_rating.UserId == ServerTools.Instance.User.Id)
                {
                    _userNameLabel.text = LocalizationManager.Instance.GetTextValue("KeyRatingPanelYouLabel");
                    _avatarTexture.mainTexture = Resources.Load<Texture>(Strings.TexturesPath + UserStorage.Instance.UserAvatar);
                }
                _avatarTexture.mainTexture = UnitySingleton<FacebookImageCacheManager>.Instance.GetOrAddTextureForKey(_rating.UserId);
                // If the cache has no texture yet, the sprite stays visible until TextureLoaded
                // delivers one for this id.
                _avatarTexture.gameObject.SetActive(_avatarTexture.mainTexture != null);
                _avatarSprite.gameObject.SetActive(_avatarTexture.mainTexture == null);
            }

            // The send button appears only on rows with an id that is not the logged-in user's.
            // Rows without it get a centred, wider name label.
            if (!string.IsNullOrEmpty(_rating.UserId))
            {
                if (ServerTools.Instance.IsLogged && ServerTools.Instance.User.Id == _rating.UserId)
                {
                    _sendProgressBar.gameObject.SetActive(false);
                    _sendButton.gameObject.SetActive(false);
                    UpdateUserNameView(true);
                }
                else
                {
                    _sendProgressBar.gameObject.SetActive(true);
                    _sendButton.gameObject.SetActive(true);
                    UpdateUserNameView(false);

                }
            }
            else
            {
                _sendProgressBar.gameObject.SetActive(false);
                _sendButton.gameObject.SetActive(false);
                UpdateUserNameView(true);
            }

            // StopCoroutine with a string stops only coroutines started by the same name, which
            // matches SendButton_Click, so reusing a row cancels any pending animation.
            if(_sendingAnimationCoroutine != null)
            {
                StopCoroutine("StopSendingAnimation");
                _sendingAnimationCoroutine = null;
            }
        }

        /// <summary>
        /// Follows the same rule as the send-button visibility: the row needs a non-empty id that
        /// differs from the current user's.
        /// </summary>
        public bool CanSendEnergy()
        {
            return !string.IsNullOrEmpty(_rating.UserId) && _rating.UserId != ServerTools.Instance.User.Id;
        }

        private void FacebookImageCacheManager_TextureLoaded(SavedTexture savedTexture)
        {
            // Ignores textures for other ids. The null check skips rows whose texture widget has
            // already been destroyed.
            if (_avatarTexture != null && savedTexture.FacebookId == _rating.UserId)
            {
                _avatarTexture.mainTexture = savedTexture.GetTexture();
                _avatarTexture.gameObject.SetActive(true);
                _avatarSprite.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Maps the three fake rival names used by RatingPanel to their sprites; every other name,
        /// including "You", gets the default icon.
        /// </summary>
        protected string GetUserAvatar()
        {
            switch (_rating.UserName)
            {
                case "Nick":
                    return "MagentaDragon_icon";
                case "Eddy":
                    return "greenDragon_icon";
                case "George":
                    return "dragonWarrior_icon";
            }
            return "girl_icon";
        }

        /// <summary>
        /// The coroutine is started by name so that UpdateView can stop it by the same name.
        /// </summary>
        private void SendButton_Click(GameObject go)
        {
            ExchangeManager.Instance.SendEnergy(_rating.UserId);
            PopupHint popup = UIManager.Instance.CreateNewUIElement<PopupHint>(UIElementType.PopupHint);
            popup.Initialized(UITypeHint.SentEnergy);
            _sendProgressBar.gameObject.SetActive(true);
            _sendButton.gameObject.SetActive(false);
            _sendingAnimationCoroutine = StartCoroutine("StopSendingAnimation");
        }

        /// <summary>
        /// After one second both the progress bar and the button stay hidden, so energy can be sent
        /// only once per row display.
        /// </summary>
        private IEnumerator StopSendingAnimation()
        {
            yield return new WaitForSeconds(1.0f);
            _sendProgressBar.gameObject.SetActive(false);
            _sendButton.gameObject.SetActive(false);
            UpdateUserNameView(true);

            _sendingAnimationCoroutine = null;
        }

        /// <summary>
        /// Centred mode moves the label 20 units left and widens it by 20 to take over the button's
        /// space; a label at x 100 and width 200 becomes x 80 and width 220. Both modes use centre
        /// alignment.
        /// </summary>
        private void UpdateUserNameView(bool centralized)
        {
            if (centralized)
            {
                _userNameLabel.transform.localPosition = new Vector3(_defaultPosition.x - 20, _defaultPosition.y, _defaultPosition.z);
                _userNameLabel.GetComponent<UIWidget>().width = _defaultUserNameWidth + 20;
                _userNameLabel.alignment = NGUIText.Alignment.Center;
            }
            else
            {
                _userNameLabel.transform.localPosition = _defaultPosition;
                _userNameLabel.GetComponent<UIWidget>().width = _defaultUserNameWidth;
                _userNameLabel.alignment = NGUIText.Alignment.Center;
            }
        }
    }
}
