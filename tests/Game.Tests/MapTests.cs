using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GameData;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.GUI.Popups;
using Assets.Scripts.GUI.Popups.DailyBonus;
using Assets.Scripts.Map;
using Assets.Scripts.Map.Manager;
using Assets.Scripts.Map.UI;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server;
using Assets.Scripts.Server.DailyEvent;
using Assets.Scripts.Settings.Application;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// The map as the start opens it, with the widgets the Map scene holds: its level nodes, each
    /// with its icon, digits, glow and stars, and its buttons, under the map's touch handler.
    /// </summary>
    public class MapTests : ServerTestBase
    {
        private const int FriendLevel = 7;

        /// <summary>
        /// Loads the Map scene as the start does and builds the scene's widgets before its first
        /// frame.
        /// </summary>
        private static void OpenMap()
        {
            EngineHost.RegisterScene("Map", typeof(MapScene));
            EngineHost.LoadScene("Map");
            BuildMap();
        }

        internal static void BuildMap()
        {
            var map = new GameObject("Map");
            map.SetActive(false);
            var levels = new GameObject("Levels");
            levels.transform.parent = map.transform;
            for (int number = 1; number <= Assets.Scripts.Map.Constants.ConstLevel.LevelsCount; number++)
            {
                LevelNode(levels.transform, number);
            }
            Part(map.transform, "ButtonBag").AddComponent<BoxCollider>();
            var xCoins = Part(map.transform, "ButtonXCoins");
            xCoins.AddComponent<BoxCollider>();
            xCoins.AddComponent<UIButton>();
            Part(xCoins.transform, "Texture").AddComponent<UITexture>();
            Part(xCoins.transform, "XDealsText").SetActive(false);
            map.AddComponent<UITouchMapAction>();
            map.SetActive(true);
        }

        private static void LevelNode(Transform levels, int number)
        {
            var node = Part(levels, "lt_" + number);
            node.transform.localPosition = new Vector3(number % 2 * 100, number * 100, 0);
            node.AddComponent<BoxCollider>();
            var icon = Part(node.transform, "Node");
            icon.AddComponent<MeshRenderer>();
            var iconMap = icon.AddComponent<UIIconMap>();
            foreach (string digit in new[] { "number_1", "number_2", "number_3" })
            {
                var part = Part(icon.transform, digit);
                part.AddComponent<MeshRenderer>();
                typeof(UIIconMap).GetField(digit, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(iconMap, part);
            }
            var glow = Part(icon.transform, "Glow");
            glow.AddComponent<Animator>();
            glow.AddComponent<MeshRenderer>();
            glow.AddComponent<UIRotateIconGlow>();
            iconMap.Stars = Enumerable.Range(0, 3).Select(i => Part(icon.transform, "Star" + i)).ToList();
            iconMap.Stars.ForEach(star => star.SetActive(false));
        }

        private static GameObject Part(Transform parent, string name)
        {
            var part = new GameObject(name);
            part.transform.parent = parent;
            return part;
        }

        /// <summary>
        /// Wins the level while signed in; the result reaches the server before the next.
        /// </summary>
        private static void Win(int level, int stars)
        {
            LevelsStorage.Instance.UpdateLevelProgress(level, new LevelProgress(300 * stars, stars));
            RunRequests();
        }

        /// <summary>
        /// The avatar frame that the profile's frame view shows.
        /// </summary>
        private static string Frame(PopupProfile profile)
        {
            return profile.GetComponentsInChildren<UISprite>().Single(sprite => sprite.name == "_avatarFrame0").spriteName;
        }

        private static UIIconMap Icon(int level)
        {
            return MapManager.Instance.LevelMapsList[level];
        }

        /// <summary>
        /// The icons that hold the daily event's tower.
        /// </summary>
        private static IEnumerable<Transform> TowerHolders()
        {
            return Object.FindObjectsOfType<Transform>().Where(part => part.name == "TowerIcon(Clone)").Select(tower => tower.parent);
        }

        [Fact]
        public void MapShowsTheSavedProgressAFriendAtHisLevelAndOpensTheProfileAndTheRating()
        {
            UseServer(StandInServer.Port);
            Login(NewToken());
            for (int level = 0; level < FriendLevel; level++)
            {
                Win(level, 3);
            }
            string friend = ServerTools.Instance.User.Id;
            ServerTools.Instance.Logout();

            // This player has won nine levels, with one to three stars.
            NewDevice();
            Login(NewToken());
            for (int level = 0; level < 9; level++)
            {
                Win(level, level % 3 + 1);
            }
            OpenMap();
            RunUntil(() => Object.FindObjectsOfType<UIAvatarOnline>().Any(avatar => avatar.Id == friend));

            for (int level = 0; level < 9; level++)
            {
                Assert.Equal(level % 3 + 1, Icon(level).Stars.Count(star => star.activeSelf));
            }
            Assert.All(Icon(9).Stars, star => Assert.False(star.activeSelf));
            Assert.True(Icon(9).GetComponentInChildren<UIRotateIconGlow>().enabled);
            Assert.False(Icon(8).GetComponentInChildren<UIRotateIconGlow>().enabled);
            var friendAvatar = Object.FindObjectsOfType<UIAvatarOnline>().Single(avatar => avatar.Id == friend).transform.parent;
            Assert.Equal("Av_" + FriendLevel + "(Clone)", friendAvatar.name);
            Assert.Equal(MapManager.Instance.LevelPosition[FriendLevel].y, friendAvatar.localPosition.y + 50);

            // Nine levels won: the rate it popup opens; a rating of four stars is kept.
            var rateIt = UIManager.Instance.GetUiElement<PopupRateIt>();
            Assert.NotNull(rateIt);
            Click(rateIt, "4");
            Assert.Equal(4, AppSettings.Instance.RateCounter);
            EngineHost.Run(2f);
            Assert.Null(UIManager.Instance.GetUiElement<PopupRateIt>());

            // The daily bonus of the sign-in waited for the rating to close.
            var dailyBonus = UIManager.Instance.GetUiElement<PopupDailyBonus>();
            Assert.NotNull(dailyBonus);
            Click(dailyBonus, "_collectButton");
            EngineHost.Run(2f);
            Assert.False(UIManager.Instance.IsOpenedPopups);

            GameObject.Find("ButtonBag").SendMessage("OnClick");
            EngineHost.Frame();
            var profile = UIManager.Instance.GetUiElement<PopupProfile>();
            Assert.Equal("FrameIvy", Frame(profile));
            Click(profile, "_btnChangeAvatarRight0");
            Assert.Equal("frame_avatar", Frame(profile));
            Assert.Equal("frame_avatar", UserStorage.Instance.FrameAvatar);
        }

        [Fact]
        public void MapMarksTheDailyEventLevelWithItsTowerWhichMovesOnOnceTheLevelIsWon()
        {
            UseServer(StandInServer.Port);
            Login(NewToken());
            Win(0, 3);
            Win(1, 3);
            Post("dailyevent", "{\"event\":{\"id\":\"e1\",\"time\":{\"start\":\"" + DateTime.Now.AddHours(-1).ToString("o") + "\",\"end\":\"" + DateTime.Now.AddHours(1).ToString("o") + "\"},"
                + "\"levels\":[{\"level\":1,\"reward\":{\"type\":\"Gems\",\"amount\":5}},{\"level\":2,\"reward\":{\"type\":\"Gems\",\"amount\":5}},{\"level\":5,\"reward\":{\"type\":\"Gems\",\"amount\":5}}],"
                + "\"rewards\":[{\"type\":\"Gems\",\"amount\":20}]}}");

            OpenMap();
            RunUntil(() => TowerHolders().Any());
            Assert.Equal(new[] { Icon(1).transform }, TowerHolders());

            // The event's level is won, as WorkerWin marks it: the tower goes to the next one.
            DailyEventManager.Instance.UpdateLevelProgress(1, new LevelResult { IsWin = true });
            EngineHost.Frame();
            Assert.Equal(new[] { Icon(2).transform }, TowerHolders());
            RunRequests();

            // The next launch shows the stored event at once and runs the map to its end.
            Restart();
            OpenMap();
            EngineHost.Frame();
            Assert.Equal(new[] { Icon(2).transform }, TowerHolders());
            RunUntil(() => UIManager.Instance.GetUiElement<PopupDailyBonus>() != null);
        }
    }
}
