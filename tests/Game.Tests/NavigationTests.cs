/*
 * Tests scene navigation and back-button routing through EngineHost, NavigationService and the
 * BackButtonManager singleton. Two probe scene types write each arrival, departure and back press
 * into a shared static log and keep every args object they receive. The constructor registers the
 * probes, loads Map and runs one frame, so every test starts with "Map to" already logged. A
 * Navigate call leaves the current scene at once, but the new scene's arrival only shows after the
 * next frame.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Navigation;
using Assets.Scripts.Navigation.Scenes;
using Assets.Scripts.Navigation.Scenes.Map;
using Assets.Scripts.Shared;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class NavigationTests : EngineTestBase, IDisposable
    {
        /// <summary>
        /// Static because the probes are registered only by type and hold no reference to the test
        /// instance; the constructor clears both lists so each test sees only its own calls.
        /// </summary>
        private static readonly List<string> Log = new List<string>();
        private static readonly List<NavigationArgs> Received = new List<NavigationArgs>();

        private abstract class ProbeScene : BaseScene
        {
            public override void OnNavigatedTo(NavigationArgs args)
            {
                Log.Add(SceneType + " to");
                Received.Add(args);
            }

            public override void OnNavigatedFrom()
            {
                Log.Add(SceneType + " from");
                // Unhooks the scene's back handler on leaving, so a later press reaches only the
                // new scene; the back-button test expects no "Map back" after Map is left.
                UnitySingleton<BackButtonManager>.Instance.BackButtonAction -= BackButtonActions;
            }

            public override void BackButtonActions()
            {
                Log.Add(SceneType + " back");
            }
        }

        private class MapProbe : ProbeScene
        {
            public override SceneType SceneType { get { return SceneType.Map; } }
        }

        private class GameProbe : ProbeScene
        {
            public override SceneType SceneType { get { return SceneType.Game; } }
        }

        public NavigationTests()
        {
            Log.Clear();
            Received.Clear();
            EngineHost.RegisterScene("Map", typeof(MapProbe));
            EngineHost.RegisterScene("Game", typeof(GameProbe));
            EngineHost.LoadScene("Map");
            EngineHost.Frame();
        }

        /// <summary>
        /// Explicit interface implementation: unregisters both probe types by passing null, then
        /// the unqualified Dispose() call binds to the class's public Dispose, so it does not
        /// recurse into this method.
        /// </summary>
        void IDisposable.Dispose()
        {
            EngineHost.RegisterScene("Map", null);
            EngineHost.RegisterScene("Game", null);
            Dispose();
        }

        [Fact]
        public void NavigateLeavesTheSceneThenLoadsTheArgsSceneWithTheArgs()
        {
            var mapObject = new GameObject("Map object");
            var args = new GameNavigationArgs(4, true);

            NavigationService.Navigate(args);

            // Right after Navigate, only the departure has happened; CurrentSceneType still
            // reports Map until a frame runs.
            Assert.Equal(new[] { "Map to", "Map from" }, Log);
            Assert.Equal(SceneType.Map, NavigationService.CurrentSceneType);

            EngineHost.Frame();

            Assert.Equal(new[] { "Map to", "Map from", "Game to" }, Log);
            Assert.Equal(SceneType.Game, NavigationService.CurrentSceneType);
            Assert.Equal("Game", EngineHost.CurrentScene);
            // Entry 0 is the null args of the constructor's direct LoadScene; entry 1 must be the
            // very instance passed to Navigate.
            Assert.Null(Received[0]);
            Assert.Same(args, Received[1]);
            // Unity's == reports a destroyed GameObject as null, so this checks that the object
            // went away with the Map scene.
            Assert.True(mapObject == null);
        }

        [Fact]
        public void ArgsGoOnlyToTheSceneTheyName()
        {
            // Args naming Map are followed by a direct load of Game, so Game must arrive with null
            // args, not the Map args.
            NavigationService.Navigate(new MapNavigationArgs(3));
            EngineHost.LoadScene("Game");
            EngineHost.Frame();

            Assert.Equal(SceneType.Game, NavigationService.CurrentSceneType);
            Assert.Null(Received[1]);
        }

        [Fact]
        public void BackButtonGoesToThePopupThatTakesItElseToTheRunningScene()
        {
            var backButton = UnitySingleton<BackButtonManager>.Instance;
            // With no popup handler and no pause, the press reaches the running scene and logs
            // "Map back".
            backButton.OnBackButton();

            var popupPresses = 0;
            Action popupAction = () => popupPresses++;
            // While a popup handler is attached, the press goes only to it; the log gains no scene
            // entry.
            backButton.PopupBackButtonAction += popupAction;
            backButton.OnBackButton();
            backButton.PopupBackButtonAction -= popupAction;

            // A press while paused reaches neither the popup nor the scene.
            backButton.SetPause(true);
            backButton.OnBackButton();
            backButton.SetPause(false);

            NavigationService.Navigate(new GameNavigationArgs(0, false));
            EngineHost.Frame();
            backButton.OnBackButton();

            Assert.Equal(1, popupPresses);
            // One "Map back" from the first press only; after navigation the last press reaches
            // Game, not the unhooked Map.
            Assert.Equal(new[] { "Map to", "Map back", "Map from", "Game to", "Game back" }, Log);
        }
    }
}
