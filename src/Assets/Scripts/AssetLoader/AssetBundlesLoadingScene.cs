using System;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.Navigation.Scenes;
using Assets.Scripts.Server;
using Assets.Scripts.Shared;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.AssetLoader
{
    /// <summary>
    /// Entry of the first scene, before the map: downloads the asset bundles, or takes their stored
    /// copies, with the loading popup showing the progress, then goes on to the map whether the
    /// download completed or failed. The map's launch (Bootstraper) starts the services that read
    /// the bundles, so it has to wait for them here.
    /// </summary>
    public class AssetBundlesLoadingScene : MonoBehaviour
    {
        #region Constants

        public const string SceneName = "Loading";

        #endregion

        #region Fields

        private PopupLoadingAssetsBundle _popup;

        #endregion

        #region Unity methods

        private void Start()
        {
            // The bundles' address is in the server settings, which the map's launch reads again.
            ServerConstants.Load();

            _popup = UIManager.Instance.CreateNewUIElement<PopupLoadingAssetsBundle>(UIElementType.PopupLoadingAssetsBundle);
            AssetBundleLoader.Instance.DownloadComplete += OnDownloadComplete;
            AssetBundleLoader.Instance.DownloadFail += OnDownloadFail;
            AssetBundleLoader.Instance.DownloadAssets();
        }

        #endregion

        #region Private methods

        private void OnDownloadComplete()
        {
            DebugLogger.Log("Asset bundles loaded");
            GoToMap();
        }

        private void OnDownloadFail(String error)
        {
            DebugLogger.LogWarning("Asset bundles not loaded: " + error);
            GoToMap();
        }

        private void GoToMap()
        {
            AssetBundleLoader.Instance.DownloadComplete -= OnDownloadComplete;
            AssetBundleLoader.Instance.DownloadFail -= OnDownloadFail;
            _popup.Close();
            SceneManager.LoadScene(SceneType.Map.ToString());
        }

        #endregion
    }
}
