using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Assets.Scripts.Server.Friends;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Server.FacebookImageCacheManager
{
    /// <summary>
    /// Players' pictures: a picture asked for by key is given at once when it is kept already;
    /// otherwise it is loaded from its address, saved in the cache folder for later runs, and
    /// handed to the asker's callback and to TextureLoaded. A player's address is the picture url
    /// the game server gave with the friend list.
    /// </summary>
    public class FacebookImageCacheManager : UnitySingleton<FacebookImageCacheManager>
    {
        private const string CacheFolderName = "FacebookImageCache";

        /// <summary>
        /// Raised for each picture that finishes loading.
        /// </summary>
        public event Action<SavedTexture> TextureLoaded;

        private readonly Dictionary<string, SavedTexture> _savedTextures = new Dictionary<string, SavedTexture>();

        /// <summary>
        /// Callbacks of the pictures being loaded, by key; a key asked for again while it loads
        /// adds its callback here instead of loading twice.
        /// </summary>
        private readonly Dictionary<string, Action<Texture>> _loadingTextures = new Dictionary<string, Action<Texture>>();

        private static string CachePath
        {
            get { return Path.Combine(Application.persistentDataPath, CacheFolderName); }
        }

        /// <summary>
        /// Makes the cache folder; must run before a picture loads.
        /// </summary>
        public void Initialize()
        {
            Directory.CreateDirectory(CachePath);
        }

        public Texture GetOrAddTextureForKey(string facebookId)
        {
            return GetOrAddTextureForKey(facebookId, true, null);
        }

        /// <summary>
        /// The player's picture, or null while it is not kept; with loadIfMissing the picture is
        /// then loaded, when the friend list gives its address.
        /// </summary>
        public Texture GetOrAddTextureForKey(string facebookId, bool loadIfMissing, Action<Texture> onLoaded)
        {
            Friend friend = null;
            if (facebookId != null)
            {
                FriendsManager.Instance.GetAllFriends(true).TryGetValue(facebookId, out friend);
            }
            return GetOrAddTextureForURL(facebookId, friend != null ? friend.Url : null, loadIfMissing, onLoaded);
        }

        /// <summary>
        /// The picture kept under key, or null while it is not; with loadIfMissing it is then
        /// loaded from url.
        /// </summary>
        public Texture GetOrAddTextureForURL(string key, string url, bool loadIfMissing, Action<Texture> onLoaded)
        {
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }

            var savedTexture = GetSavedTexture(key);
            if (savedTexture != null)
            {
                return savedTexture.GetTexture();
            }

            if (!loadIfMissing || string.IsNullOrEmpty(url))
            {
                return null;
            }

            if (_loadingTextures.ContainsKey(key))
            {
                _loadingTextures[key] += onLoaded;
                return null;
            }

            _loadingTextures.Add(key, onLoaded);
            StartCoroutine(LoadTexture(key, url));
            return null;
        }

        private SavedTexture GetSavedTexture(string key)
        {
            SavedTexture savedTexture;
            if (!_savedTextures.TryGetValue(key, out savedTexture) && File.Exists(GetPath(key)))
            {
                savedTexture = new SavedTexture(key, GetPath(key));
                _savedTextures.Add(key, savedTexture);
            }
            return savedTexture;
        }

        private IEnumerator LoadTexture(string key, string url)
        {
            var www = new WWW(url);
            yield return www;

            var onLoaded = _loadingTextures[key];
            _loadingTextures.Remove(key);

            // A failed load leaves the key free, so a later ask tries again.
            if (!string.IsNullOrEmpty(www.error))
            {
                DebugLogger.Log("FacebookImageCacheManager: " + url + " failed: " + www.error);
                yield break;
            }

            File.WriteAllBytes(GetPath(key), www.bytes);
            var savedTexture = GetSavedTexture(key);

            if (onLoaded != null)
            {
                onLoaded(savedTexture.GetTexture());
            }
            if (TextureLoaded != null)
            {
                TextureLoaded(savedTexture);
            }
        }

        /// <summary>
        /// Files are named by the MD5 of the key, since names may hold any characters.
        /// </summary>
        private static string GetPath(string key)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
                return Path.Combine(CachePath, BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant() + ".png");
            }
        }
    }
}
