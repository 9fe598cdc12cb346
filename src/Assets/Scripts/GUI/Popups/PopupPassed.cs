/*
 * Shows the popup for a passed level, offering the next level, a share button and, when the player
 * is logged out, an invite panel. Initialize copies the navigation arguments, sets up the optional
 * rating panel, adjusts the layout for banner ads, shows the stars and subscribes to share and
 * back-button events. Next, close, back and a completed share all end in OnClose. OnClose either
 * hands over to PopupBeat when the player's rating position changed, goes to the map at the next
 * level, or closes on the last level.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Assets.Scripts.Game.Managers;
using Assets.Scripts.Navigation;
using Assets.Scripts.Configuration;
using Assets.Scripts.GUI.Popups.RatingPanel;
using Assets.Scripts.Map;
using Assets.Scripts.Map.Constants;
using Assets.Scripts.Navigation.Scenes.LoseWin;
using Assets.Scripts.Navigation.Scenes.Map;
using Assets.Scripts.Server;
using Assets.Scripts.Server.FacebookImageCacheManager;
using Assets.Scripts.Server.Rating;
using Assets.Scripts.Shared;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Game;
using Assets.Scripts.GameData;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.PlatformServices;
using UnityEngine;


namespace Assets.Scripts.GUI.Popups
{
    internal class PopupPassed : PopupFinishLevel
    {
        #region Fields

        [SerializeField]
        private UILabel _labelTitle;
        [SerializeField]
        private UILabel _labelMessage;
        [SerializeField]
        private UILabel _labelButtonShare;
        [SerializeField]
        private UITexture _avatarFriend;
        [SerializeField]
        private UITexture _avatarUser;
        [SerializeField]
        private UILabel _nameFriend;
        [SerializeField]
        private UIButton _nextButton;

        [SerializeField]
        private RatingPanel.RatingPanel _ratingPanel;

        [SerializeField]
        private UIPanel _fbInvitePanel;

        /// <summary>
        /// The rating entry of the user just passed. It supplies the friend's name and avatar id.
        /// </summary>
        private RatingData _passedUserData;

        private LoseWinNavigationArgs _loseWinArgs;

        #endregion

        #region Methods

        /// <summary>
        /// Получение переведенного текста для лейблов.
        /// </summary>
        protected override void GetText()
        {
            _labelTitle.text = LocalizationManager.Instance.GetTextValue("KeyPopupPassedTitle");
            _labelMessage.text = LocalizationManager.Instance.GetTextValue("KeyPopupPassedMessage");
            _labelButtonShare.text = LocalizationManager.Instance.GetTextValue("KeyPopupPassedButtonShare");
        }

        public override void Initialize(LoseWinNavigationArgs loseWinArgs)
        {
            base.Initialize(loseWinArgs);

            _loseWinArgs = loseWinArgs;
            _passedUserData = loseWinArgs.PassedUserData;
            _leveNumber = loseWinArgs.LevelData.LevelNumber;
            _levelResult = loseWinArgs.LevelResult;
            if (_ratingPanel != null)
            {
                // The rating panel is optional and gets the star thresholds of the level loaded by
                // number.
                _ratingPanel.Initialize(_leveNumber, LevelLoader.LoadLevel(_leveNumber).Stars, false);
            }

            // Taken together with the next check, the content is moved and shrunk only when banner
            // ads are not removed and NeedShowAdDependingOnLevel is true. For example, a scale of
            // 1 becomes 0.88.
            bool needShowAd = (!PlatformServices.PlatformServices.Instance.NeedShowAdDependingOnLevel() && !UserStorage.Instance.BannerAdsRemoved.Value);

            if (!UserStorage.Instance.BannerAdsRemoved.Value && !needShowAd)
            {
                var panelAnchor = _content.GetComponent<UIAnchor>();

                if (panelAnchor != null)
                {
                    panelAnchor.relativeOffset = new Vector2(0f, .59f);
                    _content.transform.localScale -= new Vector3(.12f, .12f, .12f);
                }
            }


            // The invite panel is visible only while the user is not logged in to the server.
            _fbInvitePanel.gameObject.SetActive(!ServerTools.Instance.IsLogged);

            SetStars(loseWinArgs.LevelResult.Stars);

            // Both subscriptions are removed in OnDestroy.
            FbManager.Instance.ShareCompleted += FbManager_ShareCompleted;

            BackButtonManager.Instance.PopupBackButtonAction += Close;

            PlatformServices.PlatformServices.Instance.IncreaseLevelAttemptCounter();
        }

        private void OnDestroy()
        {
            BackButtonManager.Instance.PopupBackButtonAction -= Close;
            FbManager.Instance.ShareCompleted -= FbManager_ShareCompleted;
        }

        protected override void InitUIHandlers()
        {
            base.InitUIHandlers();

            var commands = new Dictionary<string, ICommandUI>();
            // The close button is matched by the literal name "CloseButton". Both close and next
            // lead to OnClose.
            commands.Add("CloseButton", new SimpleActionClickCommand(OnClose));
            commands.Add(_nextButton.name, new SimpleActionClickCommand(NextClickCommand));
            Commands = commands;

            if (_ratingPanel != null)
            {
                // The rating panel adds its own handlers to the same Commands dictionary.
                _ratingPanel.InitUIHandlers(Commands);
            }
        }

        private void NextClickCommand()
        {
            OnClose();
        }

        private void FbManager_ShareCompleted()
        {
            OnClose();
        }

        private void OnClose()
        {
            // When the player's rating position changed, this popup is replaced by PopupBeat. The
            // close button is disabled first so it cannot fire again.
            if (_loseWinArgs.IsNewUserPosition)
            {
                BtnClose.enabled = false;
                UIManager.Instance.RemoveElement(this);
                var popup = UIManager.Instance.CreateNewUIElement<PopupBeat>(UIElementType.PopupBeat);
                popup.Initialize(_loseWinArgs);
            }
            else
            {
                // Navigates only while the next number is below LevelsCount. With 100 levels,
                // level 98 goes on to 99, but level 99 gives 100 and closes instead.
                var nextLevelNumber = _leveNumber + 1;
                if (ConstLevel.LevelsCount > nextLevelNumber)
                {
                    NavigationService.Navigate(new MapNavigationArgs(_leveNumber, nextLevelNumber, _isNewLevelOpened));
                    PlatformServices.PlatformServices.Instance.RegisterLevelStartType(LevelStartType.Continue);
                }
                else
                {
                    CloseClickCommand();
                }
            }

        }

        protected override void FillUIElementsInfo()
        {
            base.FillUIElementsInfo();
            // The friend name and avatars are filled only for a logged-in user, because they come
            // from server data.
            if (!ServerTools.Instance.IsLogged)
            {
                return;
            }

            string value = LocalizationManager.Instance.GetTextValue("KeyPopupPassedFriendName");
            // For Russian, the fallback name is lowercased, for use inside a sentence.
            if (LocalizationManager.Instance.SystemLanguage == SystemLanguage.Russian)
            {
                value = value.ToLower();
            }

            // If the passed user's name fails IsCorrectName, the localized fallback is shown
            // instead.
            _nameFriend.text = _passedUserData.UserName.IsCorrectName() ? _passedUserData.UserName : value;

            _avatarUser.mainTexture = !string.IsNullOrEmpty(UserStorage.Instance.UserAvatar) ? Resources.Load<Texture>(Strings.TexturesPath + UserStorage.Instance.UserAvatar) : Resources.Load<Texture>(Strings.TexturesPath + Strings.AvatarTexture[0]);
            _avatarFriend.mainTexture = !string.IsNullOrEmpty(UserStorage.Instance.UserAvatar) ? Resources.Load<Texture>(Strings.TexturesPath + UserStorage.Instance.UserAvatar) : Resources.Load<Texture>(Strings.TexturesPath + Strings.AvatarTexture[0]);

            // The textures shown in the end come from the image cache, keyed by the passed user's
            // id and the current user's id.
            _avatarFriend.mainTexture = FacebookImageCacheManager.Instance.GetOrAddTextureForKey(_passedUserData.UserId);
            _avatarUser.mainTexture = FacebookImageCacheManager.Instance.GetOrAddTextureForKey(ServerTools.Instance.User.Id);
        }

        /// <summary>
        /// Waits 3 seconds, then performs the same swap to PopupBeat as OnClose.
        /// </summary>
        private IEnumerator StartPopupBeat()
        {
            yield return new WaitForSeconds(3f);

            UIManager.Instance.RemoveElement(this);
            var winPopup = UIManager.Instance.CreateNewUIElement<PopupBeat>(UIElementType.PopupBeat);
            winPopup.Initialize(_loseWinArgs);
        }

        /// <summary>
        /// Left empty, so this popup shows no rewards view.
        /// </summary>
        protected override void UpdateRewardsView()
        {
        }

        #endregion
    }
}
