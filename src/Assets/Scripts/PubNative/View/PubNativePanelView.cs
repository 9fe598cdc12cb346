/*
 * Shows one ad as a panel with title, icon, star rating and a download button, and keeps every
 * element hidden until an ad with a loaded icon arrives. The base view drives Initialize,
 * UpdateView and Destroy, and UpdateView reports whether anything was shown. A click on the
 * button, a click on the object itself or a mouse press all go to OpenAd.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.PubNative.View {
    class PubNativePanelView : PubNativeBaseView {

        [SerializeField]
        private UILabel _appName;
        [SerializeField]
        private UITexture _iconView;
        [SerializeField]
        private UISlider[] _stars;
        [SerializeField]
        private UIButton _downloadButton;
        [SerializeField]
        private GameObject _background;

        /// <summary>
        /// Hides everything first, so the panel stays blank until UpdateView gets an ad with an
        /// icon. Destroy removes the same click handler that is added here.
        /// </summary>
        protected override void Initialize() {
            SetVisible(false);
            base.Initialize();
            EventDelegate.Add(_downloadButton.onClick, DownloadButtonClick);
        }

        protected override bool UpdateView(PubNativeAds ads) {
            // An ad without a loaded icon hides the whole panel and returns false, even if its
            // other data is present.
            if (ads.Icon != null) {
                SetVisible(true);
                _iconView.mainTexture = ads.Icon;
                _appName.text = ads.Data.title;
                // When the nested app_details block exists, its rating is used and the top-level
                // store_rating is ignored, even if that one is set.
                var storeRating = ads.Data.app_details != null ? (double?)ads.Data.app_details.store_rating : ads.Data.store_rating;
                if (storeRating != null) {
                    SetVisibleStars(true);
                    DisplayRating(storeRating.Value);
                } else {
                    SetVisibleStars(false);
                }
                return true;
            }
            SetVisible(false);
            return false;
        }

        private void SetVisible(bool value) {
            _appName.gameObject.SetActive(value);
            _iconView.gameObject.SetActive(value);
            _downloadButton.gameObject.SetActive(value);
            _background.gameObject.SetActive(value);
            SetVisibleStars(value);
        }

        private void SetVisibleStars(bool value) {
            foreach (var star in _stars) {
                star.gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// Fills the stars from left to right: full before the integer part, partial at it, empty
        /// after it. For example, 3.5 with five stars gives 1, 1, 1, 0.5, 0, and any rating at or
        /// above the star count fills every star.
        /// </summary>
        private void DisplayRating(double rating) {
            var prefixIndex = (int)Math.Truncate(rating);
            for (var i = 0; i < _stars.Length; i++) {
                _stars[i].value = i < prefixIndex ? 1 : i == prefixIndex ? (float)(rating - prefixIndex) : 0;
            }
        }

        private void DownloadButtonClick() {
            OpenAd();
        }

        private void OnClick() {
            OpenAd();
        }

        private void OnMouseDown() {
            OpenAd();
        }

        protected override void Destroy() {
            base.Destroy();
            EventDelegate.Remove(_downloadButton.onClick, DownloadButtonClick);
        }

        public void Hide() {
            gameObject.SetActive(false);
        }
    }
}
