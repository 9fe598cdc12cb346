/*
 * Displays a single reward by switching on the one item view that matches its type and filling its
 * label. All four item views are hidden first, so a reused instance shows only the current reward.
 * Gems and xcoins get a "+" prefix and also switch on their parent object; energy and boosts show
 * the bare amount. Any other RewardType is treated as a boost whose icon name comes from
 * BoostsHelper and Strings.
 */
using Assets.Scripts.Boosts;
using Assets.Scripts.Configuration;
using Assets.Scripts.Server.UserRewards;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups.DailyEvent
{
    internal class UserRewardView : MonoBehaviour
    {
        [SerializeField]
        private UserRewardItemView _gemsRewardView;

        [SerializeField]
        private UserRewardItemView _xcoinsRewardView;

        [SerializeField]
        private UserRewardItemView _energyRewardView;

        [SerializeField]
        private UserRewardItemView _boostRewardView;
        
        public void Initialize(UserReward reward)
        {
            // Resetting every view first means switching a view from one reward type to another
            // leaves no stale item visible.
            _gemsRewardView.SetActive(false);
            _xcoinsRewardView.SetActive(false);
            _energyRewardView.SetActive(false);
            _boostRewardView.SetActive(false);

            switch (reward.Type)
            {
                case RewardType.Gems:
                    _gemsRewardView.RewardLabel.text = string.Format("+{0}", Helper.ToCommaString(reward.Amount));
                    _gemsRewardView.SetActive(true);
                    // Also switches on the parent object, so the amount is visible even if that
                    // container had been turned off.
                    _gemsRewardView.transform.parent.gameObject.SetActive(true);
                    break;
                case RewardType.XCoins:
                    _xcoinsRewardView.RewardLabel.text = string.Format("+{0}", Helper.ToCommaString(reward.Amount));
                    _xcoinsRewardView.SetActive(true);
                    _xcoinsRewardView.transform.parent.gameObject.SetActive(true);
                    break;
                case RewardType.Energy:
                    _energyRewardView.RewardLabel.text = string.Format("{0}", Helper.ToCommaString(reward.Amount));
                    _energyRewardView.SetActive(true);
                    break;
                // Covers every RewardType except the three above; the reward type is mapped to a
                // boost type to pick the icon sprite.
                default:
                    _boostRewardView.RewardIcon.spriteName = Strings.GetBoostIconName(BoostsHelper.GetBoostType(reward.Type));
                    _boostRewardView.RewardLabel.text = string.Format("{0}", Helper.ToCommaString(reward.Amount));
                    _boostRewardView.SetActive(true);
                    break;
            }
        }
    }
}
