/*
 * Read-only holder for a reward's label, icon and LevelRewardType, all assigned in the Unity
 * inspector; the fields are protected so subclasses can use them directly.
 */
using UnityEngine;

namespace Assets.Scripts.GUI.Popups.FinishLevel
{
    internal class RewardView : MonoBehaviour
    {
        [SerializeField]
        protected UILabel _rewardLabel;

        [SerializeField]
        protected UISprite _rewardIcon;

        [SerializeField]
        protected LevelRewardType _type;

        public UILabel RewardLabel
        {
            get
            {
                return _rewardLabel;
            }
        }

        public UISprite RewardIcon
        {
            get
            {
                return _rewardIcon;
            }
        }

        public LevelRewardType Type
        {
            get
            {
                return _type;
            }
        }
    }
}
