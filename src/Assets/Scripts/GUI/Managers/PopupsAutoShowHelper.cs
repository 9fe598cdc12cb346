using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.GUI.Managers
{
    /// <summary>
    /// Spaces out what the game shows by itself, unasked: the auto popups (rate it, share, join
    /// Facebook) and the full-screen ads. After one of them, CanShowPopup is false for a while,
    /// so the player never gets two in a row.
    /// </summary>
    public class PopupsAutoShowHelper
    {
        #region Constants

        /// <summary>
        /// Seconds after an auto popup or a full-screen ad before the next may show.
        /// </summary>
        private const float MinSecondsBetweenShows = 60f;

        #endregion

        #region Fields

        private float? _lastShowTime;

        #endregion

        #region singleton realization

        private PopupsAutoShowHelper()
        {
        }

        private static PopupsAutoShowHelper _instance;

        public static PopupsAutoShowHelper Instance
        {
            get { return _instance ?? (_instance = new PopupsAutoShowHelper()); }
        }

        #endregion singleton realization

        #region Public methods

        public bool CanShowPopup()
        {
            return _lastShowTime == null || Time.realtimeSinceStartup - _lastShowTime.Value >= MinSecondsBetweenShows;
        }

        public void RegisterPopup(UIElementType type)
        {
            DebugLogger.Log("Auto popup shown: " + type);
            _lastShowTime = Time.realtimeSinceStartup;
        }

        public void RegisterFullScreenAdsShow()
        {
            _lastShowTime = Time.realtimeSinceStartup;
        }

        #endregion
    }
}
