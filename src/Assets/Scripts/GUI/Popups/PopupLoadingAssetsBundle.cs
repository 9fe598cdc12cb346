using Assets.Scripts.AssetLoader;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Game.Managers.LocalizationManagerData;
using UnityEngine;

namespace Assets.Scripts.GUI.Popups
{
    /// <summary>
    /// Shown at launch while the asset bundles download: what is happening and the part done so
    /// far. It has no close button and no sound of its own, as the sounds are in the bundles; the
    /// loading step closes it when the download ends.
    /// </summary>
    internal class PopupLoadingAssetsBundle : PopupBase
    {
        #region Inspector variables

        [SerializeField] private UILabel _labelTitle;
        [SerializeField] private UILabel _labelDescription;
        [SerializeField] private UILabel _labelProgress;

        #endregion

        protected override void GetText()
        {
            _labelTitle.text = LocalizationManager.Instance.GetTextValue(LocalizationKeys.KeyPopupLoadingAssetsBundleTitle);
            _labelDescription.text = LocalizationManager.Instance.GetTextValue(LocalizationKeys.KeyPopupLoadingAssetsBundleDescription);
        }

        protected override void InitUIHandlers()
        {
            base.InitUIHandlers();
            AssetBundleLoader.Instance.DownloadProgressUpdate += ShowProgress;
            ShowProgress(0);
        }

        protected override void FillUIElementsInfo()
        {
        }

        public override void Close()
        {
            AssetBundleLoader.Instance.DownloadProgressUpdate -= ShowProgress;
            CloseWithoutEventRaising();
        }

        private void ShowProgress(int progress)
        {
            _labelProgress.text = string.Format("{0} {1}%", LocalizationManager.Instance.GetTextValue(LocalizationKeys.KeyPopupLoadingAssetsBundleProgress), progress);
        }
    }
}
