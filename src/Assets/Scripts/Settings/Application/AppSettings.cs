/*
 * Keeps the app's user preferences and launch bookkeeping in one lazily created instance, backed
 * by Unity PlayerPrefs. Initialize must run once at startup: Load reads the stored keys,
 * CheckAppVersion compares the saved version with the build's bundle version, and
 * IncrementLaunchCounter raises and persists the launch count. Music and sound toggles raise
 * events when set, but nothing is written until Save runs, which writes every field together and
 * flushes PlayerPrefs.
 */
using Assets.Scripts.Map.Constants;
using UnityEngine;

namespace Assets.Scripts.Settings.Application
{
    internal class AppSettings
    {
        private bool _isMusicOn;
        private bool _isSoundsOn;
        private bool _isRated;
        private int _lastRateItShowLevel;
        /// <summary>
        /// Bundle version recorded at the last save; null until read from the "version" key or set
        /// by CheckAppVersion.
        /// </summary>
        private string _lastAppVerstion;
        private bool _isFirstLaunch;
        private bool _isSecondLaunch;
        /// <summary>
        /// Mirrors the stored "second_launch" key, while IsSecondLaunch holds only the result for
        /// the current run.
        /// </summary>
        private bool _secondLaunchReached;
        private int _launchCounter;
        private int _rateCounter;

        public event System.Action MusicChanged;
        public event System.Action SoundsChanged;

        public static string AppVersion
        {
            get { return PlatformBuildSettings.Current.BundleVersion; }
        }

        public static int RevisionNumber
        {
            get { return PlatformBuildSettings.Current.RevisionNumber; }
        }

        public static object StorageDataPath
        {
            get
            {
                string result = string.Empty;

                // Drops the last nine characters of persistentDataPath and appends Library/Cashes;
                // Substring throws if the path is shorter than nine characters.
                result = string.Format("{0}Library/Cashes", UnityEngine.Application.persistentDataPath.Substring(0, UnityEngine.Application.persistentDataPath.Length - 9));

                return result;
            }
        }

		/// <summary>
		/// Each assignment raises MusicChanged, even when the value is unchanged; the new value is
		/// not persisted until Save is called.
		/// </summary>
		public bool IsMusicOn
		{
			get { return _isMusicOn; }
			set
			{
				_isMusicOn = value;
				OnMusicChanged();
			}
		}

		public int LaunchCounter
		{
			get { return _launchCounter; }
			set { _launchCounter = value; }
		}

		public int RateCounter
		{
			get { return _rateCounter; }
			set { _rateCounter = value; }
		}

		public bool IsFirstLaunch
		{
			get
			{
				return _isFirstLaunch;
			}
			set
			{
				_isFirstLaunch = value;
			}
		}

        public bool IsSecondLaunch
        {
            get
            {
                return _isSecondLaunch;
            }
            set
            {
                _isSecondLaunch = value;
            }
        }

		public bool IsSoundsOn
		{
			get { return _isSoundsOn; }
			set
			{
				_isSoundsOn = value;
				OnSoundsChanged();
			}
		}

		public bool IsRated
		{
			get { return _isRated; }
			set { _isRated = value; }
		}

		public int LastRateItShowLevel
		{
			get { return _lastRateItShowLevel; }
			set { _lastRateItShowLevel = value; }
		}

		/// <summary>
		/// Set only by CheckAppVersion, when the stored version differs from the build's, including
		/// when no version was stored.
		/// </summary>
		public bool IsNewVersionFirstStart { get; private set; }

		protected virtual void OnMusicChanged()
		{
			System.Action handler = MusicChanged;
			if (handler != null)
				handler();
		}

		protected virtual void OnSoundsChanged()
		{
			System.Action handler = SoundsChanged;
			if (handler != null)
				handler();
		}

		/// <summary>
		/// Both toggles default to on; no handler can be attached before construction finishes, so
		/// the events raised here reach no one.
		/// </summary>
		private AppSettings(){
			IsMusicOn = true;
			IsSoundsOn = true;
		}

		private static AppSettings _instance;

		public static AppSettings Instance
		{
			get
			{
                // Created on first access without calling Initialize, so stored values are not
                // loaded until a caller runs it.
                return _instance ?? (_instance = new AppSettings());
			}
		}

		/// <summary>
		/// Order matters: CheckAppVersion compares against the version Load read, and the counter's
		/// save runs after any version reset.
		/// </summary>
		public void Initialize()
		{
            Load();
            
            CheckAppVersion();

            IncrementLaunchCounter();

        }

        private void Load()
        {
            if (PlayerPrefs.HasKey("MusicStatusKey"))
                IsMusicOn = (PlayerPrefs.GetInt("MusicStatusKey") == 1);

            if (PlayerPrefs.HasKey("SoundStatusKey"))
                IsSoundsOn = (PlayerPrefs.GetInt("SoundStatusKey") == 1);

            if (PlayerPrefs.HasKey("rate_it_key"))
                IsRated = (PlayerPrefs.GetInt("rate_it_key") == 1);

            if (PlayerPrefs.HasKey("lastRateItShowLevel"))
                LastRateItShowLevel = PlayerPrefs.GetInt("lastRateItShowLevel");

            if (PlayerPrefs.HasKey("version"))
                _lastAppVerstion = PlayerPrefs.GetString("version");

            if (PlayerPrefs.HasKey("rate_counter"))
                _rateCounter = PlayerPrefs.GetInt("rate_counter");

            // A missing key defaults to 1, so a fresh install reads as the first launch.
            IsFirstLaunch = PlayerPrefs.GetInt("first_launch", 1) == 1;

            _secondLaunchReached = PlayerPrefs.GetInt("second_launch", 0) == 1;

            if (PlayerPrefs.HasKey("launch_counter"))
                LaunchCounter = PlayerPrefs.GetInt("launch_counter");

            // After the first launch, only the first load that finds the stored second-launch flag
            // unset counts as the second launch; the flag is set and written back at once.
            if (!IsFirstLaunch)
            {
                IsSecondLaunch = !_secondLaunchReached;
                _secondLaunchReached = true;

                Save();
            }
        }

        private void CheckAppVersion()
		{
			// With no stored version, as on a fresh install, the Cache folder under
			// StorageDataPath is deleted if it exists.
			if (string.IsNullOrEmpty(_lastAppVerstion))
			{
				var cachesPath = StorageDataPath + "/Cache";
                if (Assets.Scripts.Engine.UserFileSystem.Directory.Exists(cachesPath))
					Assets.Scripts.Engine.UserFileSystem.Directory.DeleteDirectory(cachesPath);
			}

		    // Example: stored 1.2 and build 1.3 set IsRated to false and save 1.3; a missing
		    // stored version also differs from the build's.
		    if (AppVersion != _lastAppVerstion)
		    {
				IsNewVersionFirstStart = true;
		        IsRated = false;
				_lastAppVerstion = AppVersion;

		        Save();
		    }
		}

		public void Save()
		{
			PlayerPrefs.SetInt("MusicStatusKey", IsMusicOn ? 1 : 0);
			PlayerPrefs.SetInt("SoundStatusKey", IsSoundsOn ? 1 : 0);
			PlayerPrefs.SetInt("rate_it_key", IsRated ? 1 : 0);
			PlayerPrefs.SetInt("lastRateItShowLevel", LastRateItShowLevel);
			PlayerPrefs.SetString("version", _lastAppVerstion);
			PlayerPrefs.SetInt("rate_counter", _rateCounter);
			PlayerPrefs.SetInt("launch_counter", LaunchCounter);
			PlayerPrefs.SetInt("first_launch", IsFirstLaunch ? 1 : 0);
			PlayerPrefs.SetInt("second_launch", _secondLaunchReached ? 1 : 0);
			// LevelCount is written from ConstLevel.LevelsCount on every save but is not read back
			// by Load.
			PlayerPrefs.SetInt("LevelCount", ConstLevel.LevelsCount);
			// Flushes all the keys set above to disk in one call.
			PlayerPrefs.Save();
		}

	    private void IncrementLaunchCounter()
	    {
	        // Example: a stored launch_counter of 4 becomes 5 and is written at once.
	        LaunchCounter++;

	        Save();
	    }
    }
}
