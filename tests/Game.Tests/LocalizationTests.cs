using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Game.Managers.LocalizationManagerData;
using Assets.Scripts.Game.UI.MovingPopup;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Texts in the player's language through LocalizationManager: the shipped English texts, the
    /// choice of language at start, and a language switch reaching the screens that listen.
    /// </summary>
    public class LocalizationTests : EngineTestBase
    {
        [Fact]
        public void ShippedEnglishHoldsEveryKeyTheGameAsksFor()
        {
            Application.systemLanguage = SystemLanguage.English;
            LocalizationManager.Instance.Initialize();

            string[] missing = typeof(LocalizationKeys).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => f.Name.StartsWith("Key") && f.Name != "KeyPopupBoostDescriptionTitlePattern")
                .Select(f => (string)f.GetValue(null))
                .Where(key => !LocalizationManager.Instance.ContainsKey(key))
                .ToArray();

            Assert.Empty(missing);
            Assert.Equal("en", LocalizationManager.Instance.LanguageCode);
            Assert.Equal("Day 3", string.Format(LocalizationManager.Instance.GetTextValue("KeyPopupDailyBonusDayNumber"), 3));
            Assert.Equal(string.Empty, LocalizationManager.Instance.GetTextValue("KeyThatDoesNotExist"));
        }

        [Theory]
        [InlineData(null, SystemLanguage.Russian, "ru")]
        [InlineData("en", SystemLanguage.Russian, "en")]
        [InlineData(null, SystemLanguage.Chinese, "en")]
        [InlineData("zh-CN", SystemLanguage.English, "en")]
        public void SavedLanguageWinsOverDeviceAndMissingOneFallsBackToDefault(string saved, SystemLanguage device, string loaded)
        {
            using (new TestLanguages())
            {
                if (saved != null)
                {
                    PlayerPrefs.SetString("language", saved);
                }
                Application.systemLanguage = device;

                LocalizationManager.Instance.Initialize();

                Assert.Equal(loaded, LocalizationManager.Instance.LanguageCode);
                Assert.Equal(loaded, PlayerPrefs.GetString("language"));
            }
        }

        [Fact]
        public void NextLanguageCyclesAndOpenScreensTakeTheNewTexts()
        {
            using (new TestLanguages())
            {
                Application.systemLanguage = SystemLanguage.English;
                LocalizationManager.Instance.Initialize();
                MovingPopupHelper.Instance.Initialize();
                Assert.Equal("Level complete!", MovingPopupHelper.Instance.GetMovingPopupText(MovingPopupHelper.TypeMovingPopup.Complete));

                LocalizationManager.Instance.NextLanguage();

                Assert.Equal("Уровень пройден!", MovingPopupHelper.Instance.GetMovingPopupText(MovingPopupHelper.TypeMovingPopup.Complete));
                Assert.Equal(SystemLanguage.Russian, LocalizationManager.Instance.SystemLanguage);
                Assert.Equal("Русский", LocalizationManager.Instance.LanguageName);
                Assert.Equal("ru", PlayerPrefs.GetString("language"));

                LocalizationManager.Instance.NextLanguage();

                Assert.Equal("en", LocalizationManager.Instance.LanguageCode);
            }
        }

        /// <summary>
        /// Points Resources at a folder holding two languages for the length of a test, then puts
        /// back the shipped resources and an English device.
        /// </summary>
        private sealed class TestLanguages : IDisposable
        {
            private readonly string _shipped = EngineHost.ResourcesPath;
            private readonly string _folder = Path.Combine(EngineHost.DataPath, "Resources");

            public TestLanguages()
            {
                Directory.CreateDirectory(Path.Combine(_folder, "Localization"));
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
