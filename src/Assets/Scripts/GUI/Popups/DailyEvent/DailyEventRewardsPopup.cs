/*
 * Shows the rewards for finishing the whole daily event and grants them when the player claims.
 * Initialize must be called with the level data: it fetches the rewards from DailyEventManager,
 * logs the event end through the platform services and lays the rewards out. The layout first
 * moves xcoins, gems and energy to the front of the list, then splits it into two
 * DailyEventRewardsLine rows and tunes cell sizes by how many gem and xcoin rewards there are.
 * Both the claim and close buttons run ClaimButtonClick, which applies every reward and navigates
 * back to the daily event screen for the level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Navigation;
using Assets.Scripts.PlatformServices;
using Assets.Scripts.Server.DailyEvent;
using Assets.Scripts.Server.UserRewards;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups.DailyEvent
{
    internal class DailyEventRewardsPopup : PopupBase
    {
        [SerializeField]
        private UILabel _buttonClaimLabel;

        [SerializeField]
        private UILabel _titleLabel;

        [SerializeField]
        private UILabel _claimMessageLabel;

        [SerializeField]
        private UIButton _claimButton;

        [SerializeField]
        private DailyEventRewardsLine _firstLineRewards;

        [SerializeField]
        private DailyEventRewardsLine _secondLineRewards;

        [SerializeField]
        private UIGrid _rewardsGrid;

        /// <summary>
        /// Filled in Initialize and reordered in place by UpdateRewardsOrder before it is split
        /// into rows.
        /// </summary>
        private List<UserReward> _rewards;

        private LevelData LevelData;

        protected override void InitUIHandlers()
        {
            base.InitUIHandlers();

            // Clears the base bindings so that the close button, like the claim button, applies
            // the rewards instead of just closing.
            this.Commands.Clear();

            this.Commands.Add(this._claimButton.name, new SimpleActionClickCommand(ClaimButtonClick));
            this.Commands.Add(this.BtnClose.name, new SimpleActionClickCommand(ClaimButtonClick));
        }

        private void ClaimButtonClick()
        {
            // Rewards are applied only here, so they are granted whichever of the two buttons is
            // pressed.
            foreach (UserReward reward in _rewards)
            {
                reward.Apply();
            }

            NavigationService.Navigate(new DailyEventNavigationArgs(LevelData.LevelNumber, true));

            this.Close();
        }

        protected override void GetText()
        {
            base.GetText();
            this._titleLabel.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupDailyEventRewardsTitle");
            this._claimMessageLabel.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupDailyEventRewardsMessage");
            this._buttonClaimLabel.text = UnitySingleton<LocalizationManager>.Instance.GetTextValue("KeyPopupDailyEventRewardsButtonClaim");
        }

        protected override void Awake()
        {
            base.Awake();
        }

        public void Initialize(LevelData _levelData)
        {
            LevelData = _levelData;

            // The list returned by the manager is kept and later reordered in place for display.
            _rewards = DailyEventManager.Instance.GetDailyEventRewards();
            UnitySingleton<PlatformServices.PlatformServices>.Instance.LogDailyEventEnd(DailyEventManager.Instance.DailyEvent, _rewards);
            UpdateRewardsView();
        }

        private void UpdateRewardsView()
        {
            // Must run first: the else branch below takes the first row from the front of the list
            // and relies on gems and xcoins sitting there.
            UpdateRewardsOrder();

            var softRewards = _rewards.FindAll(e => e.Type == RewardType.Gems || e.Type == RewardType.XCoins);
            List<UserReward> firstLine = new List<UserReward>();
            List<UserReward> secondLine = new List<UserReward>();

            // With exactly two soft rewards they fill the first row alone and every other reward
            // goes to the second row.
            if (softRewards.Count == 2)
            {
                firstLine.AddRange(softRewards);
                secondLine = _rewards.FindAll(e => e.Type != RewardType.Gems && e.Type != RewardType.XCoins);
            }
            else
            {
                // Otherwise the first row gets half the rewards rounded up, at most three, or all
                // of them when there are two or fewer; for 5 rewards Ceiling(2.5) gives 3, for 7
                // Ceiling(3.5) gives 4 which is capped to 3. With any soft reward present it is
                // capped at 2, so 1 soft plus 4 others puts 2 on the first row and 3 on the
                // second.
                int firstLineCount = _rewards.Count > 2 ? Math.Min(3, (int)System.Math.Ceiling(_rewards.Count / 2f)) : _rewards.Count;
                if (softRewards.Count > 0)
                {
                    firstLineCount = Math.Min(2, firstLineCount);
                }

                // GetRange on the reordered list keeps the split contiguous; the second range
                // takes everything from firstLineCount to the end.
                firstLine = _rewards.GetRange(0, firstLineCount);
                secondLine = _rewards.GetRange(firstLineCount, _rewards.Count - firstLineCount);
            }
                
            _firstLineRewards.UpdateView(firstLine);
            _secondLineRewards.UpdateView(secondLine);

            // Two soft rewards get wider 280 cells on the first row and the grid is raised to y
            // 25; with none, the first row copies the second row's width. Every branch sets the
            // row height to 150.
            if (softRewards.Count == 2)
            {
                _firstLineRewards.CellWidth = 280;
                _rewardsGrid.cellHeight = 150;
                _rewardsGrid.transform.localPosition = new Vector3(
                    _rewardsGrid.transform.localPosition.x,
                    25f,
                    _rewardsGrid.transform.localPosition.z);
            }
            else if (softRewards.Count == 0)
            {
                _firstLineRewards.CellWidth = _secondLineRewards.CellWidth;
                _rewardsGrid.cellHeight = 150;
            }
            else
            {
                _rewardsGrid.cellHeight = 150;
            }

            // A second row longer than three narrows its cells to 150 so the extra rewards fit.
            if (secondLine.Count > 3)
            {
                _secondLineRewards.CellWidth = 150;
            }

            _rewardsGrid.Reposition();
        }

        /// <summary>
        /// Each found reward is moved to index 0, so later moves land in front of earlier ones: the
        /// final order is XCoins, Gems, Energy, then the rest in their original order. Find moves
        /// only the first reward of each type.
        /// </summary>
        private void UpdateRewardsOrder()
        {
            var energyReward = _rewards.Find(e => e.Type == RewardType.Energy);
            if (energyReward != null)
            {
                _rewards.Remove(energyReward);
                _rewards.Insert(0, energyReward);
            }

            var gemsReward = _rewards.Find(e => e.Type == RewardType.Gems);
            if (gemsReward != null)
            {
                _rewards.Remove(gemsReward);
                _rewards.Insert(0, gemsReward);
            }

            var xCoinsReward = _rewards.Find(e => e.Type == RewardType.XCoins);
            if (xCoinsReward != null)
            {
                _rewards.Remove(xCoinsReward);
                _rewards.Insert(0, xCoinsReward);
            }
        }
    }
}
