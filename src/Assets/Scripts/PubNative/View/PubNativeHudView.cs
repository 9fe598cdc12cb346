using UnityEngine;

namespace Assets.Scripts.PubNative.View {
    /// <summary>
    /// The native ad shown in the game HUD on levels without dragons: the app's icon and name.
    /// Hidden until an ad with a loaded icon arrives; a click on it opens the ad.
    /// </summary>
    class PubNativeHudView : PubNativeBaseView {

        [SerializeField]
        private UILabel _appName;
        [SerializeField]
        private UITexture _iconView;

        protected override void Initialize() {
            SetVisible(false);
            base.Initialize();
        }

        protected override bool UpdateView(PubNativeAds ads) {
            SetVisible(ads.Icon != null);
            if (ads.Icon == null) {
                return false;
            }
            _iconView.mainTexture = ads.Icon;
            _appName.text = ads.Data.title;
            return true;
        }

        private void SetVisible(bool value) {
            _appName.gameObject.SetActive(value);
            _iconView.gameObject.SetActive(value);
        }

        private void OnClick() {
            OpenAd();
        }
    }
}
