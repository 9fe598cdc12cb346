using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server;
using Assets.Scripts.Server.Rating;
using Assets.Scripts.Server.Requests;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ServerTests : ServerTestBase
    {
        [Fact]
        public void LoginMergesProgressWithTheServerAndLogoutEndsTheSession()
        {
            UseServer(StandInServer.Port);
            string token = NewToken();

            // First device: two levels won, then the first sign-in, which also gives 100 gems.
            LevelsStorage.Instance.UpdateLevelProgress(0, new LevelProgress(700, 3));
            LevelsStorage.Instance.UpdateLevelProgress(1, new LevelProgress(400, 1));
            int gems = UserStorage.Instance.Gems.TotalValue;
            Login(token);
            Assert.True(ServerTools.Instance.IsLogged);
            Assert.Equal(gems + 100, UserStorage.Instance.Gems.TotalValue);
            string userId = ServerTools.Instance.User.Id;

            // Second device: level 0 won with less; signing in brings the server's levels.
            NewDevice();
            LevelsStorage.Instance.UpdateLevelProgress(0, new LevelProgress(500, 2));
            Login(token);
            Assert.Equal(userId, ServerTools.Instance.User.Id);
            Assert.Equal(700, LevelsStorage.Instance.LevelsProgress[0].Score);
            Assert.Equal(3, LevelsStorage.Instance.LevelsProgress[0].Stars);
            Assert.Equal(400, LevelsStorage.Instance.LevelsProgress[1].Score);
            Assert.Equal(2, LevelsStorage.Instance.MaxOpenedLevel);

            // The session outlasts a restart; logging out of Facebook ends it, also for the next
            // launch.
            Restart();
            Assert.True(ServerTools.Instance.IsLogged);
            Assert.Equal(userId, ServerTools.Instance.User.Id);
            bool changed = false;
            ServerTools.Instance.LoginStateChanged += () => changed = true;
            FbManager.Instance.FbLogout();
            Assert.True(changed);
            Restart();
            Assert.False(ServerTools.Instance.IsLogged);
            Assert.Null(ServerTools.Instance.User.Id);
        }

        [Fact]
        public void RatingsListTheOtherPlayersByLevelScoreAndByLevelsWon()
        {
            UseServer(StandInServer.Port);

            // A player wins level 0 while signed in: the result goes to the server at once.
            Login(NewToken());
            bool sent = false;
            ServerTools.Instance.ProgressSynchronized += () => sent = true;
            LevelsStorage.Instance.UpdateLevelProgress(0, new LevelProgress(900, 3));
            RunUntil(() => sent);
            string other = ServerTools.Instance.User.Id;
            ServerTools.Instance.Logout();

            NewDevice();
            Login(NewToken());
            LevelRatingData levelRating = null;
            var request = new LevelRatingRequest(0);
            request.Completed += (sender, e) => levelRating = e;
            request.RunAsync();
            RunUntil(() => levelRating != null);
            Assert.Contains(levelRating.Rating, row => row.UserId == other && row.Score == 900);
            Assert.DoesNotContain(levelRating.Rating, row => row.UserId == ServerTools.Instance.User.Id);
            Assert.Same(levelRating.Rating, RatingCache.Instance.GetLevelRating(0));

            // In the total rating the other player stands at level 1, the one after the level won.
            bool updated = false;
            RatingCache.Instance.TotalRatingUpdated += rating => updated = true;
            RatingCache.Instance.DownloadTotalRating();
            RunUntil(() => updated);
            Assert.Contains(RatingCache.Instance.TotalRating[1], row => row.UserId == other);
        }

        [Theory]
        [InlineData("{\"rc\":3,\"msg\":\"Refused\"}")]
        [InlineData("{\"rc\":0}")]
        [InlineData("not json")]
        [InlineData(null)]
        public void LoginFailsWhenTheServerRefusesAnswersBadlyOrCannotBeReached(string reply)
        {
            using (var server = new CannedServer())
            {
                if (reply == null)
                {
                    server.Dispose();
                }
                else
                {
                    server.Answers["/xsf/login"] = reply;
                }
                UseServer(server.Port);

                bool completed = false;
                ServerTools.Instance.AuthorizationCompleted += () => completed = true;
                ServerTools.Instance.Login("token");
                RunUntil(() => completed);

                Assert.False(ServerTools.Instance.IsLogged);
                Assert.Null(ServerTools.Instance.User.Id);
            }
        }
    }

    /// <summary>
    /// Tests against a game server: the settings point at it, the storages are fresh, and frames
    /// run until the replies are in.
    /// </summary>
    public abstract class ServerTestBase : EngineTestBase
    {
        /// <summary>
        /// Ships the game with its settings pointing at the server on that port, as a build for
        /// this machine would: the game's own resources but for the settings, which each launch
        /// reads.
        /// </summary>
        protected static void UseServer(int port)
        {
            EngineHost.ResourcesPath = null;
            string game = EngineHost.ResourcesPath;
            string shipped = Path.Combine(Path.GetTempPath(), "game-resources-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(shipped, "Settings"));
            foreach (string entry in Directory.GetDirectories(game).Where(entry => Path.GetFileName(entry) != "Settings"))
            {
                Directory.CreateSymbolicLink(Path.Combine(shipped, Path.GetFileName(entry)), entry);
            }
            foreach (string file in Directory.GetFiles(Path.Combine(game, "Settings")))
            {
                File.WriteAllText(Path.Combine(shipped, "Settings", Path.GetFileName(file)), File.ReadAllText(file).Replace("127.0.0.1:8642", "127.0.0.1:" + port));
            }
            EngineHost.ResourcesPath = shipped;
            ServerConstants.Load();
            LoadStorages();
        }

        protected static string NewToken()
        {
            return "token-" + Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Signs in and waits until the sign-in has ended.
        /// </summary>
        protected static void Login(string token)
        {
            bool completed = false;
            Action onCompleted = () => completed = true;
            ServerTools.Instance.AuthorizationCompleted += onCompleted;
            ServerTools.Instance.Login(token);
            RunUntil(() => completed);
            ServerTools.Instance.AuthorizationCompleted -= onCompleted;
        }

        /// <summary>
        /// A launch on another device: nothing of this one is left.
        /// </summary>
        protected static void NewDevice()
        {
            NewLaunch();
            EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            LoadStorages();
        }

        /// <summary>
        /// A new launch on this device: what the game keeps is read again.
        /// </summary>
        protected static void Restart()
        {
            NewLaunch();
            EngineHost.DataPath = EngineHost.DataPath;
            LoadStorages();
        }

        /// <summary>
        /// Runs frames until done, for at most 20 seconds.
        /// </summary>
        protected static void RunUntil(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed < TimeSpan.FromSeconds(20))
            {
                EngineHost.Frame();
                Thread.Sleep(1);
            }
            Assert.True(done(), "timed out");
        }

        /// <summary>
        /// Runs frames until no request waits for its reply.
        /// </summary>
        protected static void RunRequests()
        {
            RunUntil(() => Request._activeRequests.Count == 0);
        }

        /// <summary>
        /// Posts the request as the signed-in client, as a client that stores data on the server does.
        /// </summary>
        protected static void Post(string protocol, string request)
        {
            using (var client = new HttpClient())
            using (var post = new HttpRequestMessage(HttpMethod.Post, ServerConstants.XSFUrl + "/" + protocol))
            {
                post.Content = new FormUrlEncodedContent(new Dictionary<string, string> { { "event", request } });
                post.Headers.Add("Cookie", ServerTools.Instance.ServerCookie);
                client.Send(post).EnsureSuccessStatusCode();
            }
        }

        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static void LoadStorages()
        {
            Request._activeRequests.Clear();
            LevelsStorage.Instance.Initialize();
            UserStorage.Instance.Initialize();
        }
    }

    /// <summary>
    /// The game server stand-in (stubs/GameServer), built and started once for the test run on a
    /// free port; it is stopped when the run ends. Each test signs in with tokens of its own.
    /// </summary>
    internal static class StandInServer
    {
        private static readonly Lazy<int> _port = new Lazy<int>(Start);

        public static int Port
        {
            get { return _port.Value; }
        }

        private static int Start()
        {
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "stubs", "GameServer", "GameServer.csproj")))
            {
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            }
            string output = Path.Combine(Path.GetTempPath(), "game-server-" + Guid.NewGuid().ToString("N"));
            var build = Process.Start(new ProcessStartInfo("dotnet", string.Format("build \"{0}\" -nologo -v:q -o \"{1}\"", Path.Combine(root, "stubs", "GameServer", "GameServer.csproj"), output))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            build.StandardOutput.ReadToEnd();
            build.WaitForExit();

            int port = ServerTestBase.FreePort();
            var server = Process.Start(new ProcessStartInfo("dotnet", string.Format("\"{0}\" {1}", Path.Combine(output, "GameServer.dll"), port))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
            {
                if (!server.HasExited) server.Kill();
            };
            // It listens once it has said so; its log is read and dropped.
            var listening = new ManualResetEventSlim();
            server.OutputDataReceived += (sender, e) => listening.Set();
            server.BeginOutputReadLine();
            listening.Wait(TimeSpan.FromSeconds(30));
            return port;
        }
    }

    /// <summary>
    /// A server on a free port that answers each path with the text set for it (404 for others)
    /// and keeps the bodies posted to it.
    /// </summary>
    internal sealed class CannedServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        public CannedServer()
        {
            Port = ServerTestBase.FreePort();
            _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", Port));
            _listener.Start();
            Task.Run(Listen);
        }

        public int Port { get; private set; }

        public Dictionary<string, string> Answers { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Each request's path and decoded body, in order.
        /// </summary>
        public List<string> Requests { get; } = new List<string>();

        public string Url(string path)
        {
            return string.Format("http://127.0.0.1:{0}{1}", Port, path);
        }

        public void Dispose()
        {
            if (_listener.IsListening)
            {
                _listener.Stop();
            }
        }

        private async Task Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                string path = context.Request.Url.AbsolutePath;
                lock (Requests)
                {
                    Requests.Add(path + " " + WebUtility.UrlDecode(body));
                }
                string answer;
                context.Response.StatusCode = Answers.TryGetValue(path, out answer) ? 200 : 404;
                byte[] bytes = Encoding.UTF8.GetBytes(answer ?? string.Empty);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }
    }
}
