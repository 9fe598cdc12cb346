// The start: does Unity's part and no more. It sets the data folders, registers each scene's
// entry class by scene name, loads the first scene ("Loading", which downloads the asset bundles
// and goes on to "Map"), runs frames at the clock's pace, and reads typed commands from standard
// input, one a line (README lists them).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Assets.Scripts.AssetLoader;
using Assets.Scripts.DailyEvent;
using Assets.Scripts.Game.Scenes.GameScene;
using Assets.Scripts.Map;
using Assets.Scripts.Navigation.Scenes;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        private const string FirstScene = AssetBundlesLoadingScene.SceneName;

        public static int Main(string[] args)
        {
            EngineHost.DataPath = Environment.GetEnvironmentVariable("GAME_DATA")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "match3-game");
            RegisterScenes();
            EngineHost.LoadScene(FirstScene);
            Wait(6f);

            string line;
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            return 0;
        }

        /// <summary>
        /// Scene name to the entry class that a scene's root object carries: the first scene's
        /// loading step, and each scene entry class of the game (a BaseScene) under the name of its
        /// SceneType, the name that NavigationService loads.
        /// </summary>
        private static void RegisterScenes()
        {
            EngineHost.RegisterScene(AssetBundlesLoadingScene.SceneName, typeof(AssetBundlesLoadingScene));
            EngineHost.RegisterScene(SceneType.Map.ToString(), typeof(MapScene));
            EngineHost.RegisterScene(SceneType.Game.ToString(), typeof(GameScene));
            EngineHost.RegisterScene(SceneType.DailyEvent.ToString(), typeof(DailyEventScene));
        }

        private static void Run(string[] words)
        {
            if (words.Length == 0)
            {
                return;
            }
            switch (words[0])
            {
                case "click":
                    Click(string.Join(" ", words.Skip(1)));
                    break;
                case "touch":
                    Drag(Number(words, 1), Number(words, 2), Number(words, 1), Number(words, 2));
                    break;
                case "drag":
                    Drag(Number(words, 1), Number(words, 2), Number(words, 3), Number(words, 4));
                    break;
                case "wait":
                    Wait(Number(words, 1));
                    break;
                case "screen":
                    PrintScreen();
                    break;
                case "back":
                    Input.PressKey(KeyCode.Escape);
                    EngineHost.Frame();
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine("Commands: click NAME, touch X Y, drag X1 Y1 X2 Y2, back, wait SECONDS, screen, quit");
                    break;
            }
        }

        /// <summary>
        /// Runs frames for that many seconds of game time at the clock's pace, as a device shows
        /// them, so what the game waits for outside (a download, the server) takes its real time.
        /// </summary>
        private static void Wait(float seconds)
        {
            var clock = Stopwatch.StartNew();
            for (int frame = 1; frame * EngineHost.FrameStep <= seconds && !EngineHost.QuitRequested; frame++)
            {
                EngineHost.Frame();
                TimeSpan due = TimeSpan.FromSeconds(frame * EngineHost.FrameStep);
                if (clock.Elapsed < due)
                {
                    Thread.Sleep(due - clock.Elapsed);
                }
            }
        }

        private static float Number(string[] words, int index)
        {
            return words.Length > index ? float.Parse(words[index], System.Globalization.CultureInfo.InvariantCulture) : 0f;
        }

        /// <summary>
        /// An NGUI click: the object of that name hears OnClick, then a frame runs.
        /// </summary>
        private static void Click(string name)
        {
            GameObject target = GameObject.Find(name);
            if (target == null)
            {
                Console.WriteLine("No active object named " + name);
                return;
            }
            target.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            EngineHost.Frame();
        }

        /// <summary>
        /// Presses at the first point, moves to the second over a few frames and lets go there.
        /// </summary>
        private static void Drag(float x1, float y1, float x2, float y2)
        {
            const int steps = 5;
            for (int i = 0; i <= steps; i++)
            {
                Input.Press(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps);
                EngineHost.Frame();
            }
            Input.Release(x2, y2);
            EngineHost.Frame();
        }

        /// <summary>
        /// The screen's stand-in: each active object's path and components, with the text of each
        /// component that shows one and the clip of each audio source that plays.
        /// </summary>
        private static void PrintScreen()
        {
            Console.WriteLine("Scene " + EngineHost.CurrentScene);
            foreach (GameObject root in EngineHost.Roots())
            {
                Print(root.transform, root.name);
            }
        }

        private static void Print(Transform item, string path)
        {
            if (!item.gameObject.activeInHierarchy)
            {
                return;
            }
            var parts = new List<string>();
            foreach (Component component in item.GetComponents<Component>().Skip(1))
            {
                PropertyInfo text = component.GetType().GetProperty("text", typeof(string));
                string shown = text == null ? null : text.GetValue(component) as string;
                var audio = component as AudioSource;
                if (audio != null && audio.isPlaying)
                {
                    shown = "playing " + audio.clip.name;
                }
                parts.Add(component.GetType().Name + (string.IsNullOrEmpty(shown) ? "" : " \"" + shown + "\""));
            }
            Console.WriteLine("  " + path + (parts.Count == 0 ? "" : ": " + string.Join(", ", parts)));
            foreach (Transform child in item)
            {
                Print(child, path + "/" + child.name);
            }
        }
    }
}
