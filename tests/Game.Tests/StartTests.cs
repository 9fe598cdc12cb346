using System;
using System.IO;
using Xunit;

namespace Game.Tests
{
    public class StartTests : EngineTestBase
    {
        [Fact]
        public void StartRunsBootstraperThroughItsLastStepThenTypedCommandsUntilQuit()
        {
            var output = new StringWriter();
            TextReader oldIn = Console.In;
            TextWriter oldOut = Console.Out;
            Environment.SetEnvironmentVariable("GAME_DATA", UnityEngine.EngineHost.DataPath);
            Console.SetIn(new StringReader("wait 1\nscreen\nquit\nscreen\n"));
            Console.SetOut(output);
            try
            {
                Assert.Equal(0, Example.Program.Main(new string[0]));
            }
            finally
            {
                Console.SetIn(oldIn);
                Console.SetOut(oldOut);
            }
            string[] screens = output.ToString().Split("Scene Map");
            Assert.Equal(2, screens.Length);
            Assert.Contains(Environment.NewLine + "DebugLogger" + Environment.NewLine, screens[0]);
            Assert.Contains("Map: MapScene", screens[1]);
            Assert.Contains("Application.Quit", screens[1]);
        }
    }
}
