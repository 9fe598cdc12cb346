/*
 * Both tests point ServerConstants at a loopback port from FreePort, on which nothing answers
 * unless Answer starts an HttpListener there with a fixed JSON body. The first test writes an
 * offer into PlayerPrefs before Initialize and lets time run with no server reachable. The second
 * syncs coins once while the listener answers and once after it is disposed. RunUntil drives
 * engine frames until a condition holds or 20 seconds pass.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server;
using Assets.UnityCrossPromo.Scripts;
using Assets.UnityCrossPromo.Scripts.Manager;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Cross-promotion offers and their X-coin rewards through CrossPromoManager: a stored time
    /// offer pays its coins for each period played while the server does not answer with others,
    /// and the coins earned go to the server, or wait for the next try when it does not answer.
    /// </summary>
    public class CrossPromoTests : EngineTestBase
    {
        /// <summary>
        /// The key is spelled as the game stores it and must match it exactly, or the reads below
        /// find 0.
        /// </summary>
        private const string UncheckedLoyaltyKey = "UnchekedLoyalty";

        [Theory]
        [InlineData(0L, 6)]
        [InlineData(1L, 0)]
        public void TimeOfferPaysItsCoinsForEachPeriodPlayedWhileItRuns(long dateStop, int coins)
        {
            ServerConstants.Load();
            // No listener is started on this port, so every request to the server fails.
            ServerConstants.ServerHost = "127.0.0.1:" + FreePort();
            // The stored actions are written before Initialize, which is what the manager starts
            // from.
            PlayerPrefs.SetString("ucpActionStorage", "{\"rc\":0,\"response\":{\"actions\":[{\"id\":\"t1\",\"type\":\"time\",\"date_stop\":" + dateStop + ",\"extra_time\":false,\"period\":5,\"loyalty\":3}]}}");
            UserStorage.Instance.Initialize();

            CrossPromoManager.Instance.Initialize();
            EngineHost.Run(10.1f);

            Assert.Equal(coins, UserStorage.Instance.XCoins.TotalValue);
            // The coins paid also wait as unchecked loyalty, because no server took them.
            Assert.Equal(coins, PlayerPrefs.GetInt(UncheckedLoyaltyKey));
        }

        [Fact]
        public void SynchronizeSendsTheUncheckedCoinsAndKeepsThemWhenTheServerFails()
        {
            int port = FreePort();
            ServerConstants.Load();
            ServerConstants.ServerHost = "127.0.0.1:" + port;
            UserStorage.Instance.Initialize();
            CrossPromoManager.Instance.Initialize();
            int sent = 0;
            int loyalty = 0;
            UCPController.Instance.LoyaltySuccess += (number, uncheckedLoyalty) =>
            {
                loyalty = number;
                sent = uncheckedLoyalty;
            };

            // Disposing the listener at the end of this block leaves the port silent for the
            // second sync.
            using (Answer(port, "{\"rc\":0,\"response\":{\"loyalty\":42}}"))
            {
                CrossPromoManager.Instance.ChangeLoyalty(5);
                CrossPromoManager.Instance.SynchronizeLoyalty();
                RunUntil(() => sent == 5);
            }

            Assert.Equal(42, loyalty);
            // A successful sync clears the unchecked coins.
            Assert.Equal(0, PlayerPrefs.GetInt(UncheckedLoyaltyKey));

            CrossPromoManager.Instance.ChangeLoyalty(2);
            CrossPromoManager.Instance.SynchronizeLoyalty();
            // With the listener gone the sync fails and the 2 coins stay unchecked.
            RunUntil(() => PlayerPrefs.GetInt(UncheckedLoyaltyKey) == 2);

            Assert.Equal(2, PlayerPrefs.GetInt(UncheckedLoyaltyKey));
        }

        private static void RunUntil(Func<bool> done)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            // Stops after 20 seconds even if the condition never holds; the assert that follows
            // then reports the failure.
            while (!done() && watch.Elapsed < TimeSpan.FromSeconds(20))
            {
                EngineHost.Frame();
                // The short sleep gives the HTTP work on other threads time to finish between
                // frames.
                Thread.Sleep(2);
            }
        }

        private static int FreePort()
        {
            // Port 0 lets the system choose a free port, which is read back and released at once.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// Answers every request to 127.0.0.1:port with the given text until disposed.
        /// </summary>
        private static IDisposable Answer(int port, string text)
        {
            var listener = new HttpListener();
            // HttpListener requires each prefix to end with a slash.
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        // GetContext blocks until a request arrives.
                        HttpListenerContext context = listener.GetContext();
                        byte[] body = Encoding.UTF8.GetBytes(text);
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                    catch (HttpListenerException)
                    {
                        // Stopping the listener makes GetContext throw, which ends this loop.
                        return;
                    }
                    catch (ObjectDisposedException)
                    {
                        return;
                    }
                }
            });
            // Disposing the returned HttpListener closes it.
            return listener;
        }
    }
}
