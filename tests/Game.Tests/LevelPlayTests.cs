using System;
using System.Linq;
using System.Reflection;
using Assets.Scripts.AssetLoader;
using Assets.Scripts.Boosts;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Game.Scenes.GameScene;
using Assets.Scripts.Game.Scenes.GameScene.Separated;
using Assets.Scripts.Game.UI;
using Assets.Scripts.Game.UI.MovingPopup;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.GUI.Popups.BoostsPanel;
using Assets.Scripts.GUI.Popups.RatingPanel;
using Assets.Scripts.Navigation;
using Assets.Scripts.Navigation.Scenes;
using Assets.Scripts.Navigation.Scenes.Map;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server;
using Assets.Scripts.Server.ACS;
using Assets.Scripts.Server.Levels;
using Assets.Scripts.Server.Rating;
using Assets.Scripts.Server.Store;
using Assets.Scripts.Settings.GlobalInfo;
using Assets.Scripts.Shared;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A level played in the Game scene as the player gets there: the services the start readies,
    /// a navigation with the level's args, the scene's own objects (cameras, background, HUD, tile
    /// grid, scroll arrows) next to its entry object, and input on the board, whose cell (x, y)
    /// lies at world and screen point (3x, 3y).
    /// </summary>
    internal static class GameLevel
    {
        /// <summary>
        /// The Map scene's stand-in: it only records the args the level left with.
        /// </summary>
        private class MapProbe : BaseScene
        {
            public override SceneType SceneType { get { return SceneType.Map; } }

            public override void OnNavigatedTo(NavigationArgs args)
            {
                LastMapArgs = args as MapNavigationArgs;
            }

            public override void OnNavigatedFrom()
            {
                UnitySingleton<BackButtonManager>.Instance.BackButtonAction -= BackButtonActions;
            }
        }

        public static MapNavigationArgs LastMapArgs { get; private set; }

        /// <summary>
        /// Registers the Game scene's entry and the map's stand-in, and readies what the start
        /// readies for a level: storages, ACS, settings, boosts, audio and banner texts.
        /// </summary>
        public static void Open()
        {
            EngineHost.RegisterScene("Game", typeof(GameScene));
            EngineHost.RegisterScene("Map", typeof(MapProbe));
            LastMapArgs = null;

            LevelsStorage.Instance.Initialize();
            UserStorage.Instance.Initialize();
            PurchaseStorage.Instance.Initialize();
            ACSController.Instance.Initialize();
            GlobalInfo.Instance.Initialize();
            BoostsManager.Instance.Initialize();
            AudioManager.Instance.Initialize();
            MovingPopupHelper.Instance.Initialize();
        }

        /// <summary>
        /// Goes to the map, so a level still running is left as the player would leave it.
        /// </summary>
        public static void Close()
        {
            if (NavigationService.CurrentSceneType == SceneType.Game)
            {
                NavigationService.Navigate(new MapNavigationArgs(0));
                EngineHost.Frame();
            }
            EngineHost.RegisterScene("Game", null);
            EngineHost.RegisterScene("Map", null);
        }

        /// <summary>
        /// Navigates to the level and runs until the board's opening animation is over and the
        /// game has started; the HUD holds the boosts panel when asked.
        /// </summary>
        public static void Start(int levelNumber, bool boostsPanel = false)
        {
            NavigationService.Navigate(new GameNavigationArgs(levelNumber, false));
            EngineHost.LoadScene("Game");
            CreateSceneObjects(boostsPanel);
            Run(5f);
        }

        /// <summary>
        /// Runs the frames of that many seconds at normal speed; unlike EngineHost.Run it ends
        /// while a popup has paused the game (time scale 0).
        /// </summary>
        public static void Run(float seconds)
        {
            for (var frame = 0; frame < seconds / EngineHost.FrameStep; frame++)
            {
                EngineHost.Frame();
            }
        }

        /// <summary>
        /// Presses on the first cell, moves over the cells in between and lets go on the last.
        /// </summary>
        public static void Drag(int x1, int y1, int x2, int y2)
        {
            int steps = 2 * Math.Max(Math.Abs(x2 - x1), Math.Abs(y2 - y1));
            for (int i = 0; i <= steps; i++)
            {
                Input.Press(3f * (x1 + (x2 - x1) * i / (float) steps), 3f * (y1 + (y2 - y1) * i / (float) steps));
                EngineHost.Frame();
            }
            Input.Release(3f * x2, 3f * y2);
            EngineHost.Frame();
        }

        public static void Click(string name)
        {
            GameObject.Find(name).SendMessage("OnClick");
            EngineHost.Frame();
        }

        #region scene objects

        private static void CreateSceneObjects(bool boostsPanel)
        {
            Tagged("BackgroundTexture", "BackgroundTexture").AddComponent<UITexture>();
            Tagged("Main Camera", "MainCamera").AddComponent<Camera>();
            Tagged("ParticlesCamera", "ParticlesCamera").AddComponent<Camera>();
            var hudCamera = Tagged("HudCamera", "HudCamera");
            hudCamera.AddComponent<Camera>();
            hudCamera.AddComponent<UICamera>();
            var hud = new GameObject("Hud");
            hud.SetActive(false);
            hud.transform.parent = hudCamera.transform;
            BindParts(hud.AddComponent<HudController>());
            hud.SetActive(true);
            new GameObject("ArrowIcons").AddComponent<ArrowIconsController>().transform.parent = hudCamera.transform;
            new GameObject("CellBackgroundGridManager").AddComponent<CellBackgroundGridManager>();
            if (boostsPanel)
            {
                CreateBoostsPanel(hud.transform);
            }
        }

        /// <summary>
        /// The boosts panel with its four slots, each clicked through its event raiser and its
        /// collider, and the ad strip's sprite.
        /// </summary>
        private static void CreateBoostsPanel(Transform hud)
        {
            var go = new GameObject("BoostsPanel");
            go.SetActive(false);
            go.transform.parent = hud;
            var panel = go.AddComponent<GameBoostsPanel>();
            var slots = new GameBoostItem[4];
            for (int i = 0; i < slots.Length; i++)
            {
                var slot = new GameObject("Boost" + i);
                slot.transform.parent = go.transform;
                slot.AddComponent<UIEventRaiser>();
                slot.AddComponent<BoxCollider>();
                slots[i] = slot.AddComponent<GameBoostItem>();
                typeof(GameBoostItem).GetField("_boostsPanel", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(slots[i], panel);
                BindParts(slots[i]);
            }
            typeof(GameBoostsPanel).GetField("_boostItems", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(panel, slots);
            BindParts(panel);
            panel._adPanel.AddComponent<UISprite>();
            go.SetActive(true);
        }

        private static GameObject Tagged(string name, string tag)
        {
            var go = new GameObject(name);
            go.tag = tag;
            return go;
        }

        /// <summary>
        /// Each serialized part gets a child named after its field, carrying its type, the
        /// animators and labels the scene's art gives it, and parts of its own in turn; an array
        /// of parts gets three; a part already set stays. The parts wake when the whole is bound,
        /// as a scene's objects do.
        /// </summary>
        private static void BindParts(Component component)
        {
            for (var type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null || field.GetValue(component) != null)
                    {
                        continue;
                    }
                    if (field.FieldType.IsArray && IsPart(field.FieldType.GetElementType()))
                    {
                        var array = Array.CreateInstance(field.FieldType.GetElementType(), 3);
                        for (int i = 0; i < array.Length; i++)
                        {
                            array.SetValue(Part(component, field.Name + i, field.FieldType.GetElementType()), i);
                        }
                        field.SetValue(component, array);
                    }
                    else if (IsPart(field.FieldType))
                    {
                        field.SetValue(component, Part(component, field.Name, field.FieldType));
                    }
                }
            }
        }

        private static object Part(Component owner, string name, Type type)
        {
            var child = new GameObject(name);
            child.transform.parent = owner.transform;
            child.SetActive(false);
            if (type == typeof(GameObject))
            {
                child.SetActive(true);
                return child;
            }
            child.AddComponent<Animator>();
            child.AddComponent<Animation>();
            bool isGamePart = typeof(MonoBehaviour).IsAssignableFrom(type) && type.Assembly == typeof(HudController).Assembly;
            if (isGamePart)
            {
                child.AddComponent<UISlider>();
                child.AddComponent<UILabel>();
            }
            if (typeof(UIButton).IsAssignableFrom(type))
            {
                child.AddComponent<UIEventRaiser>();
            }
            var part = child.GetComponent(type) ?? child.AddComponent(type);
            if (isGamePart)
            {
                BindParts(part);
            }
            child.SetActive(true);
            return part;
        }

        private static bool IsPart(Type type)
        {
            return type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract);
        }

        #endregion
    }

    public class LevelPlayTests : ServerTestBase, IDisposable
    {
        public LevelPlayTests()
        {
            GameLevel.Open();
        }

        void IDisposable.Dispose()
        {
            GameLevel.Close();
        }

        [Fact]
        public void WinningSavesTheResultOpensTheNextLevelAndShowsTheClaimThenTheWinPopup()
        {
            // The launch's loading step takes the asset bundles, which hold the victory sound.
            UseServer(StandInServer.Port);
            EngineHost.RegisterScene(AssetBundlesLoadingScene.SceneName, typeof(AssetBundlesLoadingScene));
            EngineHost.LoadScene(AssetBundlesLoadingScene.SceneName);
            RunUntil(() => EngineHost.CurrentScene == "Map");

            GameLevel.Start(2);
            Assert.Equal(4, UserStorage.Instance.Energy.TotalValue);
            Assert.Equal(1, ACSStorage.Instance.LevelAttempts[2].UserAttempts.TotalValue);

            // The red first column is a track of five; it reaches the score target at once.
            GameLevel.Drag(0, 0, 0, 4);
            GameLevel.Run(20f);

            var progress = LevelsStorage.Instance.LevelsProgress[2];
            Assert.True(progress.IsFinished);
            Assert.Equal(Scorer<BaseGameObject>.Instance.TotalScoreCount, progress.Score);
            Assert.Equal(3, progress.Stars);
            Assert.Equal(3, LevelsStorage.Instance.MaxOpenedLevel);
            Assert.Equal(5, UserStorage.Instance.Energy.TotalValue);
            var rows = UIManager.Instance.GetUiElement<PopupClaim>().GetComponentsInChildren<UserRatingView>();
            Assert.Equal(new[] { "You", "Nick", "Eddy", "George" }, rows.Select(r => r.name));

            GameLevel.Click("NextButton");
            GameLevel.Run(1f);
            Assert.Null(UIManager.Instance.GetUiElement<PopupClaim>());
            rows = UIManager.Instance.GetUiElement<PopupWin>().GetComponentsInChildren<UserRatingView>();
            Assert.Equal(new[] { "You", "Nick", "Eddy", "George" }, rows.Select(r => r.name));
        }

        [Fact]
        public void PassingAFriendsScoreShowsTheBeatPopupAndLaterRatingsListThePlayerOnce()
        {
            UseServer(StandInServer.Port);
            Login(NewToken());
            bool synchronized = false;
            ServerTools.Instance.ProgressSynchronized += () => synchronized = true;
            LevelsStorage.Instance.UpdateLevelProgress(20, new LevelProgress(50, 1));
            RunUntil(() => synchronized);
            var friend = ServerTools.Instance.User;
            ServerTools.Instance.Logout();
            NewDevice();
            GameLevel.Open();
            Login(NewToken());
            EngineHost.RegisterScene(AssetBundlesLoadingScene.SceneName, typeof(AssetBundlesLoadingScene));
            EngineHost.LoadScene(AssetBundlesLoadingScene.SceneName);
            RunUntil(() => EngineHost.CurrentScene == "Map");
            DownloadRowOfThreeReds(20);
            // The level's rating, as the level popup's high scores download it before the level.
            new LevelRatingRequest(20).RunAsync();
            RunUntil(() => RatingCache.Instance.GetLevelRating(20) != null);

            GameLevel.Start(20);
            GameLevel.Drag(0, 0, 2, 0);
            GameLevel.Run(30f);
            GameLevel.Click("NextButton");
            GameLevel.Run(1f);
            var beat = UIManager.Instance.GetUiElement<PopupBeat>();
            Assert.Equal(friend.Name, beat.GetComponentsInChildren<UILabel>().Single(label => label.name == "_nameFriend").text);
            GameLevel.Click("CloseButton");

            // The same level again: its rating holds the friend, and the player as "You" alone.
            GameLevel.Start(20);
            GameLevel.Drag(0, 0, 2, 0);
            GameLevel.Run(30f);
            var rows = UIManager.Instance.GetUiElement<PopupClaim>().GetComponentsInChildren<UserRatingView>();
            Assert.Equal(new[] { "You", friend.Name, "Nick", "Eddy", "George" }, rows.Select(r => r.name));
        }

        [Fact]
        public void WinOnABoardOfFewerGemsThanMovesLeftStillEndsInTheClaim()
        {
            // After the win, the bonus round has three gems to turn into power-ups for its six.
            DownloadRowOfThreeReds(2);

            GameLevel.Start(2);
            GameLevel.Drag(0, 0, 2, 0);
            GameLevel.Run(30f);

            Assert.True(LevelsStorage.Instance.LevelsProgress[2].IsFinished);
            Assert.NotNull(UIManager.Instance.GetUiElement<PopupClaim>());
        }

        /// <summary>
        /// A downloaded level in the place of the shipped one: one row of three red gems, red gems
        /// alone to come, and twelve moves for a score of five.
        /// </summary>
        private static void DownloadRowOfThreeReds(int levelNumber)
        {
            const string xml = "<Level><Task p1=\"1\" p2=\"2\" p3=\"3\"/><T t=\"0\" o1=\"5\"/><L t=\"0\" v=\"12\"/><Drop/>" +
                               "<Spawn e1=\"100\" e2=\"0\" e3=\"0\" e4=\"0\" e5=\"0\"/>" +
                               "<Grid rows=\"1\" cols=\"3\"><C t=\"gem\" c=\"red\"/><C t=\"gem\" c=\"red\"/><C t=\"gem\" c=\"red\"/></Grid></Level>";
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Application.persistentDataPath, "ServerLevels"));
            System.IO.File.WriteAllText(System.IO.Path.Combine(Application.persistentDataPath, string.Format(LevelsUpdater.ServerLevelPathTemplate, levelNumber + 1)), CryptoScript.Crypt(xml));
        }

        [Fact]
        public void RunningOutOfTimeOffersAContinueOnlyWhenOneIsOnSale()
        {
            // A new player: continues go on sale from level 2 on.
            GameLevel.Start(3);
            GameLevel.Run(95f);
            Assert.NotNull(UIManager.Instance.GetUiElement<PopupLose>());
            Assert.Null(UIManager.Instance.GetUiElement<PopupOutOfLimit>());
            Assert.False(LevelsStorage.Instance.LevelsProgress[3].IsFinished);
            Assert.Equal(4, UserStorage.Instance.Energy.TotalValue);
            GameLevel.Close();
            GameLevel.Open();

            for (var level = 0; level < 3; level++)
            {
                LevelsStorage.Instance.UpdateLevelProgress(level, new LevelProgress(1000, 3));
            }
            GameLevel.Start(3);
            GameLevel.Run(95f);
            Assert.NotNull(UIManager.Instance.GetUiElement<PopupOutOfLimit>());
            Assert.Null(UIManager.Instance.GetUiElement<PopupLose>());
        }

        [Fact]
        public void RestartingOrQuittingThroughPauseLeavesTheLevelAndItsEnergy()
        {
            GameLevel.Start(2);
            GameLevel.Click("_pauseButton");
            GameLevel.Click("BtnRestartLevel");
            GameLevel.Click("OkButton");
            EngineHost.Frame();
            Assert.Equal(2, GameLevel.LastMapArgs.LevelToStart);
            Assert.Throws<Exception>(() => GameManager<BaseGameObject>.Instance);
            Assert.Equal(4, UserStorage.Instance.Energy.TotalValue);

            GameLevel.Start(2);
            UnitySingleton<BackButtonManager>.Instance.OnBackButton();
            EngineHost.Frame();
            GameLevel.Click("BtnReturnToMap");
            GameLevel.Click("OkButton");
            EngineHost.Frame();
            Assert.Null(GameLevel.LastMapArgs.LevelToStart);
            Assert.Equal(3, UserStorage.Instance.Energy.TotalValue);
            Assert.False(LevelsStorage.Instance.LevelsProgress[2].IsFinished);
        }
    }
}
