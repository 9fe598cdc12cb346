/*
 * Checks that UserFilePlayerPrefs keeps values written before Save across a reload and drops a
 * value set after it.
 */
using Assets.Scripts.Engine.UserFileSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The user file system over PlayerPrefs keeps what was saved across a restart.
    /// </summary>
    public class UserFileTests : EngineTestBase
    {
        [Fact]
        public void SavedValuesSurviveRestartAndUnsavedOnesDoNot()
        {
            IUserFile file = new UserFilePlayerPrefs();
            file.SetInt("level", 7);
            file.SetJSONObject("progress", new JSONObject("{\"stars\":[3,2]}"));
            file.Save();
            file.SetString("unsaved", "x");

            // Setting DataPath to itself stands for a restart here: the stored data is read again.
            EngineHost.DataPath = EngineHost.DataPath;

            Assert.Equal(7, file.GetInt("level"));
            // Index 1 of the stored [3,2] array is 2; n is the node's numeric value.
            Assert.Equal(2, (int)file.GetJSONObject("progress")["stars"][1].n);
            Assert.Equal("none", file.GetString("unsaved", "none"));
            Assert.Null(file.GetJSONObject("unsaved"));
        }
    }
}
