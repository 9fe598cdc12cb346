/*
 * Fills the level lost popup and pays for the loss. Initialize hands the navigation arguments to
 * the base, then adds the reward in _levelResult to the player's X-coins and has the platform
 * services count and log the attempt. InitUIHandlers swaps the command table for restart and close
 * and hooks close to the back button, which OnDestroy unhooks. FillUIElementsInfo adds the lose
 * sound to the base's filling, and UpdateDescription and UpdateRewardsView are the base's hooks
 * for the lose message, the target logo and the reward label.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.LevelTarget;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Navigation;
using Assets.Scripts.Navigation.Scenes.LoseWin;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    /// <summary>
    /// Level lost popup: why the level was lost, the score, the reward that a loss still pays
    /// (added to the player's coins when the popup initializes), and play again or back to the map.
    /// </summary>
    internal class PopupLose : PopupFinishLevel
    {
        #region Variables

        [SerializeField]
        private UILabel _labelTitle;

        [SerializeField]
        private UILabel _labelScore;

        [SerializeField]
        private UILabel _labelReward;

        [SerializeField]
        private UILabel _labelButtonPlay;

        [SerializeField]
        private UILabel _labelDescription;

        #endregion

        #region Private functions

        protected override void GetText()
        {
            _labelTitle.text = LocalizationManager.Instance.GetTextValue("KeyPopupLoseTitle");
            _labelScore.text = LocalizationManager.Instance.GetTextValue("KeyPopupLoseScore");
            _labelReward.text = LocalizationManager.Instance.GetTextValue("KeyPopupLoseReward");
            _labelButtonPlay.text = LocalizationManager.Instance.GetTextValue("KeyPopupLoseButtonPlay");
        }

        /// <summary>
        /// Play again restarts the level from the map; close and the back button go to the map.
        /// </summary>
        protected override void InitUIHandlers()
        {
            base.InitUIHandlers();
            // A new table replaces the one the base call filled, so after this only the names
            // RestartButton and CloseButton have commands, and they must match the button objects'
            // names.
            Commands = new Dictionary<string, ICommandUI>
            {
                { "RestartButton", new SimpleActionClickCommand(RestartClickCommand) },
                { "CloseButton", new SimpleActionClickCommand(CloseClickCommand) }
            };

            // Removed again in OnDestroy, so the manager keeps no handler of this popup once it is
            // gone.
            BackButtonManager.Instance.PopupBackButtonAction += CloseClickCommand;
        }

        protected override void FillUIElementsInfo()
        {
            base.FillUIElementsInfo();

            AudioManager.Instance.PlaySoundUi(UIAudioClipTypes.LevelLose);
        }

        public override void Initialize(LoseWinNavigationArgs loseWinArgs)
        {
            base.Initialize(loseWinArgs);

            // The loss reward is paid as the popup is set up, not on any button press.
            UserStorage.Instance.ModifyXCoinsValue(_levelResult.XCoinsReward);

            PlatformServices.PlatformServices.Instance.IncreaseLevelAttemptCounter();
            PlatformServices.PlatformServices.Instance.LogLevelAttemptedEvent(loseWinArgs.LevelData, loseWinArgs.LevelResult);
        }

        protected override void UpdateDescription(LevelTargetEnum target)
        {
            _labelDescription.text = LevelTargetMessageFormer.Instance.GetLoseMessage(target);
            UpdateLevelTargetLogo(target);
        }

        protected override void UpdateRewardsView()
        {
            // The label reads a plus sign before the reward as Helper.ToCommaString formats it.
            _xCoinsView.RewardLabel.text = string.Format("+{0}", Helper.ToCommaString(_levelResult.XCoinsReward));
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            BackButtonManager.Instance.PopupBackButtonAction -= CloseClickCommand;
        }

        #endregion
    }
}
