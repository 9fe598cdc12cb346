using System;
using System.Collections.Generic;
using Assets.Scripts.Configuration;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server.Requests;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Server
{
    /// <summary>
    /// The game server session: signs in with the social network's access token, keeps the user,
    /// the token and the session cookie between launches, and merges the level progress with the
    /// server after signing in and after every new level result.
    /// </summary>
    public class ServerTools : UnitySingleton<ServerTools>
    {
        #region Fields

        private const string JsonUser = "user";
        private const string JsonToken = "token";
        private const string JsonCookie = "cookie";
        private const string JsonAnonymousId = "anonymous_id";

        /// <summary>
        /// Gems given once, for the first sign-in ever; the settings and Facebook popups show it.
        /// </summary>
        private const int FirstLoginReward = 100;

        private bool _isAuthorizing;
        private bool _isSynchronizing;

        #endregion

        #region Events

        /// <summary>
        /// Raised when the player signs in (before the progress is merged) and when they sign out.
        /// </summary>
        public event Action LoginStateChanged;

        /// <summary>
        /// Raised after the server's progress has been merged into the local one.
        /// </summary>
        public event Action ProgressSynchronized;

        public event Action AuthorizationStarted;

        /// <summary>
        /// Raised when a sign-in ends, whether it worked or not; IsLogged tells which.
        /// </summary>
        public event Action AuthorizationCompleted;

        #endregion

        #region Properties

        /// <summary>
        /// The signed-in user; while signed out, a user with no id and no name.
        /// </summary>
        public UserData User { get; private set; }

        public string AccessToken { get; private set; }

        /// <summary>
        /// The session cookie ("sid=..."), sent with every request while signed in.
        /// </summary>
        public string ServerCookie { get; private set; }

        /// <summary>
        /// The id the server gave this device, the player's id while not signed in.
        /// </summary>
        public string AnonymousId { get; private set; }

        public bool IsLogged
        {
            get { return !string.IsNullOrEmpty(ServerCookie); }
        }

        public bool IsCalvevelDeviceIdReceived
        {
            get { return !string.IsNullOrEmpty(AnonymousId); }
        }

        /// <summary>
        /// True once any sign-in has worked on this device, even after signing out.
        /// </summary>
        public bool FirstLoginHappened
        {
            get { return PlayerPrefs.GetInt(PlayerPrefsKeys.FirstLoginHappened, 0) == 1; }
        }

        #endregion

        #region Unity

        protected override void LateAwake()
        {
            User = new UserData();
            Load();
            LevelsStorage.Instance.LevelProgressUpdated += LevelsStorage_LevelProgressUpdated;
        }

        private void OnDestroy()
        {
            LevelsStorage.Instance.LevelProgressUpdated -= LevelsStorage_LevelProgressUpdated;
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Signs in with the access token; a sign-in already running makes this do nothing.
        /// </summary>
        public void Login(string token)
        {
            if (_isAuthorizing)
            {
                return;
            }
            _isAuthorizing = true;
            AccessToken = token;
            OnAuthorizationStarted();

            var request = new LoginRequest(this);
            request.Completed += LoginRequest_Completed;
            request.Error += LoginRequest_Error;
            request.RunAsync();
        }

        public void Logout()
        {
            ServerCookie = null;
            AccessToken = null;
            User = new UserData();
            Save();
            OnLoginStateChanged();
        }

        /// <summary>
        /// Asks the server for this device's id, which becomes AnonymousId.
        /// </summary>
        public void ReceiveCalvevelDeviceId()
        {
            var request = new DeviceIdRequest(this);
            request.Completed += DeviceIdRequest_Completed;
            request.RunAsync();
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Sends every finished level; the server keeps the best of each and answers with all it
        /// keeps, and a level that the server has better is stored here.
        /// </summary>
        private void SynchronizeProgress()
        {
            _isSynchronizing = true;
            var levels = new Dictionary<int, LevelProgress>();
            for (var i = 0; i <= LevelsStorage.Instance.MaxOpenedLevel; i++)
            {
                var progress = LevelsStorage.Instance.LevelsProgress[i];
                if (progress.IsFinished)
                {
                    levels.Add(i, progress);
                }
            }

            var request = new ProgressRequest(levels, this);
            request.Completed += ProgressRequest_Completed;
            request.Error += ProgressRequest_Error;
            request.RunAsync();
        }

        private void CompleteAuthorization()
        {
            if (!_isAuthorizing)
            {
                return;
            }
            _isAuthorizing = false;
            OnAuthorizationCompleted();
        }

        private void Load()
        {
            if (!PlayerPrefs.HasKey(PlayerPrefsKeys.ServerToolsStorageKey))
            {
                return;
            }
            var data = new JSONObject(PlayerPrefs.GetString(PlayerPrefsKeys.ServerToolsStorageKey));
            User.InitFromJSON(data[JsonUser]);
            AccessToken = data[JsonToken].str;
            ServerCookie = data[JsonCookie].str;
            AnonymousId = data[JsonAnonymousId].str;
        }

        private void Save()
        {
            var data = new JSONObject();
            data.AddField(JsonUser, User.ConvertToJSON());
            data.AddField(JsonToken, AccessToken);
            data.AddField(JsonCookie, ServerCookie);
            data.AddField(JsonAnonymousId, AnonymousId);
            PlayerPrefs.SetString(PlayerPrefsKeys.ServerToolsStorageKey, data.ToString());
            PlayerPrefs.Save();
        }

        #endregion

        #region Event handlers

        private void LoginRequest_Completed(object sender, LoginRequestResult e)
        {
            User = e.User;
            ServerCookie = e.Cookie;
            Save();

            if (!FirstLoginHappened)
            {
                PlayerPrefs.SetInt(PlayerPrefsKeys.FirstLoginHappened, 1);
                PlayerPrefs.Save();
                UserStorage.Instance.ModifyGemValue(FirstLoginReward);
            }

            OnLoginStateChanged();
            SynchronizeProgress();
        }

        private void LoginRequest_Error(object sender, EventArgs e)
        {
            CompleteAuthorization();
        }

        private void ProgressRequest_Completed(object sender, ProgressRequestData e)
        {
            // In level order, so that each stored level opens the next one before it is reached.
            foreach (var level in e.Levels)
            {
                if (level.Key > LevelsStorage.Instance.MaxOpenedLevel)
                {
                    break;
                }
                if (level.Value.Score > LevelsStorage.Instance.LevelsProgress[level.Key].Score)
                {
                    LevelsStorage.Instance.UpdateLevelProgress(level.Key, level.Value);
                }
            }
            _isSynchronizing = false;

            OnProgressSynchronized();
            CompleteAuthorization();
        }

        private void ProgressRequest_Error(object sender, EventArgs e)
        {
            _isSynchronizing = false;
            CompleteAuthorization();
        }

        private void DeviceIdRequest_Completed(object sender, EventArgsGeneric<string> e)
        {
            AnonymousId = e.SomeObject;
            Save();
        }

        /// <summary>
        /// A new result is sent at once while signed in; levels stored by a merge are not sent back.
        /// </summary>
        private void LevelsStorage_LevelProgressUpdated(LevelProgressUpdateArgs args)
        {
            if (IsLogged && !_isSynchronizing)
            {
                SynchronizeProgress();
            }
        }

        #endregion

        #region Event invocators

        protected virtual void OnLoginStateChanged()
        {
            var handler = LoginStateChanged;
            if (handler != null) handler();
        }

        protected virtual void OnProgressSynchronized()
        {
            var handler = ProgressSynchronized;
            if (handler != null) handler();
        }

        protected virtual void OnAuthorizationStarted()
        {
            var handler = AuthorizationStarted;
            if (handler != null) handler();
        }

        protected virtual void OnAuthorizationCompleted()
        {
            var handler = AuthorizationCompleted;
            if (handler != null) handler();
        }

        #endregion
    }
}
