/*
 * Lays out one row of daily event rewards in a grid, filling its fixed set of reward views in list
 * order and hiding the rest; setting CellWidth relays the row out at once.
 */
using System.Collections.Generic;
using Assets.Scripts.Server.UserRewards;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups.DailyEvent
{
    internal class DailyEventRewardsLine : MonoBehaviour
    {
        [SerializeField]
        private UIGrid _uiGrid;

        [SerializeField]
        private UserRewardView[] _rewardsViews;

        /// <summary>
        /// The setter repositions straight away, so a new width takes effect without a separate
        /// Reposition call.
        /// </summary>
        public float CellWidth
        {
            get
            {
                return _uiGrid.cellWidth;
            }
            set
            {
                _uiGrid.cellWidth = value;
                _uiGrid.Reposition();
            }
        }
  
        public void UpdateView(List<UserReward> rewards)
        {
            // An empty list hides the whole grid and returns; nothing in this method turns the
            // grid back on.
            if (rewards.Count == 0)
            {
                _uiGrid.gameObject.SetActive(false);
                return;
            }

            foreach (UserRewardView rewardView in _rewardsViews)
            {
                rewardView.gameObject.SetActive(false);
            }

            // Rewards beyond the number of views are not shown: five rewards with four views fill
            // only the first four.
            for (int i = 0; i < rewards.Count && i < _rewardsViews.Length; i++)
            {
                _rewardsViews[i].gameObject.SetActive(true);
                _rewardsViews[i].Initialize(rewards[i]);
            }
        }
    }
}
