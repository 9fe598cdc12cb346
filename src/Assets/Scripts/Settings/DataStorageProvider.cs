using System.IO;
using System.Text;
using UnityEngine;
using Directory = Assets.Scripts.Engine.UserFileSystem.Directory;
using File = Assets.Scripts.Engine.UserFileSystem.File;

namespace Assets.Scripts.Settings
{
    /// <summary>
    /// Base of a behaviour whose state is kept as JSON in a file of the user's data folder:
    /// Initialize reads the state back, Save writes it, creating the file's folder.
    /// </summary>
    public abstract class DataStorageProvider : MonoBehaviour
    {
        protected abstract string StorageFilePath { get; }

        protected abstract JSONObject GetState();

        protected abstract void RestoreState(JSONObject data);

        /// <summary>
        /// With no file yet the state stays as it is.
        /// </summary>
        public void Initialize()
        {
            if (File.Exists(StorageFilePath))
            {
                RestoreState(new JSONObject(File.ReadAllText(StorageFilePath)));
            }
        }

        public void Save()
        {
            var folder = Path.GetDirectoryName(StorageFilePath);
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            File.WriteAllBytes(StorageFilePath, Encoding.UTF8.GetBytes(GetState().ToString()));
        }
    }
}
