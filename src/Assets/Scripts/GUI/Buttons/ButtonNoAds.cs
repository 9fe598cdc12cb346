using UnityEngine;

namespace Assets.Scripts.GUI.Buttons
{
    /// <summary>
    /// The map's no-ads button. The no-ads offer pops out of its icon: the button plays its show
    /// animation while the offer comes out and its hide animation when the offer goes back.
    /// </summary>
    public class ButtonNoAds : MonoBehaviour
    {
        private const string AnimationButtonNoAdsShow = "No_ads_button_show";
        private const string AnimationButtonNoAdsHide = "No_ads_button_hide";

        [SerializeField]
        private GameObject _icon;

        public GameObject GetIcon()
        {
            return _icon;
        }

        public void PlayAnimationShow()
        {
            GetComponent<Animation>().Play(AnimationButtonNoAdsShow);
        }

        public void PlayAnimationHide()
        {
            GetComponent<Animation>().Play(AnimationButtonNoAdsHide);
        }
    }
}
