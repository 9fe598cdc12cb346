/*
 * Runs the level-won popup, a PopupFinishLevel. It shows stars and score and offers next, restart,
 * share, and for daily-event levels an OK button that opens the daily-event rewards popup.
 * InitUIHandlers builds the command map and subscribes to login, back-button and share events.
 * Initialize applies the level result. OnDestroy removes those subscriptions. Login state,
 * ad-removal purchases and a PlayerPrefs counter choose which panels and buttons show. Moving on
 * goes through NextClickCommand. That method can open a Facebook invite or share popup first and
 * defer map navigation until the child popup closes.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.LevelTarget;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups.DailyEvent;
using Assets.Scripts.GUI.Popups.RatingPanel;
using Assets.Scripts.Map.Constants;
using Assets.Scripts.Navigation;
using Assets.Scripts.Navigation.Scenes.LoseWin;
using Assets.Scripts.Navigation.Scenes.Map;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server;
using Assets.Scripts.Server.Friends;
using Assets.Scripts.Settings.Application;
using Assets.Scripts.Shared;
using UnityEngine;
using Helper = Assets.Scripts.Shared.Helper;

namespace Assets.Scripts.GUI.Popups
{
    internal class PopupWin : PopupFinishLevel
    {
        #region Variables

        /// <summary>
        /// Energy sprite and label x positions: the defaults and the shifted right-hand positions.
        /// </summary>
        private const float _defaultEnergySpriteXPos = -62.89559f;
        private const float _defaultEnergyLabelXPos = -3f;

        private const float _rightEnergySpriteXPos = 69.8f;
        private const float _rightEnergyLabelXPos = 128.7f;

        [SerializeField]
        protected UISprite _energySprite;

        [SerializeField]
        private UIPanel _fbInvitePanel;

        [SerializeField]
        protected UISprite _gemsSprite;

        [SerializeField]
        private UILabel _labelButtonNext;

        [SerializeField]
        private UILabel _labelButtonOk;

        [SerializeField]
        private UILabel _labelButtonShare;

        [SerializeField]
        private UILabel _labelScore;

        [SerializeField]
        private UILabel _labelTitle;

        private int _levelNumber;

        /// <summary>
        /// Kept so the OK button can pass the same arguments on to the daily-event rewards popup.
        /// </summary>
        private LoseWinNavigationArgs _loseWinArgs;

        [SerializeField]
        private UIButton _nextButton;

        [SerializeField]
        private UIButton _okButton;

        [SerializeField]
        private RatingPanel.RatingPanel _ratingPanel;

        private int _scores;

        [SerializeField]
        private UIButton _shareButton;

        /// <summary>
        /// The invite or share child popup opened from NextClickCommand; OnEventCloseChildPopup
        /// unsubscribes from it through this field.
        /// </summary>
        private PopupBase popup;

        /// <summary>
        /// Makes sure the banner-space shrink in SetContent is applied only once, because
        /// SetContent runs again on every login change.
        /// </summary>
        private bool _contentScaled;

        #endregion

        #region Private functions

        /// <summary>
        /// Заполняет текстовую информацию попапа
        /// </summary>
        protected override sealed void GetText()
        {
            _labelTitle.text = LocalizationManager.Instance.GetTextValue("KeyPopupWinTitle");
            _labelScore.text = LocalizationManager.Instance.GetTextValue("KeyPopupWinScore");
            _labelButtonNext.text = LocalizationManager.Instance.GetTextValue("KeyPopupWinButtonNext");
            _labelButtonShare.text = LocalizationManager.Instance.GetTextValue("KeyPopupWinButtonShare");
            _labelButtonOk.text = LocalizationManager.Instance.GetTextValue("KeyPopupWinButtonOk");
        }

        /// <summary>
        /// Инициализирует кнопки попапа
        /// </summary>
        protected override sealed void InitUIHandlers()
        {
            base.InitUIHandlers();
            // A new dictionary replaces Commands after the base call. The next, share and OK
            // entries are keyed by GameObject name, while restart and close use fixed names.
            Commands = new Dictionary<string, ICommandUI>
            {
                { "RestartButton", new SimpleActionClickCommand(RestartClick) },
                { "CloseButton", new SimpleActionClickCommand(CloseButton) },
                { _nextButton.name, new SimpleActionClickCommand(NextClickCommand) },
                { _shareButton.name, new SimpleActionClickCommand(ShareClickCommand) },
                { _okButton.name, new SimpleActionClickCommand(DailyEventOkClickCommand) }
            };

            // Login changes re-run SetContent so the invite panel and rating panel follow the
            // login state; OnDestroy removes this handler.
            ServerTools.Instance.LoginStateChanged += SetContent;

            BackButtonManager.Instance.PopupBackButtonAction += CloseButton;

            if (_ratingPanel != null)
            {
                // The rating panel receives this same dictionary, so its buttons go through the
                // popup's command handling.
                _ratingPanel.InitUIHandlers(Commands);
            }

            // Starts with three stars; Initialize later sets the actual star count from the level
            // result.
            SetStars(3);
            SetContent();

            // Counts win popups in PlayerPrefs. When the incremented count goes past 4 (every
            // fifth showing), share replaces next if the player is logged in, and the count resets
            // to 0. Otherwise only the new count is stored and button visibility is left alone.
            var showShareCount = PlayerPrefs.GetInt("show_share_PopupWinCount", 0);
            showShareCount++;
            if (showShareCount > 4)
            {
                _shareButton.gameObject.SetActive(ServerTools.Instance.IsLogged);
                _nextButton.gameObject.SetActive(!ServerTools.Instance.IsLogged);

                PlayerPrefs.SetInt("show_share_PopupWinCount", 0);
            }
            else
            {
                PlayerPrefs.SetInt("show_share_PopupWinCount", showShareCount);
            }
        }

        private void SetContent()
        {
            // True only when the level rules say no ad and banners have not been removed.
            bool isHideBannerPanel = !PlatformServices.PlatformServices.Instance.NeedShowAdDependingOnLevel() && !UserStorage.Instance.BannerAdsRemoved.Value;
            // This comes down to: banners not removed and the level calls for an ad. Only then is
            // room made for the banner.
            if (UserStorage.Instance.BannerAdsRemoved.Value == false && isHideBannerPanel == false)
            {
                var anchor = _content.GetComponent<UIAnchor>();
                if (anchor != null && !_contentScaled)
                {
                    anchor.relativeOffset = new Vector2(0, 0.59f);
                    // Shrinks the content by 0.12 on each axis, for example from scale 1 to 0.88,
                    // and moves its anchor to y 0.59.
                    _content.transform.localScale -= new Vector3(0.12f, 0.12f, 0.12f);
                    _contentScaled = true;
                }
            }

            // The invite panel shows only to logged-out players, and the rating panel only to
            // logged-in ones.
            _fbInvitePanel.gameObject.SetActive(!ServerTools.Instance.IsLogged);
            if (_ratingPanel != null)
            {
                _ratingPanel.SetVisible(ServerTools.Instance.IsLogged);
            }
                
        }



        protected override void FillUIElementsInfo()
        {
            base.FillUIElementsInfo();

            AudioManager.Instance.PauseBackgroundMusic(true);

            var audioSource = AudioManager.Instance.PlaySoundUi(UIAudioClipTypes.LevelVictory);

            // Passes the length of the victory clip to PlayMusic, which runs as a coroutine after
            // the background music is paused.
            StartCoroutine(PlayMusic(audioSource.length));
        }

        public override void Initialize(LoseWinNavigationArgs loseWinArgs)
        {
            base.Initialize(loseWinArgs);

            _loseWinArgs = loseWinArgs;

            if (NeedHideAdPanel())
            {
                // Lowers the content anchor to y 0.54 when no ad panel will be shown.
                _content.GetComponent<UIAnchor>().relativeOffset.y = 0.54f;
            }

            SetStars(loseWinArgs.LevelResult.Stars);
            PlatformServices.PlatformServices.Instance.IncreaseLevelCompleteCounter();
            PlatformServices.PlatformServices.Instance.IncreaseLevelAttemptCounter();
            PlatformServices.PlatformServices.Instance.LogLevelAttemptedEvent(loseWinArgs.LevelData, loseWinArgs.LevelResult);

            // On the last level (LevelsCount - 1 or above) the entry stored under the key
            // "NextButton" is set to close the popup.
            if (loseWinArgs.LevelData.LevelNumber >= ConstLevel.LevelsCount - 1)
            {
                Commands["NextButton"] = new SimpleActionClickCommand(CloseClickCommand);
            }

            _levelNumber = loseWinArgs.LevelData.LevelNumber;

            _scores = loseWinArgs.LevelResult.Score;

            if (_ratingPanel != null)
            {
                // The rating panel gets the level number and the star count loaded for that level
                // through LevelLoader.
                _ratingPanel.Initialize(_levelNumber, LevelLoader.LoadLevel(_levelNumber).Stars);
            }

            // A completed Facebook share continues as if next was pressed; OnDestroy unsubscribes
            // this handler.
            FbManager.Instance.ShareCompleted += FbManager_ShareCompleted;


            // Daily-event levels show only the OK button, which opens the rewards popup; this runs
            // after the share-counter layout and overrides it.
            if (_levelResult.IsDailyEventLevel)
            {
                _okButton.gameObject.SetActive(true);
                _shareButton.gameObject.SetActive(false);
                _nextButton.gameObject.SetActive(false);
            }
        }



        /// <summary>
        /// True if any no-ads purchase (all ads or banners) exists; otherwise follows whether the
        /// level rules say no ad.
        /// </summary>
        private bool NeedHideAdPanel()
        {
            //Не нужно показывать если куплено отключение рекламы или возможно показывать рекламу

            if (PlatformServices.PlatformServices.Instance.GetNoAds(AdType.All) ||
                PlatformServices.PlatformServices.Instance.GetNoAds(AdType.Banner))
            {
                return true;
            }

            return !PlatformServices.PlatformServices.Instance.NeedShowAdDependingOnLevel();
        }

        /// <summary>
        /// Empty overrides: the win popup shows no target description and no rewards view from the
        /// base class.
        /// </summary>
        protected override void UpdateDescription(LevelTargetEnum target)
        {
        }

        protected override void UpdateRewardsView()
        {
        }

        /// <summary>
        /// Removes every subscription made in InitUIHandlers and Initialize so the singletons do
        /// not call into a destroyed popup. When the auto-show helper allows it, a fullscreen ad is
        /// shown as the popup goes away.
        /// </summary>
        private void OnDestroy()
        {
            LocalizationManager.Instance.LanguageChanged -= OnLanguageChanged;
            ServerTools.Instance.LoginStateChanged -= SetContent;
            BackButtonManager.Instance.PopupBackButtonAction -= CloseButton;
            
            if (PopupsAutoShowHelper.Instance.CanShowPopup())
            {
                PlatformServices.PlatformServices.Instance.ShowFullscreenAd();
            }

            FbManager.Instance.ShareCompleted -= FbManager_ShareCompleted;
        }

        /// <summary>
        /// Used for both the "CloseButton" command and the back button. When the share button is
        /// not active this closes through CloseClickCommand. Otherwise it advances like next and
        /// then stops listening to the back button.
        /// </summary>
        private void CloseButton()
        {
            if (!_shareButton.isActiveAndEnabled)
            {
                CloseClickCommand();
                return;
            }

            NextClickCommand();

            BackButtonManager.Instance.PopupBackButtonAction -= CloseButton;
        }

        //кнопка Далее
        private void NextClickCommand()
        {
            if (_levelResult.IsDailyEventLevel)
            {
                DailyEventOkClickCommand();
                return;
            }

            // Stars and flashes are hidden before either the child popup or navigation takes over.
            HideStars();
            HideStarFlashs();

            //Каждый 8ой уровень - показывать попап "Пригласи друга".
            if (LevelsStorage.Instance.MaxOpenedLevel > 14 && LevelsStorage.Instance.IsNeedSharePopup &&
                (_levelNumber + 1) % 8 == 0 && PlatformBuildSettings.Current.InvitesEnabled &&
                PopupsAutoShowHelper.Instance.CanShowPopup())
            {
                // Shows the invite popup only when every condition holds: more than 14 levels
                // opened, the share flag is set, invites are enabled, the auto-show helper allows
                // it, and the next level is a multiple of 8. For example, _levelNumber 15 gives 16
                // % 8 == 0. The PlayerPrefs flag records that it was shown.
                PlayerPrefs.SetInt("show_Popup_FaceBook", 1);
                UIManager.Instance.GetTopPopup().Hide();

                // Logged-in players get the share popup for this level; others get the Facebook
                // login popup. Either one is registered with the auto-show helper.
                if (ServerTools.Instance.IsLogged)
                {
                    popup = UIManager.Instance.CreateNewUIElement<PopupShareFacebook>(UIElementType.PopupShareFaceBook);
                    ((PopupShareFacebook)popup).Initilized(_levelNumber);
                    PopupsAutoShowHelper.Instance.RegisterPopup(UIElementType.PopupShareFaceBook);
                }
                else
                {
                    popup = UIManager.Instance.CreateNewUIElement<PopupFaceBook>(UIElementType.PopupFaceBook);
                    PopupsAutoShowHelper.Instance.RegisterPopup(UIElementType.PopupFaceBook);
                }

                // Navigation waits until the child popup closes; OnEventCloseChildPopup then does
                // it.
                popup.OnClosePopup += OnEventCloseChildPopup;
                return;
            }

            // Example: with _leveNumber 10 and LevelsCount 100, this navigates to the map with 11
            // as the next level; if 11 were not below LevelsCount, the popup would close instead.
            var nextLevel = _leveNumber + 1;

            if (ConstLevel.LevelsCount > nextLevel)
            {
                NavigationService.Navigate(new MapNavigationArgs(_leveNumber, nextLevel, _isNewLevelOpened));
                PlatformServices.PlatformServices.Instance.RegisterLevelStartType(LevelStartType.Continue);
            }
            else
            {
                CloseClickCommand();
            }
        }

        private void OnEventCloseChildPopup()
        {
            popup.OnClosePopup -= OnEventCloseChildPopup;
            // Clamps to the highest opened level, so with _leveNumber 15 and MaxOpenedLevel 15 the
            // map targets level 15.
            var nextLevel = Mathf.Min(_leveNumber + 1, LevelsStorage.Instance.MaxOpenedLevel);
            NavigationService.Navigate(new MapNavigationArgs(_leveNumber, nextLevel, _isNewLevelOpened));
            PlatformServices.PlatformServices.Instance.RegisterLevelStartType(LevelStartType.Continue);
        }

        //кнопка Закрыть
        private void CloseClick()
        {
            HideStars();
            HideStarFlashs();

            CloseClickCommand();
        }

        //кнопка Переиграть
        private void RestartClick()
        {
            HideStars();
            HideStarFlashs();

            RestartClickCommand();

            // Records the restart for analytics after the base restart command has run.
            PlatformServices.PlatformServices.Instance.RegisterLevelStartType(LevelStartType.Restart);
            PlatformServices.PlatformServices.Instance.LogWinScreenRestartClick(_levelNumber);
        }

        private void DailyEventOkClickCommand()
        {
            // The rewards popup gets the stored navigation arguments before this popup closes.
            var popup = UIManager.Instance.CreateNewUIElement<DailyEventLevelRewardsPopup>(UIElementType.DailyEventLevelRewardsPopup);
            popup.Initialize(_loseWinArgs);

            Close();
        }

        //кнопка Расшарить
        private void ShareClickCommand()
        {
            // Shares the score formatted by Helper.ToCommaString, with the level number plus one;
            // its completion arrives through FbManager_ShareCompleted.
            FbManager.Instance.ShareMessage(FriendsConstants.TypeShare.Win, Helper.ToCommaString(_scores), string.Empty, _levelNumber + 1);
        }

        private void FbManager_ShareCompleted()
        {
            NextClickCommand();
        }

        private void OnShareStart()
        {
            BlockButtons(true);
        }

        /// <summary>
        /// Unblocks the buttons and unsubscribes itself from OnShareScoresComplete; a canceled
        /// share stays on the popup, and any other result advances like next.
        /// </summary>
        private void OnShareComplete(bool canceled)
        {
            BlockButtons(false);
            FbManager.Instance.OnShareScoresComplete -= OnShareComplete;

            if (canceled)
            {
                return;
            }

            NextClickCommand();
        }
        #endregion
    }
}
