/*
 * Tests LocalizationManager against the shipped language files and against two-language files
 * written for a test. Before each call to Initialize, the tests set the saved language in
 * PlayerPrefs and the device language on Application. They then read back the chosen code, the
 * stored preference and the texts. The settings test clicks the popup's language button and reads
 * the labels, sprites and moving-popup text that follow the change. It then resets the engine host
 * and initialises again, to show the choice outlasts a restart.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Game.LevelTarget;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Game.Managers.LocalizationManagerData;
using Assets.Scripts.Game.UI.MovingPopup;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Texts in the player's language through LocalizationManager: the shipped languages, the
    /// choice of language at start, and the settings popup's language button reaching the screens
    /// that listen.
    /// </summary>
    public class LocalizationTests : EngineTestBase
    {
        [Theory]
        [InlineData("en", "Day 3")]
        [InlineData("ru", "День 3")]
        [InlineData("zh-CN", "第3天")]
        public void EachShippedLanguageHoldsEveryKeyTheGameAsksFor(string language, string dayText)
        {
            PlayerPrefs.SetString("language", language);
            LocalizationManager.Instance.Initialize();

            // Reflection gathers the values of the public static fields of LocalizationKeys whose
            // names start with "Key", leaving out one pattern key. It keeps those the loaded
            // language lacks, so a failure lists every missing key.
            string[] missing = typeof(LocalizationKeys).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => f.Name.StartsWith("Key") && f.Name != "KeyPopupBoostDescriptionTitlePattern")
                .Select(f => (string)f.GetValue(null))
                .Where(key => !LocalizationManager.Instance.ContainsKey(key))
                .ToArray();

            Assert.Empty(missing);
            Assert.Equal(language, LocalizationManager.Instance.LanguageCode);
            // The day entry is a format string, and filling it with 3 must give the expected text
            // in each language.
            Assert.Equal(dayText, string.Format(LocalizationManager.Instance.GetTextValue("KeyPopupDailyBonusDayNumber"), 3));
            // An unknown key yields an empty string rather than throwing.
            Assert.Equal(string.Empty, LocalizationManager.Instance.GetTextValue("KeyThatDoesNotExist"));
        }

        /// <summary>
        /// The test languages are only en and ru. A saved code wins, and a Russian device is
        /// followed when nothing is saved. A Chinese device or a saved zh-CN falls back to en,
        /// because neither is in the list.
        /// </summary>
        [Theory]
        [InlineData(null, SystemLanguage.Russian, "ru")]
        [InlineData("en", SystemLanguage.Russian, "en")]
        [InlineData(null, SystemLanguage.Chinese, "en")]
        [InlineData("zh-CN", SystemLanguage.English, "en")]
        public void SavedLanguageWinsOverDeviceAndMissingOneFallsBackToDefault(string saved, SystemLanguage device, string loaded)
        {
            // The using block puts back the shipped resources and an English device even when an
            // assertion fails.
            using (new TestLanguages())
            {
                if (saved != null)
                {
                    PlayerPrefs.SetString("language", saved);
                }
                Application.systemLanguage = device;

                LocalizationManager.Instance.Initialize();

                Assert.Equal(loaded, LocalizationManager.Instance.LanguageCode);
                // Whatever language is chosen is written back to the "language" preference.
                Assert.Equal(loaded, PlayerPrefs.GetString("language"));
            }
        }

        [Fact]
        public void SettingsLanguageButtonStepsThroughTheLanguagesAndTheChoiceLastsOverARestart()
        {
            // With an English device, the language button's cycle starts from English.
            Application.systemLanguage = SystemLanguage.English;
            LocalizationManager.Instance.Initialize();
            MovingPopupHelper.Instance.Initialize();
            var settings = OpenSettings();
            Assert.Equal("Settings", Text(settings, "_labelTitle"));
            Assert.Equal("flag_en", settings.BtnLanguage.normalSprite);

            // The button steps through en, ru, zh-CN and back to en, as the assertions below
            // trace. The change also reaches the moving-popup text and the language name.
            Click(settings, "BtnLanguage");

            Assert.Equal("Настройки", Text(settings, "_labelTitle"));
            Assert.Equal("Язык", Text(settings, "_labelLanguage"));
            Assert.Equal("flag_ru", settings.BtnLanguage.normalSprite);
            Assert.Equal("Уровень пройден!", MovingPopupHelper.Instance.GetMovingPopupText(MovingPopupHelper.TypeMovingPopup.Complete));
            Assert.Equal("Русский", LocalizationManager.Instance.LanguageName);

            // Resetting the host and initialising again acts as a restart. The Russian title that
            // follows shows the choice was stored.
            EngineHost.Reset();
            EngineHost.DataPath = EngineHost.DataPath;
            LocalizationManager.Instance.Initialize();
            settings = OpenSettings();
            Assert.Equal("Настройки", Text(settings, "_labelTitle"));

            Click(settings, "BtnLanguage");

            Assert.Equal("设置", Text(settings, "_labelTitle"));
            Assert.Equal("flag_cn_pressed", settings.BtnLanguage.pressedSprite);
            // For zh-CN the manager reports SystemLanguage.Chinese.
            Assert.Equal(SystemLanguage.Chinese, LocalizationManager.Instance.SystemLanguage);

            Click(settings, "BtnLanguage");

            Assert.Equal("Settings", Text(settings, "_labelTitle"));
            // Returning to English stores "en" again.
            Assert.Equal("en", PlayerPrefs.GetString("language"));
        }

        [Fact]
        public void RussianTargetTakesTheWordFormOfItsCounts()
        {
            PlayerPrefs.SetString("language", "ru");
            LocalizationManager.Instance.Initialize();
            var level = new LevelData { LevelNumber = 30, LevelType = LevelTargetEnum.Digging, TargetLevel = 22, RestrictionType = LevelRestrictionEnum.Moves, RestrictionValue = 25 };

            // The Russian texts follow the common plural rule for counts: 22 takes "ряда", 25
            // takes "ходов", 5 takes "рядов", and 21 takes the singular "ход".
            Assert.Equal("Раскопай 22 ряда за 25 ходов!", LevelTargetMessageFormer.Instance.GetLevelTargetMessage(level));
            level.TargetLevel = 5;
            level.RestrictionValue = 21;
            Assert.Equal("Раскопай 5 рядов за 21 ход!", LevelTargetMessageFormer.Instance.GetLevelTargetMessage(level));
        }

        private static PopupSettings OpenSettings()
        {
            var settings = UIManager.Instance.CreateNewUIElement<PopupSettings>(UIElementType.Settings);
            // One frame runs so the popup can fill its labels before they are read.
            EngineHost.Frame();
            return settings;
        }

        private static string Text(Component popup, string labelName)
        {
            // Single throws if no label, or more than one label, has that name.
            return popup.GetComponentsInChildren<UILabel>().Single(l => l.name == labelName).text;
        }

        /// <summary>
        /// Points Resources at a folder holding two languages for the length of a test, then puts
        /// back the shipped resources and an English device.
        /// </summary>
        private sealed class TestLanguages : IDisposable
        {
            /// <summary>
            /// The field initialisers capture the shipped path before the constructor redirects
            /// Resources.
            /// </summary>
            private readonly string _shipped = EngineHost.ResourcesPath;
            private readonly string _folder = Path.Combine(EngineHost.DataPath, "Resources");

            public TestLanguages()
            {
                Directory.CreateDirectory(Path.Combine(_folder, "Localization"));
                // Only English and Russian are listed, so any other code or device falls back to
                // English.
                File.WriteAllText(Path.Combine(_folder, "Localization", "Languages.txt"), "en=English\nru=Русский\n");
                File.WriteAllText(Path.Combine(_folder, "Localization", "Language.en.txt"), "KeyMovingPopupLevelComplete=Level complete!\n");
                File.WriteAllText(Path.Combine(_folder, "Localization", "Language.ru.txt"), "KeyMovingPopupLevelComplete=Уровень пройден!\n");
                EngineHost.ResourcesPath = _folder;
            }

            public void Dispose()
            {
                EngineHost.ResourcesPath = _shipped;
                Application.systemLanguage = SystemLanguage.English;
            }
        }
    }
}
