using System;
using System.IO;
using System.Text;
using Assets.Scripts.Configuration;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Server.Requests;
using Assets.Scripts.Shared;
using UnityEngine;
using File = Assets.Scripts.Engine.UserFileSystem.File;

namespace Assets.Scripts.Server.Levels
{
    /// <summary>
    /// Downloads the levels changed on the server into the user's data folder, where LevelLoader
    /// finds them before the bundled ones, has the map read their target types again, and keeps
    /// the version of the last complete update.
    /// </summary>
    public class LevelsUpdater : UnitySingleton<LevelsUpdater>
    {
        #region Fields

        /// <summary>
        /// A downloaded level's file in the user's data folder; the argument is the level's file
        /// number, one more than its level number.
        /// </summary>
        public const string ServerLevelPathTemplate = "ServerLevels/lt_{0}.txt";

        /// <summary>
        /// The level types shipped with the game (a resource path).
        /// </summary>
        public const string ResLevelPathTypeTemplate = "LevelsXML/LevelTypes";

        private int _version;
        private int _downloadsLeft;
        private int _updatingVersion;

        #endregion

        #region Events

        /// <summary>
        /// Raised with the level number of each level downloaded.
        /// </summary>
        public event Action<int> Updated;

        #endregion

        #region Properties

        /// <summary>
        /// The level types as last read, with the downloaded levels' types.
        /// </summary>
        public static string CacheLevelPathTypeTemplate
        {
            get { return Path.Combine(UnityEngine.Application.persistentDataPath, "LevelsCache", "LevelTypes.xml"); }
        }

        /// <summary>
        /// Where a rebuild of the level types writes the file that ships with the game.
        /// </summary>
        public static string BuildLevelPathTypeTemplate
        {
            get { return Path.Combine(UnityEngine.Application.dataPath, "Resources", ResLevelPathTypeTemplate + ".xml"); }
        }

        #endregion

        #region Public functions

        public void Initialize()
        {
            _version = PlayerPrefs.GetInt(PlayerPrefsKeys.LastLevelsUpdateVersion, 0);
        }

        /// <summary>
        /// Asks for the levels changed since the last complete update and downloads them; does
        /// nothing while an update runs.
        /// </summary>
        public void UpdateLevels()
        {
            if (_downloadsLeft > 0)
            {
                return;
            }
            var request = new LevelsRequest(_version, this);
            request.Completed += LevelsRequest_Completed;
            request.RunAsync();
        }

        #endregion

        #region Event handlers

        private void LevelsRequest_Completed(object sender, LevelsRequestData e)
        {
            _updatingVersion = e.Version;
            _downloadsLeft = e.Levels.Count;
            if (_downloadsLeft == 0)
            {
                SaveVersion();
            }
            foreach (var level in e.Levels)
            {
                var levelNumber = level.Key;
                var request = new ContentRequest(level.Value, this);
                request.Completed += (o, result) => LevelDownloaded(levelNumber, result.Content);
                // A failed download leaves the version as it was, so the next update asks again.
                request.Error += (o, args) => _downloadsLeft = 0;
                request.RunAsync();
            }
        }

        private void LevelDownloaded(int levelNumber, string content)
        {
            var path = string.Format(ServerLevelPathTemplate, levelNumber + 1);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(UnityEngine.Application.persistentDataPath, path)));
            File.WriteAllBytes(path, Encoding.UTF8.GetBytes(content));
            DebugLogger.Log("LevelsUpdater: level " + levelNumber + " downloaded");
            LevelsStorage.Instance.UpdateLevelType(levelNumber);

            var handler = Updated;
            if (handler != null) handler(levelNumber);

            _downloadsLeft--;
            if (_downloadsLeft == 0)
            {
                SaveVersion();
            }
        }

        private void SaveVersion()
        {
            _version = _updatingVersion;
            PlayerPrefs.SetInt(PlayerPrefsKeys.LastLevelsUpdateVersion, _version);
            PlayerPrefs.Save();
        }

        #endregion
    }
}
