using System;
using Assets.Scripts.Configuration;
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Storage;
using UnityEngine;

namespace Assets.Scripts.Progress.User
{
    /// <summary>
    /// Counts the player's total play time over all sessions, kept in the user file.
    /// </summary>
    public class ManagerUserTime : UnitySingleton<ManagerUserTime>
    {
        #region Constants

        /// <summary>
        /// Players who have played this long in total count as having a long total session.
        /// </summary>
        private const float LongTotalSessionSeconds = 60 * 60;

        #endregion

        #region Fields

        /// <summary>
        /// Play time of the earlier sessions, in seconds.
        /// </summary>
        private float _storedPlayTime;

        /// <summary>
        /// Time.realtimeSinceStartup when this session began.
        /// </summary>
        private float _sessionStart;

        #endregion

        #region Public Methods

        /// <summary>
        /// Begins counting this session on top of the time stored.
        /// </summary>
        public void StartTime()
        {
            _storedPlayTime = UserFile.Current.GetFloat(PlayerPrefsKeys.UserPlayTime, 0f);
            _sessionStart = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// Total play time as hours:minutes:seconds, for example "12:05:09".
        /// </summary>
        public string GetUserPlayTimeFormat()
        {
            var playTime = TimeSpan.FromSeconds(GetPlayTime());
            return string.Format("{0:D2}:{1:D2}:{2:D2}", (int) playTime.TotalHours, playTime.Minutes, playTime.Seconds);
        }

        /// <summary>
        /// True once the total play time reaches an hour.
        /// </summary>
        public bool GetUserTotalSession()
        {
            return GetPlayTime() >= LongTotalSessionSeconds;
        }

        #endregion

        #region Private Methods

        private float GetPlayTime()
        {
            return _storedPlayTime + (Time.realtimeSinceStartup - _sessionStart);
        }

        /// <summary>
        /// The session's time is stored whenever the game goes to the background, so it is kept
        /// if the game is then closed.
        /// </summary>
        private void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                UserFile.Current.SetFloat(PlayerPrefsKeys.UserPlayTime, GetPlayTime());
                UserFile.Current.Save();
            }
        }

        #endregion
    }
}
