/*
 * Shows the gems and XCoins earned at the end of a level, then hands off to the next result popup.
 * Initialize credits both rewards to UserStorage at once, before any button is pressed. The Next
 * button, the Close button and the back button all go through NextButton, which removes this
 * popup. NextButton then opens PopupLose for a loss, or PopupPassed, PopupBeat or PopupWin for a
 * win, in that priority. The rating panel and Facebook invite panel swap visibility with the login
 * state, tracked through a LoginStateChanged subscription that OnDestroy removes.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups.RatingPanel;
using Assets.Scripts.Navigation;
using Assets.Scripts.Navigation.Scenes;
using Assets.Scripts.Navigation.Scenes.LoseWin;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    internal class PopupClaim : PopupFinishLevel
    {
        [SerializeField] private UILabel _title;
        [SerializeField] private UILabel _labelText;
        [SerializeField] private UILabel _labelButtonClaim;
        [SerializeField] private GameObject _xcoinPanel;
        [SerializeField] private GameObject _gemsPanel;
        [SerializeField] private UIGrid _grid;

        [SerializeField] private RatingPanel.RatingPanel _ratingPanel;
        [SerializeField] private UIPanel _fbInvitePanel;
        private LoseWinNavigationArgs _loseWinArgs;
        private int _levelNumber;

        protected void GetText()
        {
            // The title depends on win or loss; Initialize must have run first so that
            // _loseWinArgs is set.
            if (_loseWinArgs.LevelResult.IsWin)
            {
                _title.text = LocalizationManager.Instance.GetTextValue("KeyPopupClaimTitleWin");
            }
            else
            {
                _title.text = LocalizationManager.Instance.GetTextValue("KeyPopupClaimTitleLose");
            }
            _labelText.text = LocalizationManager.Instance.GetTextValue("KeyPopupClaimText");
            _labelButtonClaim.text = LocalizationManager.Instance.GetTextValue("KeyPopupClaimButtonClaim");
        }

        public override void Initialize(LoseWinNavigationArgs loseWinArgs)
        {
            base.Initialize(loseWinArgs);
            _loseWinArgs = loseWinArgs;
            _levelResult = loseWinArgs.LevelResult;
            // Rewards are credited here, so each Initialize call adds them again.
            UserStorage.Instance.ModifyGemValue(_levelResult.GemsReward);
            UserStorage.Instance.ModifyXCoinsValue(_levelResult.XCoinsReward);
        }

        protected override void InitUIHandlers()
        {
            base.InitUIHandlers();

            // Assigns a new dictionary, so entries added by base.InitUIHandlers are discarded.
            // Only these two names, plus whatever the rating panel adds, are handled.
            Commands = new Dictionary<string, ICommandUI>
            {
                { "NextButton", new SimpleActionClickCommand(NextButton) },
                { "CloseButton", new SimpleActionClickCommand(CloseClick) }
            };

            ServerTools.Instance.LoginStateChanged += SetInvitePanel;
            UnitySingleton<BackButtonManager>.Instance.PopupBackButtonAction += NextButton;

            if (_ratingPanel != null)
            {
                _ratingPanel.InitUIHandlers(Commands);
            }

            SetInvitePanel();
        }

        private void SetInvitePanel()
        {
            // The invite panel shows when logged out; the rating panel shows when logged in.
            _fbInvitePanel.gameObject.SetActive(!ServerTools.Instance.IsLogged);
            // _ratingPanel is checked for null as elsewhere, and SetInvitePanel
            // runs during setup and on every login change.
            if (_ratingPanel != null)
            {
                _ratingPanel.SetVisible(ServerTools.Instance.IsLogged);
            }
        }

        private void CloseClick()
        {
            UIManager.Instance.RemoveElement(this);
            NextButton();
        }

        protected override void FillUIElementsInfo()
        {
            // Reads the level number from the navigation args and loads that level's stars for the
            // rating panel.
            _levelNumber = _loseWinArgs.LevelData.LevelNumber;

            if (_ratingPanel != null)
            {
                _ratingPanel.Initialize(_levelNumber, LevelLoader.LoadLevel(_levelNumber).Stars, false);
            }

            GetText();
        }

        private void NextButton()
        {
            UIManager.Instance.RemoveElement(this);
            // A loss always takes priority, then passed-user data, then a new user position;
            // otherwise the plain win popup opens.
            if (!_loseWinArgs.LevelResult.IsWin)
            {
                PopupLose popup = UIManager.Instance.CreateNewUIElement<PopupLose>(UIElementType.PopupLose, true, false);
                popup.Initialize(_loseWinArgs);
            }
            else if (_loseWinArgs.PassedUserData != null)
            {
                PopupPassed popup = UIManager.Instance.CreateNewUIElement<PopupPassed>(UIElementType.PopupPassed, true, false);
                popup.Initialize(_loseWinArgs);
            }
            else if (_loseWinArgs.IsNewUserPosition)
            {
                PopupBeat popup = UIManager.Instance.CreateNewUIElement<PopupBeat>(UIElementType.PopupBeat, true, false);
                popup.Initialize(_loseWinArgs);
            }
            else
            {
                PopupWin popup = UIManager.Instance.CreateNewUIElement<PopupWin>(UIElementType.PopupWin, true, false);
                popup.Initialize(_loseWinArgs);
            }
        }

        protected override void UpdateRewardsView()
        {
            // A reward of zero or less hides its panel, and the grid then repositions whatever
            // panels remain.
            if (_levelResult.XCoinsReward > 0)
            {
                _xCoinsView.RewardLabel.text = string.Format("+{0}", Helper.ToCommaString(_levelResult.XCoinsReward));
            }
            else
            {
                _xcoinPanel.SetActive(false);
            }
            if (_levelResult.GemsReward > 0)
            {
                _gemsView.RewardLabel.text = string.Format("+{0}", Helper.ToCommaString(_levelResult.GemsReward));
            }
            else
            {
                _gemsPanel.SetActive(false);
            }
            _grid.Reposition();
        }

        private void OnDestroy()
        {
            ServerTools.Instance.LoginStateChanged -= SetInvitePanel;
            UnitySingleton<BackButtonManager>.Instance.PopupBackButtonAction -= NextButton;
        }
    }
}
