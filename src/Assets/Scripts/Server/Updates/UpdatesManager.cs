using System;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.Settings.Application;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Server.Updates
{
    /// <summary>
    /// Asks the server whether a newer version of the game is out and offers it once per launch
    /// through the updates popup; a critical update cannot be dismissed.
    /// </summary>
    public class UpdatesManager : UnitySingleton<UpdatesManager>
    {
        #region Fields

        private bool _isUpdateShown;

        #endregion

        #region Events

        /// <summary>
        /// Raised when the server's answer is in.
        /// </summary>
        public event Action Updated;

        #endregion

        #region Properties

        /// <summary>
        /// The server names a version newer than this one, and it has not been offered yet.
        /// </summary>
        public bool IsUpdateAvailable { get; private set; }

        public bool IsCriticalUpdate { get; private set; }

        #endregion

        #region Public functions

        public void Initialize()
        {
            IsUpdateAvailable = false;
            IsCriticalUpdate = false;
        }

        public void CheckUpdates()
        {
            var request = new UpdatesRequest(AppSettings.AppVersion, this);
            request.Completed += UpdatesRequest_Completed;
            request.RunAsync();
        }

        public void ShowUpdate()
        {
            _isUpdateShown = true;
            IsUpdateAvailable = false;
            var popup = UIManager.Instance.CreateNewUIElement<PopupUpdates>(UIElementType.PopupUpdates);
            popup.Initialize(IsCriticalUpdate);
        }

        #endregion

        #region Event handlers

        private void UpdatesRequest_Completed(object sender, UpdatesRequestData e)
        {
            Version newest;
            IsUpdateAvailable = !_isUpdateShown && Version.TryParse(e.Version, out newest) && newest > new Version(AppSettings.AppVersion);
            IsCriticalUpdate = IsUpdateAvailable && e.IsCritical;

            var handler = Updated;
            if (handler != null) handler();
        }

        #endregion
    }
}
