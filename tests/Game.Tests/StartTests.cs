using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests : ServerTestBase
    {
        /// <summary>
        /// Starts the game as `dotnet run --project example` does, with the typed input, in this
        /// test's data folder; returns what it printed.
        /// </summary>
        private static string Start(string input)
        {
            var output = new StringWriter();
            TextReader oldIn = Console.In;
            TextWriter oldOut = Console.Out;
            Environment.SetEnvironmentVariable("GAME_DATA", EngineHost.DataPath);
            Console.SetIn(new StringReader(input));
            Console.SetOut(output);
            // The finally restores the real console even when Main throws or the exit-code assert
            // fails, so later tests print normally.
            try
            {
                Assert.Equal(0, Example.Program.Main(new string[0]));
            }
            finally
            {
                Console.SetIn(oldIn);
                Console.SetOut(oldOut);
            }
            return output.ToString();
        }

        [Fact]
        public void StartDownloadsTheBundlesThenTheMapPlaysItsMusicAndTheNextStartTakesTheStoredCopies()
        {
            UseServer(StandInServer.Port);

            string first = Start("screen\nquit\n");
            Assert.Contains("Asset bundles loaded", first);
            // The second start below relies on these four stored files to report cached bundles.
            Assert.Equal(4, Directory.GetFiles(Path.Combine(EngineHost.DataPath, "AssetBundles")).Length);
            Assert.Contains("AudioSource \"playing LQ Menu Music\"", first);

            NewLaunch();
            string second = Start("screen\nquit\n");
            Assert.Contains("Bundles is cached", second);
            Assert.Contains("Asset bundles loaded", second);
            Assert.Contains("AudioSource \"playing LQ Menu Music\"", second);
        }

        [Fact]
        public void StartGoesOnToTheMapWhenTheDownloadFailsThenRunsTypedCommandsUntilQuit()
        {
            // FreePort stops its listener before returning, so nothing answers on this port.
            UseServer(FreePort());

            string[] screens = Start("wait 1\nscreen\nquit\nscreen\n").Split("Scene Map");
            // Two parts means "Scene Map" was printed once: the first part covers start-up, the
            // second the map and the quit.
            Assert.Equal(2, screens.Length);
            Assert.Contains("Asset bundles not loaded", screens[0]);
            Assert.Contains(Environment.NewLine + "DebugLogger" + Environment.NewLine, screens[0]);
            Assert.Contains("Map: MapScene", screens[1]);
            Assert.DoesNotContain("playing", screens[1]);
            Assert.Contains("Application.Quit", screens[1]);
        }
    }
}
