// Stand-in for the game's server: starts the listener on 127.0.0.1 at the port given as the first
// argument, or else at the port of the game's settings resource (Settings/ServerConstants), and
// runs until stopped (Ctrl+C). Every request and answer is logged to standard output.
using System;
using System.IO;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : SettingsPort();
            var listener = new GameServerListener(port);
            listener.Start();
            Console.WriteLine("Game server stand-in listening on http://127.0.0.1:{0}/", port);

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            stop.WaitOne();
            listener.Stop();
            return 0;
        }

        /// <summary>
        /// The port of ServerHost in src/Assets/Resources/Settings/ServerConstants.json, found above
        /// the running program.
        /// </summary>
        private static int SettingsPort()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string path = Path.Combine(dir.FullName, "src", "Assets", "Resources", "Settings", "ServerConstants.json");
                if (File.Exists(path))
                {
                    using (var settings = JsonDocument.Parse(File.ReadAllText(path)))
                    {
                        string host = settings.RootElement.GetProperty("ServerHost").GetString();
                        return int.Parse(host.Substring(host.LastIndexOf(':') + 1));
                    }
                }
            }
            throw new InvalidOperationException("No port given and no settings resource found");
        }
    }
}
