/*
 * End-of-level popup for daily event levels, built on the shared finish-level popup. Initialize
 * grants the daily event reward for the played level and shows it, then adds the level's gems and
 * xcoins to user storage. FillUIElementsInfo later caches the level number and fills the localized
 * labels, picking the title by win or loss. Both buttons run ClaimClick, which opens the
 * completion popup when the whole event is finished and otherwise navigates back to the daily
 * event screen. A LoginStateChanged handler is attached in InitUIHandlers and detached in
 * OnDestroy.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups.FinishLevel;
using Assets.Scripts.GUI.Popups.RatingPanel;
using Assets.Scripts.Navigation;
using Assets.Scripts.Navigation.Scenes.LoseWin;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server;
using Assets.Scripts.Server.DailyEvent;
using Assets.Scripts.Server.UserRewards;
using Assets.Scripts.Settings.GlobalInfo;
using Assets.Scripts.Shared;
using Assets.Scripts.Sound;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups.DailyEvent
{
    internal class DailyEventLevelRewardsPopup : PopupFinishLevel
    {
        [SerializeField]
        private UILabel _title;

        [SerializeField]
        private UILabel _labelText;

        [SerializeField]
        private UILabel _dailyEventText;

        [SerializeField]
        private UILabel _labelButtonClaim;

        [SerializeField]
        private GameObject _xcoinPanel;

        [SerializeField]
        private GameObject _gemsPanel;

        [SerializeField]
        private UIGrid _grid;

        [SerializeField]
        private RatingPanel.RatingPanel _ratingPanel;

        [SerializeField]
        private UIPanel _fbInvitePanel;

        [SerializeField]
        private UserRewardView _dailyEventRewardView;

        private LoseWinNavigationArgs _loseWinArgs;

        private int _levelNumber;

        /// <summary>
        /// Reads _loseWinArgs, so it can only run after Initialize has stored them;
        /// FillUIElementsInfo is its caller here.
        /// </summary>
        protected void GetText()
        {
            if (_loseWinArgs.LevelResult.IsWin)
            {
                _title.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupClaimTitleWin");
            }
            else 
            {
                _title.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupClaimTitleLose");
            }
                
            _labelText.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupClaimText");
            _labelButtonClaim.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupClaimButtonClaim");
            _dailyEventText.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupClaimDailyEvent");
        }

        /// <summary>
        /// Rewards are granted here, during setup, not when the player presses claim; each call to
        /// Initialize applies the daily event reward and the gem and xcoin amounts again.
        /// </summary>
        public override void Initialize(LoseWinNavigationArgs loseWinArgs)
        {
            base.Initialize(loseWinArgs);

            _loseWinArgs = loseWinArgs;
            // _levelResult is inherited and is also what UpdateRewardsView reads to decide which
            // currency panels to show.
            _levelResult = loseWinArgs.LevelResult;

             // The extra daily event reward is looked up by the played level's number in the
             // current daily event.
             UserReward dailyEventReward = DailyEventManager.Instance.DailyEvent.GetLevelReward(loseWinArgs.LevelData.LevelNumber);

             dailyEventReward.Apply();
             _dailyEventRewardView.Initialize(dailyEventReward);

            UserStorage.Instance.ModifyGemValue(_levelResult.GemsReward);
            UserStorage.Instance.ModifyXCoinsValue(_levelResult.XCoinsReward);
        }

        protected override void InitUIHandlers()
        {
            base.InitUIHandlers();

            // The whole command dictionary is replaced rather than cleared, so "NextButton" and
            // "CloseButton" are the only keys and both lead to ClaimClick.
            this.Commands = new Dictionary<string, ICommandUI>
            {
                {"NextButton", new SimpleActionClickCommand(ClaimClick)},
                {"CloseButton", new SimpleActionClickCommand(ClaimClick)}
            };

            // Paired with the removal in OnDestroy; the direct call right after sets the panel
            // state once without waiting for a login change.
            ServerTools.Instance.LoginStateChanged += SetInvitePanel;
            SetInvitePanel();
        }

        private void SetInvitePanel()
        {
        }
  
        protected override void FillUIElementsInfo()
        {
            base.FillUIElementsInfo();
            // Cached for ClaimClick, which navigates back to the daily event with this level
            // number.
            _levelNumber = _loseWinArgs.LevelData.LevelNumber;
            GetText();
        }

        private void ClaimClick()
        {
            // When the event is completed, the completion popup takes over and carries the level
            // data on to the final rewards; otherwise the daily event screen is opened for this
            // level with the flag set to true.
            if (DailyEventManager.Instance.IsDailyEventCompleted)
            {
                DailyEventCompletePopup popup = UIManager.Instance.CreateNewUIElement<DailyEventCompletePopup>(UIElementType.DailyEventCompletePopup);
                popup.Initilized(_loseWinArgs.LevelData);
                this.Close();
            }
            else
            {
                NavigationService.Navigate(new DailyEventNavigationArgs(_levelNumber, true));
            }

        }

        /// <summary>
        /// Each currency is shown only for a positive amount, prefixed with "+"; zero or less hides
        /// its panel. The grid is repositioned afterwards so the remaining panels close up.
        /// </summary>
        protected override void UpdateRewardsView()
        {
            if (this._levelResult.XCoinsReward > 0)
            {
                this._xCoinsView.RewardLabel.text = string.Format("+{0}", Helper.ToCommaString(this._levelResult.XCoinsReward));
            }
            else
            {
                _xcoinPanel.SetActive(false);
            }

            if (this._levelResult.GemsReward > 0)
            {
                this._gemsView.RewardLabel.text = string.Format("+{0}", Helper.ToCommaString(this._levelResult.GemsReward));
            }
            else
            {
                _gemsPanel.SetActive(false);
            }

            _grid.Reposition();
        }

        private void OnDestroy()
        {
            // Detaches the handler added in InitUIHandlers so the server event no longer calls
            // into this destroyed popup.
            ServerTools.Instance.LoginStateChanged -= SetInvitePanel;
        }
    }
}
