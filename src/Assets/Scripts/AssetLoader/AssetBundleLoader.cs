/*
 * Downloads a fixed set of asset bundles one after another, each from the server or from a local
 * copy, and then answers lookups against the loaded bundles. LateAwake builds the bundle table and
 * flags each bundle whose local file and stored version already match. DownloadAssets puts the
 * cached bundles at the front of the queue, seeds the overall progress with their weights and
 * starts the chain. Each LoadBundle coroutine polls once a second and reports a combined
 * percentage. It saves any newly downloaded bundle with its version, then either starts the next
 * queued bundle or raises DownloadComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UserFileSystem = Assets.Scripts.Engine.UserFileSystem;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Server;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.AssetLoader
{
    public class AssetBundleLoader : UnitySingleton<AssetBundleLoader>
    {
        #region Фиелды

        /// <summary>
        /// Number of seconds a non-cached download may show no change in its own integer percentage
        /// before LoadBundle aborts it.
        /// </summary>
        private Single _loadingTimeoutSeconds = 60;
        /// <summary>
        /// Time of the last change in per-bundle progress. It is reset at the start of each bundle
        /// and on resume from pause, so that paused time does not count toward the timeout.
        /// </summary>
        private DateTime _progressChangedTime = DateTime.Now;
        
        public Action DownloadComplete;
        public Action<String> DownloadFail;
        public Action<Int32> DownloadProgressUpdate;
        /// <summary>
        /// The per-bundle percentage seen at the previous poll, used only for stall detection.
        /// </summary>
        private int _oldLoadingProgress;
        /// <summary>
        /// Fraction from 0 to 1 made of the summed AssetsSizeСoef weights of bundles that are
        /// cached or finished. The four weights in LateAwake add up to exactly 1.0, so a full run
        /// ends at 100 percent.
        /// </summary>
        private float _totalLoadingProgress;
		private AssetBundleData[] _assetBundlesData;
		/// <summary>
		/// Bundles still to be loaded. LoadBundle checks its count after each bundle to decide
		/// between continuing and completing.
		/// </summary>
		private Queue<AssetBundleData> _assetBundlesDownloadQueue;

        #endregion
        
        #region Свойства

        /// <summary>
        /// StopLoadingTimeTrack computes LoadingDuration only while this is true, which happens
        /// only when DownloadAssets found at least one uncached bundle.
        /// </summary>
        public Boolean LoadingTimeTracked;
        public DateTime LoadingStartTime { get; private set; }
        public Double LoadingDuration { get; private set; }

        private String ServerURL
        {
            get
            {
                return ServerConstants.AssetBundlesUrl;
            }
        }

        private String PlatformName
        {
            get
            {
                return "Android";
            }
        }

        #endregion

        #region LateAwake

		protected override void LateAwake()
		{
			base.LateAwake();

			//если количество ассетов меняется, необходимо поменять в локализации количество ассетов на бандл
			_assetBundlesData = new AssetBundleData[]
			{
				new AssetBundleData("SoundsAssetBundle.unity3d", 2, 0.27f),
				new AssetBundleData("GameObjectsAssetBundle.unity3d", 2, 0.15f),
				new AssetBundleData("BackgroundsAssetBundle.unity3d", 3, 0.4f),
				new AssetBundleData("AtlasesAssetBundle.unity3d", 3, 0.18f), 
			};

			foreach(var bundle in _assetBundlesData)
			{
				bundle.IsVersionCached = IsBundleCached(bundle);
			}

			_assetBundlesDownloadQueue = new Queue<AssetBundleData>();
		}

        #endregion

		#region Приватные методы

        private String GetAssetBundleUrl(AssetBundleData bundleData)
        {
			// The version is part of the URL, so each version has its own address. For example,
			// SoundsAssetBundle at version 2 resolves to
			// ServerURL/Android/Unity_5.3.2/2/SoundsAssetBundle.unity3d.
			return String.Format("{0}/{1}/Unity_5.3.2/{2}/{3}", ServerURL, PlatformName, bundleData.Version, bundleData.Name);
        }

        private String GetAssetBundleLocalPath(AssetBundleData bundleData)
        {
            // The local path carries no version. The file is overwritten in place, and its version
            // is tracked separately under the PlayerPrefs key built below.
            return String.Format("{0}/{1}/{2}", Application.persistentDataPath, ASSET_BUNDLES_FOLDER_NAME, bundleData.Name);
        }

        private String GetAssetBundlesLocalDirectory()
        {
            return String.Format("{0}/{1}", Application.persistentDataPath, ASSET_BUNDLES_FOLDER_NAME);
        }

        private String GetSavedBundleVersionKey(String bundleName)
        {
            // The bundle name keeps its extension, so SoundsAssetBundle.unity3d is stored under
            // SoundsAssetBundle.unity3dVersionKey.
            return String.Format("{0}VersionKey", bundleName);
        }

        /// <summary>
        /// Returns true only when the bundle directory exists, the bundle file exists and the
        /// stored version equals the expected one. A missing key reads as 0, which differs from
        /// every version in the table.
        /// </summary>
        private bool IsBundleCached(AssetBundleData bundleData)
        {
			const int VersionDefault = 0;

            string UserAssetBundlesDirectory = GetAssetBundlesLocalDirectory();

            if (UserFileSystem.Directory.Exists(UserAssetBundlesDirectory))
            {
                string assetBundlePath = GetAssetBundleLocalPath(bundleData);//имя файла

                if (UserFileSystem.File.Exists(assetBundlePath))
                {
					int versionDefaultValue = VersionDefault;

					int covertedBundleVersion = PlayerPrefs.GetInt(GetSavedBundleVersionKey(bundleData.Name), versionDefaultValue);

					if (covertedBundleVersion == bundleData.Version)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private void OnDownloadProgressUpdate(Int32 progress)
        {
            if (DownloadProgressUpdate != null)
            {
                DownloadProgressUpdate(progress);
            }
        }

        private void OnDownloadComplete()
        {
            // Duration is set before listeners run, so DownloadComplete handlers can read
            // LoadingDuration.
            StopLoadingTimeTrack();

            if (DownloadComplete != null)
            {
                DownloadComplete();
            }
        }

        private void OnDownloadFail(String error)
        {
            if (DownloadFail != null)
            {
                DownloadFail(error);
            }
        }

		#endregion

		#region Загрузка

		/// <summary>
		/// The local file is used as the source only when its stored version matches. A mismatched
		/// file is deleted and fetched again, and a missing file is fetched from the server. The
		/// result is saved to disk only when it came from the server.
		/// </summary>
		private IEnumerator LoadBundle<T>(AssetBundleData assetBundleData) where T : UnityEngine.Object
        {
			//CreateDirectory if not
            string assetBundlesDirecrory = this.GetAssetBundlesLocalDirectory();

			if (!UserFileSystem.Directory.Exists(assetBundlesDirecrory))
			{
				UserFileSystem.Directory.CreateDirectory(assetBundlesDirecrory);
			}
            
			//path
			string assetBundlePath = String.Format("{0}/{1}", assetBundlesDirecrory, assetBundleData.Name);
			string assetBundleUrl = GetAssetBundleUrl(assetBundleData);
			bool bundleExist = UserFileSystem.File.Exists(assetBundlePath);

			WWW download;

			//Source
			if (!bundleExist)
			{
				//from server
				download = new WWW(assetBundleUrl);
			}
			else
			{
				//from bundle
				int savedBundleVersion = PlayerPrefs.GetInt(GetSavedBundleVersionKey(assetBundleData.Name), 0);

				// A stale copy is removed before the new download so the later WriteAllBytes
				// replaces it cleanly.
				if (savedBundleVersion != assetBundleData.Version)
				{
					//delete if version mismatch and download new
					UserFileSystem.File.Delete(assetBundlePath);
					download = new WWW(assetBundleUrl);
				}
				else
				{
					//take from cache
                    assetBundleData.IsVersionCached = true;

					string bundleLocalPath = String.Format("file://{0}", GetAssetBundleLocalPath(assetBundleData));
					download = new WWW(bundleLocalPath);
				}
			}

			//Progress
            _oldLoadingProgress = 0;
            _progressChangedTime = DateTime.Now;
			// The screen is kept awake while loading. Both the stall exit and the normal path
			// restore the system setting before leaving.
			Screen.sleepTimeout = SleepTimeout.NeverSleep;

			while(download.isDone == false) 
			{
			    // A cached bundle's weight is already included in _totalLoadingProgress, so only
			    // the accumulated total is reported and stall detection is skipped.
			    if (assetBundleData.IsVersionCached)
			    {
                    OnDownloadProgressUpdate((int)(_totalLoadingProgress * 100));
			    }
			    else
			    {
                    int currentProgress = (int)(download.progress * 100);
			        // The bundle's progress is scaled by its weight. With Sounds and GameObjects
			        // cached (0.42) and Backgrounds (0.4) at 50 percent, the result is 42 + 50 ×
			        // 0.4 = 62.
			        int totalLoadingProgress = (int)(_totalLoadingProgress*100 + currentProgress*assetBundleData.AssetsSizeСoef);

			        // Once the bundle reports 100 percent, the total is capped so accumulated
			        // weights cannot push the reported value above 100.
			        if (currentProgress == 100)
			        {
                        totalLoadingProgress = Math.Min(totalLoadingProgress, 100);
			        }

			        OnDownloadProgressUpdate(totalLoadingProgress);
                   
                    // A stall means no change in the integer percentage. After
                    // _loadingTimeoutSeconds of that, the download is disposed and the coroutine
                    // ends without starting the next bundle, so DownloadComplete is not raised.
                    if (_oldLoadingProgress != currentProgress)
                    {
                        _oldLoadingProgress = currentProgress;
                        _progressChangedTime = DateTime.Now;
                    }
                    else
                    {
                        double secondsWithoutLoadingProgress = (DateTime.Now - _progressChangedTime).TotalSeconds;
                        if(secondsWithoutLoadingProgress >= _loadingTimeoutSeconds)
                        {
                            Screen.sleepTimeout = SleepTimeout.SystemSetting;
                            Debug.LogError("Internet disconnected");
                            OnDownloadFail(LocalizationManager.Instance.GetTextValue("KeyPopupLoadingAssetsBundleDownloadError"));
                            download.Dispose();
                            yield break;
                        }
                    }
			    }

                // Progress reporting and stall checks therefore run at one-second granularity.
                yield return new WaitForSeconds(1);
            }
			// WWW can be yielded on, so this resumes only once the request has fully finished.
			yield return download;

		    // A bundle's weight is added here for non-cached bundles only, because cached ones
		    // were counted in DownloadAssets. The weight is added even if the error check below
		    // then fails.
		    if (!assetBundleData.IsVersionCached)
		    {
                _totalLoadingProgress += assetBundleData.AssetsSizeСoef;
		    }

            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            // On error the chain stops and DownloadFail gets the WWW error text. Later bundles in
            // the queue are not loaded.
            if (download.error != null) 
			{
				Debug.LogError(download.error);
                OnDownloadFail(download.error);
				download.Dispose();
				yield break;
			}

			assetBundleData.Bundle = download.assetBundle;

			//Save if new
			if (!assetBundleData.IsVersionCached)
			{
			    // The bundle is marked cached so that BundleIsCached and any later run treat the
			    // saved copy as current.
			    assetBundleData.IsVersionCached = true; //в очереди мог был пропущен.


				string bundlePath = GetAssetBundleLocalPath(assetBundleData);
				// The file is written before the version key, so a stored version always refers to
				// bytes already on disk. PlayerPrefs.Save flushes the key immediately.
				UserFileSystem.File.WriteAllBytes(bundlePath, download.bytes);

				PlayerPrefs.SetInt(GetSavedBundleVersionKey(assetBundleData.Name), assetBundleData.Version);
				PlayerPrefs.Save();
			}

			download.Dispose();
			download = null;

			//Complete if last
			if (_assetBundlesDownloadQueue.Count == 0)
			{
				OnDownloadComplete();
			}
			else
			{
				DownloadNextAsset();
			}
		}

		#region трекинг времени загрузки

		private void StartLoadingTimeTrack()
		{
			LoadingTimeTracked = true;
			LoadingStartTime = DateTime.Now;
		}

		private void StopLoadingTimeTrack()
		{
			if (LoadingTimeTracked)
			{
				LoadingDuration = (DateTime.Now - LoadingStartTime).TotalSeconds;
			}
		}

		#endregion

		#endregion

		#region Публичные методы

		/// <summary>
		/// Cached bundles go first in the queue and their weights seed the total. If Sounds (0.27)
		/// and Atlases (0.18) are cached, progress starts at 45 and the order is Sounds, Atlases,
		/// GameObjects, Backgrounds.
		/// </summary>
		public void DownloadAssets()
		{
            if (!BundleIsCached())
            {
                StartLoadingTimeTrack();    
            }


			var bundlesWithCache = Array.FindAll(_assetBundlesData, e => e.IsVersionCached);
			var bundlesWithNoCache = Array.FindAll(_assetBundlesData, e => e.IsVersionCached == false);

		    _totalLoadingProgress = 0;
            foreach (var bundle in bundlesWithCache)
            {
                _totalLoadingProgress += bundle.AssetsSizeСoef;
            }

            var bundles = new List<AssetBundleData>(bundlesWithCache);
			bundles.AddRange(bundlesWithNoCache);
			_assetBundlesDownloadQueue = new Queue<AssetBundleData>(bundles);
			
			DownloadNextAsset();
		}

		/// <summary>
		/// Expects a non-empty queue, because Queue.Dequeue throws InvalidOperationException when
		/// it is empty.
		/// </summary>
		private void DownloadNextAsset()
		{
			var bundle = _assetBundlesDownloadQueue.Dequeue();

			DebugLogger.Log("AssetBundleLoader.DownloadNextAsset() " + bundle.Name);
			StartCoroutine(LoadBundle<GameObject>(bundle));
		}

        /// <summary>
        /// Checks the in-memory IsVersionCached flags rather than the disk, so the result reflects
        /// LateAwake plus any bundles saved since.
        /// </summary>
        public bool BundleIsCached()
        {
            foreach (AssetBundleData bundleData in _assetBundlesData)
			{
				if (!bundleData.IsVersionCached)
				{
				    DebugLogger.Log("Bundle not cached "+bundleData.Name);
					return false;
				}
			}

            DebugLogger.Log("Bundles is cached ");
            return true;
        }

        /// <summary>
        /// Содержит ли какой нибудь бандл объект с именем name.
        /// </summary>
        /// <param name="name">Название объекта.</param>
        /// <returns>Если бандл содержит объект возвращает true иначе false.</returns>
        public bool BundleContainsObject(string name)
        {
            // Bundles not yet loaded have a null Bundle and are skipped. The search stops at the
            // first loaded bundle containing the name, in table order.
            for (var i = 0; i < _assetBundlesData.Count(); ++i )
            {
                if (_assetBundlesData[i].Bundle != null)
                {
                    if (_assetBundlesData[i].Bundle.Contains(name))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Содержит ли какой нибудь бандл объект с именем name.
        /// </summary>
        /// <param name="name">Название объекта.</param>
        /// <param name="assetBundle">Бандл содержит объект.</param>
        /// <returns>Если бандл содержит объект возвращает true иначе false.</returns>
        public bool BundleContainsObject(string name, out AssetBundle assetBundle)
        {
            // Same search as the overload above, but it also hands back the matching bundle, or
            // null when none contains the name.
            for (var i = 0; i < _assetBundlesData.Count(); ++i)
            {
                if (_assetBundlesData[i].Bundle != null)
                {
                    if (_assetBundlesData[i].Bundle.Contains(name))
                    {
                        assetBundle = _assetBundlesData[i].Bundle;
                        return true;
                    }
                }
            }

            assetBundle = null;
            return false;
        }

        /// <summary>
        /// Создает объект объект из какого либо бандла.
        /// </summary>
        /// <typeparam name="T">Тип объекта.</typeparam>
        /// <param name="name">Название объекта.</param>
        /// <returns>Объект или null.</returns>
        public T InstantiateFromBundle<T>(string name) where T : UnityEngine.Object
        {
            AssetBundle assetBundle = null;

            if (BundleContainsObject(name, out assetBundle))
            {
                // Returns a new instance of the asset. The result is null when the asset is not of
                // type T.
                return Instantiate(assetBundle.LoadAsset(name)) as T;                
            }           
            
            return null;
        }

        /// <summary>
        /// Загружает объект из какого либо бандла.
        /// </summary>
        /// <typeparam name="T">Тип объекта.</typeparam>
        /// <param name="name">Название объекта.</param>
        /// <returns>Объект или null.</returns>
        public T LoadFromBundle<T>(string name) where T : UnityEngine.Object
        {
            AssetBundle assetBundle = null;

            if (BundleContainsObject(name, out assetBundle))
            {
                DebugLogger.Log(string.Format("AssetBundleLoader: contains = true {0} ", name));
                // Returns the asset itself without instantiating it. The result is null when its
                // type is not T.
                return assetBundle.LoadAsset(name) as T;
            }
            DebugLogger.Log(string.Format("AssetBundleLoader: contains = false {0} ", name));
            return null;
        }

        #endregion

        #region Константы
		const String ASSET_BUNDLES_FOLDER_NAME = "AssetBundles";
		#endregion
	
		/// <summary>
		/// On resume the stall timer is reset, so time spent paused does not trigger the download
		/// timeout.
		/// </summary>
		private void OnApplicationPause(bool pauseStatus)
        {
            if (!pauseStatus)
            {
                _progressChangedTime = DateTime.Now;
            }
        }
	}
}
