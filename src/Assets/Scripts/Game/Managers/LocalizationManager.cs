/*
 * Wraps SmartLocalization's LanguageManager so the game reads localized text and switches language
 * through one singleton. Initialize subscribes to the library's language-change event, then
 * requests a language: the code saved in PlayerPrefs under "language", or else one derived from
 * the device language. When the library reports the switch, OnChangeLanguage copies the loaded
 * code, its native name and the mapped SystemLanguage into properties, saves the code and raises
 * LanguageChanged. Library access goes through the Manager property, which runs
 * CheckInitialization first, so callers never have to call Initialize themselves. Static helpers
 * map between SystemLanguage values and the codes "ru", "en" and "zh-CN".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Shared;
using SmartLocalization;
using UnityEngine;

namespace Assets.Scripts.Game.Managers
{
    public class LocalizationManager : UnitySingleton<LocalizationManager>
    {
        #region Fields

        /// <summary>
        /// Fallback code used by both code helpers when a SystemLanguage has no explicit case.
        /// </summary>
        private const string DefaultLanguageCode = "en";
        /// <summary>
        /// Read together with _manager in CheckInitialization to decide whether Initialize must run
        /// again.
        /// </summary>
        private bool _initialized;
        private LanguageManager _manager;

        #endregion

        #region Properties

        public SystemLanguage DefaultLanguage = SystemLanguage.English;

        public event Action LanguageChanged;

        /// <summary>
        /// Everything except Initialize and the finalizer reaches the library through this getter,
        /// so the first call to any public method initializes lazily.
        /// </summary>
        private LanguageManager Manager
        {
            get
            {
                CheckInitialization();

                return _manager;
            }
            set { _manager = value; }
        }

        public string LanguageCode { get; private set; }

        public string LanguageName { get; private set; }

        public SystemLanguage SystemLanguage { get; private set; }

        #endregion

        #region Methods

        public void Initialize()
        {
            _initialized = false;

            _manager = LanguageManager.Instance;
            _manager.OnChangeLanguage += OnChangeLanguage;

            // Must be true before ChangeLanguage runs below, because ChangeLanguage uses the
            // Manager getter; with false, CheckInitialization would re-enter Initialize.
            _initialized = true;

            var savedLanguageCode = string.Empty;
            // A saved code takes priority over the device language, so a choice made through
            // ChangeLanguage or NextLanguage persists across restarts once OnChangeLanguage has
            // saved it.
            if (PlayerPrefs.HasKey("language"))
            {
                savedLanguageCode = PlayerPrefs.GetString("language");
            }
            else
            {
                savedLanguageCode = GetDeviceLanguageCode();
            }
            ChangeLanguage(savedLanguageCode);
        }


        /// <summary>
        /// Runs on garbage collection and detaches the handler, so the library no longer holds a
        /// callback into this object.
        /// </summary>
        ~LocalizationManager()
        {
            _initialized = false;

            if (_manager != null)
            {
                _manager.OnChangeLanguage -= OnChangeLanguage;
            }
        }

        public void CheckInitialization()
        {
            // Initializes again when there is no manager or when the library's OnChangeLanguage
            // delegate has no handlers; re-running subscribes again and re-applies the saved or
            // device language.
            if (!_initialized || ReferenceEquals(null, _manager)
                || (_initialized && ReferenceEquals(null, _manager.OnChangeLanguage)))
            {
                Initialize();
            }
        }

        public List<string> GetSupportedLanguageCodes()
        {
            // The codes keep the order the library returns them in, and NextLanguage cycles
            // through them in that order.
            return Manager.GetSupportedLanguages().Select(x => x.languageCode).ToList();
        }

        public string GetTextValue(string key)
        {
            // An unknown key logs a warning and yields an empty string rather than null or an
            // exception.
            var textValue = string.Empty;

            if (Manager.HasKey(key))
            {
                textValue = Manager.GetTextValue(key);
            }
            else
            {
                Debug.LogWarning("LanguageManager does not contain the key '" + key + "'");
            }

            return textValue;
        }

        public bool ContainsKey(string key)
        {
            return Manager.HasKey(key);
        }

        public void ChangeLanguage(string key)
        {
            // Only requests the switch; LanguageCode, LanguageName, SystemLanguage, PlayerPrefs
            // and LanguageChanged are updated afterwards by OnChangeLanguage.
            Manager.ChangeLanguage(key);
        }

        public void NextLanguage()
        {
            var languageCodes = GetSupportedLanguageCodes();
            if (languageCodes.Count < 2)
            {
                return;
            }

            // With codes ["en","ru","zh-CN"] and "zh-CN" current, the index is 2 = Count-1, so it
            // wraps to "en"; an unknown current code gives -1 and also selects index 0.
            int currentLanguageIndex = languageCodes.IndexOf(LanguageCode);

            ChangeLanguage(currentLanguageIndex < languageCodes.Count - 1
                ? languageCodes.ElementAt(currentLanguageIndex + 1)
                : languageCodes.ElementAt(0));
        }

        #endregion

        #region Eventhandler

        private void OnChangeLanguage(LanguageManager languageManager)
        {
            LanguageCode = Manager.LoadedLanguage;
            LanguageName = Manager.CurrentlyLoadedCulture.nativeName;
            SystemLanguage = GetSystemLanguageByCode(LanguageCode);

            // Saved immediately so the next Initialize restores this language.
            PlayerPrefs.SetString("language", LanguageCode);
            PlayerPrefs.Save();

            if (LanguageChanged != null)
            {
                LanguageChanged();
            }
        }

        #endregion

        #region Static methods

        private string GetDeviceLanguageCode()
        {
            var languageCode = DefaultLanguageCode;

            // All three Chinese variants map to "zh-CN"; any other device language falls back to
            // "en".
            switch(Application.systemLanguage)
            {
                case SystemLanguage.Russian:
                    languageCode = "ru";
                    break;
                case SystemLanguage.English:
                    languageCode = "en";
                    break;
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                case SystemLanguage.ChineseTraditional:
                    languageCode = "zh-CN";
                    break;
            }
            return languageCode;
        }

        public static string GetLanguageCodeByLanguage(SystemLanguage language)
        {
            var languageCode = DefaultLanguageCode;

            // Unlike GetDeviceLanguageCode, only SystemLanguage.Chinese maps to "zh-CN" here;
            // ChineseSimplified and ChineseTraditional fall through to "en".
            switch(language)
            {
                case SystemLanguage.Russian:
                    languageCode = "ru";
                    break;
                case SystemLanguage.English:
                    languageCode = "en";
                    break;
                case SystemLanguage.Chinese:
                    languageCode = "zh-CN";
                    break;
            }
            return languageCode;
        }

        /// <summary>
        /// Any code other than the three listed, including null, maps to English.
        /// </summary>
        public static SystemLanguage GetSystemLanguageByCode(string code)
        {
            if (code == "ru")
            {
                return SystemLanguage.Russian;
            }
            if (code == "en")
            {
                return SystemLanguage.English;
            }
            if (code == "zh-CN")
            {
                return SystemLanguage.Chinese;
            }

            return SystemLanguage.English;
        }

        /// <summary>
        /// A fixed list built in code, independent of the codes GetSupportedLanguageCodes reads
        /// from the library.
        /// </summary>
        public List<SystemLanguage> GetSupportedLanguages()
        {
            var list = new List<SystemLanguage>();
            list.Add(SystemLanguage.English);
            list.Add(SystemLanguage.Russian);
            list.Add(SystemLanguage.Chinese);
            return list;
        }

        #endregion
    }
}
