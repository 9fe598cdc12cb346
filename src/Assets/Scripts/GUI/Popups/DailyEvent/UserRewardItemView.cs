/*
 * Unity component that exposes its Inspector-assigned reward icon sprite and label as read-only
 * references for other code to fill in, and shows or hides its own GameObject.
 */
using UnityEngine;

namespace Assets.Scripts.GUI.Popups.DailyEvent
{
    class UserRewardItemView : MonoBehaviour
	{
        [SerializeField] private UISprite _rewardIcon;
        [SerializeField] private UILabel _rewardLabel;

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

        /// <summary>
        /// Deactivating the GameObject also hides all its children.
        /// </summary>
        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }    
	}
}
