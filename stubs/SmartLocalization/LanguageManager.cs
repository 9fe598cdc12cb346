// Stand-in for SmartLocalization's LanguageManager: loads the game's language texts from
// Resources and looks keys up in the loaded language. Resources/Localization/Languages lists the
// languages the game ships, one "code=native name" a line, the first being the default;
// Resources/Localization/Language.<code> holds that language's texts, one "Key=Text" a line, the
// text taken as it stands ("\n" in it stands for a line break). Asking for a language that is not
// shipped loads the default one, and OnChangeLanguage reports whichever language was loaded.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class LanguageManager : MonoBehaviour
    {
        private const string LanguagesPath = "Localization/Languages";
        private const string LanguagePathPrefix = "Localization/Language.";

        private static LanguageManager _instance;

        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();
        private List<SmartCultureInfo> _supportedLanguages;

        /// <summary>
        /// Called with this manager after each language load. A plain delegate field, so callers
        /// can see whether anyone listens.
        /// </summary>
        public ChangeLanguageEventHandler OnChangeLanguage;

        public static LanguageManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("LanguageManager");
                    _instance = go.AddComponent<LanguageManager>();
                    DontDestroyOnLoad(go);
                }
                return _instance;
            }
        }

        /// <summary>
        /// The code of the loaded language, null before the first load.
        /// </summary>
        public string LoadedLanguage { get; private set; }

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        public List<SmartCultureInfo> GetSupportedLanguages()
        {
            if (_supportedLanguages == null)
            {
                _supportedLanguages = ReadSupportedLanguages();
            }
            return _supportedLanguages.ToList();
        }

        public bool HasKey(string key)
        {
            return key != null && _texts.ContainsKey(key);
        }

        /// <summary>
        /// Null for a key that the loaded language does not hold.
        /// </summary>
        public string GetTextValue(string key)
        {
            string text;
            return key != null && _texts.TryGetValue(key, out text) ? text : null;
        }

        public void ChangeLanguage(string languageCode)
        {
            List<SmartCultureInfo> languages = GetSupportedLanguages();
            SmartCultureInfo culture = languages.FirstOrDefault(c => c.languageCode == languageCode);
            if (culture == null)
            {
                Debug.LogWarning("LanguageManager: language '" + languageCode + "' is not available, loading the default one");
                culture = languages.FirstOrDefault();
                if (culture == null)
                {
                    return;
                }
            }
            LoadTexts(culture.languageCode);
            LoadedLanguage = culture.languageCode;
            CurrentlyLoadedCulture = culture;

            if (OnChangeLanguage != null)
            {
                OnChangeLanguage(this);
            }
        }

        private void LoadTexts(string languageCode)
        {
            _texts.Clear();
            var asset = Resources.Load<TextAsset>(LanguagePathPrefix + languageCode);
            if (asset == null)
            {
                Debug.LogWarning("LanguageManager: no texts for language '" + languageCode + "'");
                return;
            }
            foreach (string line in Lines(asset))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                {
                    _texts[line.Substring(0, separator)] = line.Substring(separator + 1).Replace("\\n", "\n");
                }
            }
        }

        private static List<SmartCultureInfo> ReadSupportedLanguages()
        {
            var languages = new List<SmartCultureInfo>();
            var asset = Resources.Load<TextAsset>(LanguagesPath);
            if (asset == null)
            {
                return languages;
            }
            foreach (string line in Lines(asset))
            {
                string[] parts = line.Split(new[] { '=' }, 2);
                string code = parts[0].Trim();
                languages.Add(new SmartCultureInfo(code, parts.Length > 1 ? parts[1].Trim() : code));
            }
            return languages;
        }

        private static IEnumerable<string> Lines(TextAsset asset)
        {
            return asset.text.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Trim().Length > 0 && !l.StartsWith("#"));
        }
    }

    /// <summary>
    /// A language the game ships: its code and its name in that language.
    /// </summary>
    public class SmartCultureInfo
    {
        public string languageCode;
        public string nativeName;

        public SmartCultureInfo(string languageCode, string nativeName)
        {
            this.languageCode = languageCode;
            this.nativeName = nativeName;
        }
    }
}
