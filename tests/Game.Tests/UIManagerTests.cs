/*
 * Exercises UIManager's popups: opening and closing one, stacking two, the loading bar, a scene
 * change, and the avatar-frame popup the map opens once a new frame is reached. The constructor
 * records every PopupOpened and PopupClosed in _events, and most tests compare that whole
 * sequence. Click sends OnClick and then runs a frame, so the click's effects are in place before
 * the next assert.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.Boosts;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.Map.Manager;
using Assets.Scripts.Navigation.Scenes.Map;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class UIManagerTests : EngineTestBase
    {
        private readonly List<string> _events = new List<string>();

        /// <summary>
        /// xUnit builds a new instance for each test, so _events holds only the current test's
        /// popup events.
        /// </summary>
        public UIManagerTests()
        {
            UIManager.Instance.PopupOpened += type => _events.Add("opened " + type);
            UIManager.Instance.PopupClosed += type => _events.Add("closed " + type);
        }

        private static string Text(PopupBase popup, string labelName)
        {
            return popup.GetComponentsInChildren<UILabel>().Single(l => l.name == labelName).text;
        }

        private static void Click(GameObject button)
        {
            // DontRequireReceiver keeps a button without an OnClick handler from raising an error.
            button.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            EngineHost.Frame();
        }

        [Fact]
        public void OpenedPopupShowsItsTextsAndItsCloseButtonClosesIt()
        {
            var help = UIManager.Instance.CreateNewUIElement<PopupHelp>(UIElementType.PopupHelp);
            EngineHost.Frame();

            Assert.Equal(UIElementType.PopupHelp, help.Type);
            Assert.Equal("Help", Text(help, "_title"));
            Assert.Same(help, UIManager.Instance.GetTopPopup());
            Assert.True(UIManager.Instance.IsOpenedPopups);

            Click(help.BtnClose.gameObject);

            // Unity's == reports a destroyed object as null while the C# reference remains, so
            // Assert.Null would not see the close.
            Assert.True(help == null);
            Assert.False(UIManager.Instance.IsOpenedPopups);
            Assert.Equal(new[] { "opened PopupHelp", "closed PopupHelp" }, _events);
        }

        [Fact]
        public void PopupsStackAndClosingTheTopOneLeavesTheOneUnder()
        {
            var help = UIManager.Instance.CreateNewUIElement<PopupHelp>(UIElementType.PopupHelp, false, true);
            var credits = UIManager.Instance.CreateNewUIElement<PopupCredits>(UIElementType.PopupCredits, true, true);
            EngineHost.Frame();

            Assert.Same(credits, UIManager.Instance.GetTopPopup());
            Assert.Same(help, UIManager.Instance.GetUiElement<PopupHelp>());
            Assert.True(UIManager.Instance.PopupShown<PopupCredits>());

            credits.Close();
            EngineHost.Frame();

            Assert.Same(help, UIManager.Instance.GetTopPopup());
            Assert.Null(UIManager.Instance.GetUiElement<PopupCredits>());
            // Help opened as a part of the screen, not as a modal popup: no popup is open.
            Assert.False(UIManager.Instance.IsOpenedPopups);
            // Help is missing from the events, so opening it this way raised no PopupOpened.
            Assert.Equal(new[] { "opened PopupCredits", "closed PopupCredits" }, _events);
        }

        [Fact]
        public void LoadingPopupIsFoundAndRemovedOnce()
        {
            UIManager.Instance.CreateNewUIElement<PopupHelp>(UIElementType.PopupHelp);
            var loading = UIManager.Instance.CreateNewUIElement<PopupBase>(UIElementType.LoadingBar, true, false);
            EngineHost.Frame();

            // Although it is asked for as PopupBase, the LoadingBar type still yields a
            // PopupLoadingBar.
            Assert.IsType<PopupLoadingBar>(loading);
            Assert.Same(loading, UIManager.Instance.GetLoadingPopup());

            UIManager.Instance.RemoveElement(UIManager.Instance.GetLoadingPopup());
            // The second call gets whatever GetLoadingPopup returns once the bar is gone. The
            // events show a single close, so this call removes nothing more.
            UIManager.Instance.RemoveElement(UIManager.Instance.GetLoadingPopup());

            Assert.Null(UIManager.Instance.GetLoadingPopup());
            Assert.Equal(new[] { "opened PopupHelp", "opened LoadingBar", "closed LoadingBar" }, _events);
        }

        [Fact]
        public void ReachingANewFrameOpensTheAvatarPopupOnTheMapAndItsClaimGivesTheReward()
        {
            LevelsStorage.Instance.Initialize();
            LevelsStorage.Instance.LoadLevelTypes();
            UserStorage.Instance.Initialize();
            BoostsManager.Instance.Initialize();
            for (var level = 0; level < 5; level++)
            {
                LevelsStorage.Instance.UpdateLevelProgress(level, new LevelProgress(1000, 1));
            }

            // As MapScene does on the way back from level 5, which opened level 6 (the ivy frame).
            MapTests.BuildMap();
            MapManager.Instance.Initialize();
            MapManager.Instance.InitMap(new MapNavigationArgs(4, true));
            // The avatar manager opens the popup in one frame's Update; the popup starts in the next.
            EngineHost.Frame();
            EngineHost.Frame();
            var popup = UIManager.Instance.GetUiElement<PopupAvatar>();
            Assert.Equal("Meet your new avatar frame!", Text(popup, "TextMessageIntroducing"));

            Click(popup, "BtnOkIntroducing");
            // Passing true includes inactive labels. The second _rewardLabel in hierarchy order
            // shows "+2", matching the two gems the claim below adds.
            Assert.Equal("+2", popup.GetComponentsInChildren<UILabel>(true).Where(l => l.name == "_rewardLabel").ElementAt(1).text);
            Click(popup, "BtnClimeReward");

            Assert.Equal(2, UserStorage.Instance.Gems.TotalValue);
            Assert.Equal(1, BoostsManager.Instance.GetBoostByType(BoostType.Bomb).Amount.TotalValue);
            Assert.Equal("FrameIvy", UserStorage.Instance.FrameAvatar);
            // Keep playing closes the popup, so its reference now compares equal to null.
            Click(popup, "BtnOkKeepPlaying");
            Assert.True(popup == null);
        }

        [Fact]
        public void ASceneChangeTakesTheOpenPopupsAway()
        {
            UIManager.Instance.CreateNewUIElement<PopupHelp>(UIElementType.PopupHelp);
            EngineHost.Frame();

            EngineHost.LoadScene("Game");

            // Loading the Game scene leaves no popup open and none on top, without any close call
            // from the test.
            Assert.False(UIManager.Instance.IsOpenedPopups);
            Assert.Null(UIManager.Instance.GetTopPopup());
        }
    }
}
