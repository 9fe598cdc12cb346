using System.Collections;
using PubNative;
using UnityEngine;

namespace Assets.Scripts.PubNative.View {
    /// <summary>
    /// The base of the native ad views. Show asks the service for an ad, loads its icon and hands
    /// the ad to UpdateView; with no ad, the view stays as Initialize left it. A click opens the
    /// ad's store page.
    /// </summary>
    public abstract class PubNativeBaseView : MonoBehaviour {

        private const string AppToken = "YOUR_PUBNATIVE_APP_TOKEN";

        private PubNativeAds _ads;

        private void Awake() {
            Initialize();
        }

        private void OnDestroy() {
            Destroy();
        }

        protected virtual void Initialize() {
        }

        protected virtual void Destroy() {
            StopAllCoroutines();
        }

        /// <summary>
        /// Shows the ad; false when it cannot be shown.
        /// </summary>
        protected abstract bool UpdateView(PubNativeAds ads);

        public void Show() {
            PubNativeRequest.RequestNativeAd(AppToken, OnAdLoaded, OnAdFailed);
        }

        protected void OpenAd() {
            if (_ads != null) {
                Application.OpenURL(_ads.Data.click_url);
            }
        }

        private void OnAdLoaded(NativeAdModel data) {
            StartCoroutine(LoadIcon(data));
        }

        private void OnAdFailed(string error) {
            Debug.Log("PubNative ad not loaded: " + error);
        }

        private IEnumerator LoadIcon(NativeAdModel data) {
            WWW iconRequest = new WWW(data.icon_url);
            yield return iconRequest;

            _ads = new PubNativeAds(data, iconRequest.error == null ? iconRequest.texture : null);
            UpdateView(_ads);
        }
    }
}
