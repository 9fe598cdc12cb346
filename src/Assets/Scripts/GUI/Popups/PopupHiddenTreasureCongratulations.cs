/*
 * Presents a hidden treasure reward and grants it when the popup is dismissed. Initialize must
 * receive the reward before any button is pressed, since both button handlers apply it. The icon
 * sprite is picked by reward type. Gems and coins show their amount on a currency label with a
 * plus sign, while every other type shows it on a boost counter with a background. The close and
 * claim buttons behave identically: apply the reward, then close.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.Server.HiddenTreasure;
using Assets.Scripts.Server.UserRewards;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    class PopupHiddenTreasureCongratulations : PopupBase
    {
        [SerializeField]
        private UILabel _boostRewardAmount;
        [SerializeField]
        private UISprite _boostRewardAmountBack;
        [SerializeField]
        private UILabel _currencyRewardAmount;

        [SerializeField]
        private UISprite _rewardIcon;

        [SerializeField]
        private UIButton _claimButton;
        [SerializeField]
        private UILabel _claimButtonText;

        /// <summary>
        /// Null until Initialize runs.
        /// </summary>
        private UserReward _reward;
        [SerializeField]
        private UILabel _title;
        [SerializeField]
        private UILabel _description;

        protected void GetText()
        {
            _title.text = LocalizationManager.Instance.GetTextValue("KeyPopupHiddenTreasureCongratulationsTitle");
            _description.text = LocalizationManager.Instance.GetTextValue("KeyPopupHiddenTreasureCongratulationsDescription");
            _claimButtonText.text = LocalizationManager.Instance.GetTextValue("KeyPopupHiddenTreasureCongratulationsClaimButtonText");

        }

        public void Initialize(UserReward reward)
        {
            _reward = reward;
            SetRewardView(_reward.Type, _reward.Amount);
        }

        private void SetRewardIcon(RewardType type)
        {
            _rewardIcon.spriteName = GetRewardSpriteNameByType(type);
        }

        private string GetRewardSpriteNameByType(RewardType type)
        {
            switch (type)
            {
                case RewardType.BoostArrow:
                    return "boostArrow";
                case RewardType.BoostBomb:
                    return "boostBomb";
                case RewardType.BoostClearDragon:
                    return "boostClearDragon";
                case RewardType.BoostFeedDragonling:
                    return "boostFeed";
                case RewardType.BoostOpenPrison:
                    return "boostOpenPrison";
                case RewardType.BoostPrism:
                    return "boostPrism";
                case RewardType.Gems:
                    return "Gems";
                case RewardType.XCoins:
                    return "xCoins";
                default:
                    // Unlisted types get an empty sprite name.
                    return string.Empty;
            }
        }

        private void SetRewardAmount(int amount, RewardType type)
        {
            _boostRewardAmount.text = amount.ToString();
            switch (type)
            {
                // Gems and XCoins hide the boost counter and its background and show the currency
                // label instead.
                case RewardType.Gems:
                case RewardType.XCoins:
                    _boostRewardAmountBack.gameObject.SetActive(false);
                     _currencyRewardAmount.gameObject.SetActive(true);
                    _boostRewardAmount.gameObject.SetActive(false);

                    _currencyRewardAmount.text = string.Format("+ {0}", amount.ToCommaString());
                    break;
                // Every other type, boosts included, shows the plain amount on the boost counter
                // over its background.
                default:
                    _boostRewardAmountBack.gameObject.SetActive(true);
                    _currencyRewardAmount.gameObject.SetActive(false);
                    _boostRewardAmount.gameObject.SetActive(true);

                    _boostRewardAmount.text = amount.ToString();
                    break;
            }
        }

        private void SetRewardView(RewardType type, int amount)
        {
            SetRewardIcon(type);
            SetRewardAmount(amount, type);
        }

        protected override void InitUIHandlers()
        {
            base.InitUIHandlers();

            // Replaces Commands so only the close and claim buttons are mapped.
            Commands = new Dictionary<string, ICommandUI>
            {
                {BtnClose.name, new SimpleActionClickCommand(CloseClickCommand)},
                {_claimButton.name, new SimpleActionClickCommand(ClaimClickCommand)},
            };

            GetText();
        }

        private void CloseClickCommand()
        {
            // Closing grants the reward just as claiming does.
            _reward.Apply();

            Close();
        }

        private void ClaimClickCommand()
        {
            _reward.Apply();

            Close();
        }
    }
}
