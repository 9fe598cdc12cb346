/*
 * Picks fonts and layout values for UILabel components per language. LocalizationResourceManager
 * holds one LocalizationSettings per language and finds a font by matching a language code. Each
 * LocalizationSettings prefers its AndroidFonts entry and falls back to CommonFonts.
 * UILocalizedLabel records its label's starting font, size, position, width and height in Awake,
 * then applies the current language's font and overrides. On each LanguageChanged event it
 * restores those recorded defaults before applying new ones, so values from the previous language
 * do not linger. UILableLanguageDependentSettings filters per-platform parameters, letting an
 * Android entry replace a Common entry of the same type.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Localization
{
  internal class LocalizationResourceManager : UnitySingleton<LocalizationResourceManager>
  {
    [SerializeField]
    public LocalizationSettings English;
    [SerializeField]
    public LocalizationSettings Russian;
    [SerializeField]
    public LocalizationSettings Chinese;

    /// <summary>
    /// Slots 0 to 2 are filled from the inspector fields in LateAwake. Lookups scan them in that
    /// order, so if two entries share a LanguageCode, the first one wins.
    /// </summary>
    private LocalizationSettings[] _settings = new LocalizationSettings[3];

    /// <summary>
    /// Until this runs, the array holds default structs whose LanguageCode is null, so GetFont
    /// finds no match and returns null.
    /// </summary>
    protected override void LateAwake()
    {
      _settings[0] = English;
      _settings[1] = Russian;
      _settings[2] = Chinese;
    }

    /// <summary>
    /// Matches against the current language code. It returns null when no entry matches, and
    /// UILocalizedLabel.UpdateFont then falls back to the label's original font.
    /// </summary>
    public Font GetFont(UILocalizedLabelType type)
    {
      foreach (var setting in _settings)
      {
        if (setting.LanguageCode == LocalizationManager.instance.LanguageCode)
        {
          return setting.GetFont(type);
        }
      }
      return null;
    }

    /// <summary>
    /// SystemLanguage.Unknown stands for "current language". For example, Unknown is replaced by
    /// LocalizationManager's SystemLanguage, which is then converted to a code and matched like any
    /// other.
    /// </summary>
    public Font GetFont(UILocalizedLabelType type, SystemLanguage language)
    {
      if (language == SystemLanguage.Unknown)
      {
        language = LocalizationManager.instance.SystemLanguage;
      }

      var languageCode = LocalizationManager.GetLanguageCodeByLanguage(language);

      foreach (var setting in _settings)
      {
        if (setting.LanguageCode == languageCode)
        {
          return setting.GetFont(type);
        }
      } 
      return null;
    }
  }

  [System.Serializable]
  internal struct LocalizationSettings
  {
    [SerializeField]
    public string LanguageCode;
    [SerializeField]
    public FontSettings CommonFonts;
    [SerializeField]
    public FontSettings IosFonts;
    [SerializeField]
    public FontSettings AndroidFonts;

    /// <summary>
    /// A platform font set for the given label type takes priority. For example, if
    /// AndroidFonts.ButtonFont is unset, the result is CommonFonts.ButtonFont, which may itself be
    /// null.
    /// </summary>
    public Font GetFont(UILocalizedLabelType type)
    {
      FontSettings platformFonts;
      platformFonts = AndroidFonts;
      var platformFont = platformFonts.GetFont(type);
      if (platformFont == null)
      {
        return CommonFonts.GetFont(type);
      }
      return platformFont;
    }
  }

  [System.Serializable]
  internal struct FontSettings
  {
    [SerializeField]
    public Font HeaderFont;
    [SerializeField]
    public Font SubtitleFont;
    [SerializeField]
    public Font InfoTextFont;
    [SerializeField]
    public Font ButtonFont;
    [SerializeField]
    public Font FriendNameFont;
    [SerializeField]
    public Font NumberFont;

    /// <summary>
    /// Each listed label type maps to one slot, and any other type gives null, which callers treat
    /// as "not configured".
    /// </summary>
    public Font GetFont(UILocalizedLabelType type)
    {
      switch (type)
      {
        case UILocalizedLabelType.Header:
          return HeaderFont;
        case UILocalizedLabelType.Subtitle:
          return SubtitleFont;
        case UILocalizedLabelType.InfoText:
          return InfoTextFont;
        case UILocalizedLabelType.Button:
          return ButtonFont;
        case UILocalizedLabelType.FriendName:
          return FriendNameFont;
        case UILocalizedLabelType.Number:
          return NumberFont;
      }

      return null;
    }
  }

  [System.Serializable]
  internal class UILableLanguageDependentSettings
  {
    [SerializeField]
    public SystemLanguage Language;
    [SerializeField]
    public SystemLanguage UseOtherLanguageSettings = SystemLanguage.Unknown;
    [SerializeField]
    public UILabelLanguageDependentSettingsParameter[] Parameters;

    /// <summary>
    /// True only when a substitute language is set and also appears in LocalizationManager's
    /// supported languages; an unsupported substitute gives false.
    /// </summary>
    public bool NeedUseOtherLanguageSettings
    {
      get
      {
        bool result = false;

        if (UseOtherLanguageSettings != SystemLanguage.Unknown)
        {
          var supportedLanguages = LocalizationManager.Instance.GetSupportedLanguages();
          if (supportedLanguages.Contains(UseOtherLanguageSettings))
          {
            return true;
          }
        }

        return result;
      }
    }

    /// <summary>
    /// Keeps Android entries, plus Common entries that have no Android entry of the same type, in
    /// Parameters order. For example, {Common FontSize 20, Android FontSize 24, Common Width 100}
    /// gives {Android FontSize 24, Common Width 100}. Entries for any other platform are dropped.
    /// </summary>
    public List<UILabelLanguageDependentSettingsParameter> GetPlatformDependentParameters()
    {
      var platform = Platform.Common;

      platform = Platform.Android;
      List<UILabelLanguageDependentSettingsParameter> result = new List<UILabelLanguageDependentSettingsParameter>();

      foreach (var parameter in Parameters)
      {
        if (parameter.Platform == platform)
        {
          result.Add(parameter);
        }
        else if ((parameter.Platform == Platform.Common) && !IsPlatformParameter(parameter.Type, platform))
        {
          result.Add(parameter);
        }
      }

      return result;
    }

    private bool IsPlatformParameter(UILabelParameterType parameterType, Platform platform)
    {
      foreach (var parameter in Parameters)
      {
        if (parameter.Type == parameterType && parameter.Platform == platform)
        {
          return true;
        }
      }
      return false;
    }
  }

  [System.Serializable]
  internal class UILabelLanguageDependentSettingsParameter
  {
    [SerializeField]
    public Platform Platform;
    [SerializeField]
    public UILabelParameterType Type;
    [SerializeField]
    public float Value;
  }

  internal class UILocalizedLabel : MonoBehaviour
  {
    [SerializeField]
    private UILocalizedLabelType _type;
    [SerializeField]
    private UILableLanguageDependentSettings[] LanguageDependentSettings;

    private UILabel _label;
    /// <summary>
    /// Font captured in Awake. UpdateFont falls back to it whenever a lookup gives null.
    /// </summary>
    private Font _defaultFont;
    /// <summary>
    /// Snapshot of the label's layout taken once in Awake. It is reapplied before each language's
    /// overrides, so overrides never stack.
    /// </summary>
    private UILabelLanguageDependentSettingsParameter[] _defaultParameters;

    private void Awake()
    {
      _label = GetComponent<UILabel>();
      // Without a UILabel, Awake stops here: no defaults are recorded and LanguageChanged is not
      // subscribed.
      if (_label == null)
      {
        DebugLogger.LogError("UILocalizedLabel user for not supported element");
        return;
      }
      _defaultFont = _label.trueTypeFont;
      // Must run before UpdateFont and UpdateParameters so the snapshot holds the label's authored
      // values, not overrides.
      LoadDefaultParameters();

      UpdateFont();
      UpdateParameters();

      LocalizationManager.Instance.LanguageChanged += LocalizationManager_LanguageChanged;
    }

    private void LoadDefaultParameters()
    {
      // Has one slot per enum value, in enum order, each filled from the label's current state.
      var array = System.Enum.GetValues(typeof(UILabelParameterType));
      _defaultParameters = new UILabelLanguageDependentSettingsParameter[array.Length];

      for (int i = 0; i < array.Length; i++)
      {
        var parameterType = (UILabelParameterType)array.GetValue(i);
        switch (parameterType)
        {
          case UILabelParameterType.FontSize:
            _defaultParameters[i] = new UILabelLanguageDependentSettingsParameter { Type = parameterType, Value = _label.fontSize };
            break;
          case UILabelParameterType.PositionX:
            _defaultParameters[i] = new UILabelLanguageDependentSettingsParameter { Type = parameterType, Value = _label.transform.localPosition.x };
            break;
          case UILabelParameterType.PositionY:
            _defaultParameters[i] = new UILabelLanguageDependentSettingsParameter { Type = parameterType, Value = _label.transform.localPosition.y };
            break;
          case UILabelParameterType.Width:
            _defaultParameters[i] = new UILabelLanguageDependentSettingsParameter { Type = parameterType, Value = _label.GetComponent<UIWidget>().width };
            break;
          case UILabelParameterType.Height:
            _defaultParameters[i] = new UILabelLanguageDependentSettingsParameter { Type = parameterType, Value = _label.GetComponent<UIWidget>().height };
            break;
        }
      }
    }

    /// <summary>
    /// Values are stored as floats, so the int casts for size, width and height truncate (24.7
    /// becomes 24). Position changes keep the other two axes.
    /// </summary>
    private void ApplyParameters(IEnumerable<UILabelLanguageDependentSettingsParameter> parameters)
    {
      foreach (var parameter in parameters)
      {
        switch (parameter.Type)
        {
          case UILabelParameterType.FontSize:
            _label.fontSize = (int)parameter.Value;
            break;
          case UILabelParameterType.PositionX:
            _label.transform.localPosition = new Vector3(parameter.Value, _label.transform.localPosition.y, _label.transform.localPosition.z);
            break;
          case UILabelParameterType.PositionY:
            _label.transform.localPosition = new Vector3(_label.transform.localPosition.x, parameter.Value, _label.transform.localPosition.z);
            break;
          case UILabelParameterType.Width:
            _label.GetComponent<UIWidget>().width = (int)parameter.Value;
            break;
          case UILabelParameterType.Height:
            _label.GetComponent<UIWidget>().height = (int)parameter.Value;
            break;
        }
      }
    }

    /// <summary>
    /// Uses only the first entry whose Language equals the system language. If that entry names a
    /// supported substitute, its font replaces the one UpdateFont just set, but the parameters
    /// still come from this entry.
    /// </summary>
    private void UpdateParameters()
    {
      foreach (UILableLanguageDependentSettings settings in LanguageDependentSettings)
      {
        if (settings.Language == LocalizationManager.Instance.SystemLanguage)
        {
          if (settings.NeedUseOtherLanguageSettings && settings.UseOtherLanguageSettings != SystemLanguage.Unknown && settings.UseOtherLanguageSettings != settings.Language)
          {
            UpdateFont(LocalizationResourceManager.Instance.GetFont(_type, settings.UseOtherLanguageSettings));
          }
          ApplyParameters(settings.GetPlatformDependentParameters());
          break;
        }
      }
    }

    /// <summary>
    /// A null font restores the font from Awake, so switching to a language with no configured font
    /// undoes an earlier font change.
    /// </summary>
    private void UpdateFont()
    {
      var font = LocalizationResourceManager.Instance.GetFont(_type);
      if (font != null)
      {
        _label.trueTypeFont = font;
      }
      else
      {
        _label.trueTypeFont = _defaultFont;
      }
    }

    private void UpdateFont(Font font)
    {
      if (font != null)
      {
        _label.trueTypeFont = font;
      }
      else
      {
        _label.trueTypeFont = _defaultFont;
      }
    }

    private void LocalizationManager_LanguageChanged()
    {
      // Registered in Awake and removed in OnDestroy.
      UpdateView();
    }

    private void OnDestroy()
    {
      LocalizationManager.Instance.LanguageChanged -= LocalizationManager_LanguageChanged;
    }

    /// <summary>
    /// Unlike the parameterless overload, this one works from the given language, does not check
    /// that a substitute is supported, and applies every matching entry rather than only the first,
    /// with later entries overriding earlier ones.
    /// </summary>
    public void UpdateView(SystemLanguage language)
    {
      ApplyParameters(_defaultParameters);
      UpdateFont(LocalizationResourceManager.Instance.GetFont(_type, language));
      foreach (UILableLanguageDependentSettings settings in LanguageDependentSettings)
      {
        if (settings.Language == language)
        {
          if (settings.UseOtherLanguageSettings != SystemLanguage.Unknown && settings.UseOtherLanguageSettings !=  settings.Language)
          {
            UpdateFont(LocalizationResourceManager.Instance.GetFont(_type, settings.UseOtherLanguageSettings));
          }
          ApplyParameters(settings.GetPlatformDependentParameters());
        }
      }
    }

    /// <summary>
    /// The order matters: defaults are restored after the base font is set and before the current
    /// language's overrides are applied.
    /// </summary>
    public void UpdateView()
    {
      UpdateFont();
      ApplyParameters(_defaultParameters);
      UpdateParameters();
    }
  }
}
