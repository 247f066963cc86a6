/*
 * Sets up the shared harness for the game tests. One ServerFixture starts a GameServer on two free
 * loopback ports and is shared by every class in the "game" collection, with parallel runs turned
 * off because all tests share the engine statics. GameTest's constructor resets the socket, engine
 * and config statics and points GameConfig at that server. Its helpers advance the simulated
 * engine through EngineHost.Frame, either by fixed game time (run) or until a condition holds
 * (until in real time, until0 with zero-length frames), and read the scene through Player.find.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using com.priravo.game;
using com.priravo.net;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>The server stand-in, started once on free ports of 127.0.0.1.</summary>
    public class ServerFixture : IDisposable
    {
        public readonly GameServer.Server server;
        /// <summary>
        /// Field initializers run before the constructor, so both ports are picked before Start
        /// binds them.
        /// </summary>
        public readonly int web = freePort(), game = freePort();

        public ServerFixture()
        {
            // The account list and the web folder are looked up in the test output directory.
            server = new GameServer.Server(Path.Combine(AppContext.BaseDirectory, "accounts.txt"), Path.Combine(AppContext.BaseDirectory, "www"));
            server.Start(web, game);
        }

        public static int freePort()
        {
            // Port 0 lets the system pick an unused port; the listener is stopped again so the
            // server can bind that port.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public void Dispose() { server.Stop(); }
    }

    /// <summary>
    /// xUnit creates one ServerFixture for all classes marked [Collection("game")] and disposes it,
    /// stopping the server, after the last of them.
    /// </summary>
    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<ServerFixture> { }

    /// <summary>Each test starts from a new world: no objects, no prefs, the socket closed.</summary>
    [Collection("game")]
    public abstract class GameTest
    {
        protected readonly ServerFixture fx;

        protected GameTest(ServerFixture fx)
        {
            this.fx = fx;
            // The socket is closed and one short frame is run before EngineHost.Reset, so the
            // close is handled while the old world still exists.
            GameSocket.instance.close();
            EngineHost.Frame(0.01f);
            EngineHost.Reset();
            GameConfig.WEB_ROOT = "http://127.0.0.1:" + fx.web + "/";
            GameConfig.GAME_PORT = fx.game;
            GameConfig.NEW_VERSION = 0;
            GameConfig.VERSION_FILE = null;
            GameModel.onlineSwitched = false;
            GameEventCenter.instance.setLoginMenuStat(GLoginMenuStat.NONE);
            // The fixture outlives each test, so the server's newestVersion is reset here along
            // with the client statics.
            fx.server.newestVersion = 1;
        }

        protected static void start(string scene)
        {
            Scenes.start(scene);
            // Two frames of 0.1 s: t is 0 and 0.1 when a frame runs, and 0.2 ends the loop.
            run(0.2f);
        }

        /// <summary>Frames of 0.02 s, in real time, until the condition holds.</summary>
        protected static void until(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                // The 15 second limit is wall-clock time; each pass adds 0.02 s of game time and
                // sleeps 5 ms so server threads get to answer.
                Assert.True(clock.Elapsed.TotalSeconds < 15, "timed out");
                EngineHost.Frame(0.02f);
                Thread.Sleep(5);
            }
        }

        /// <summary>Frames that take no game time, until the condition holds.</summary>
        protected static void until0(Func<bool> condition)
        {
            // Game time stays put while waiting; SpinUntil gives up after 15000 ms and the assert
            // then fails with "timed out".
            Assert.True(SpinWait.SpinUntil(() => { EngineHost.Frame(0f); return condition(); }, 15000), "timed out");
        }

        /// <summary>Game time at once, in frames of 0.1 s.</summary>
        protected static void run(float seconds)
        {
            // The time is rounded up to whole frames: run(0.25f) runs frames at t = 0, 0.1 and
            // 0.2, three in all; zero or negative runs none.
            for (float t = 0; t < seconds; t += 0.1f) EngineHost.Frame(0.1f);
        }

        protected static bool showing(string name)
        {
            // A name that Player.find rejects with ArgumentException counts as not showing.
            try { return Player.find(name).activeInHierarchy; }
            catch (ArgumentException) { return false; }
        }

        protected static string text(string name) { return Player.find(name).GetComponent<Text>().text; }

        /// <summary>
        /// Null when no alert panel is shown, so tests can assert that it closed.
        /// </summary>
        protected static string alert { get { return showing("Alert/AlertPanel") ? text("Alert/AlertPanel/info") : null; } }

        protected static string scene { get { return SceneManager.GetActiveScene().name; } }

        /// <summary>
        /// Reading happens under the same lock that guards the output list.
        /// </summary>
        protected static bool logged(string line) { lock (EngineHost.output) return EngineHost.output.Contains(line); }

        /// <summary>How many times the server printed the line.</summary>
        protected int printed(string line) { lock (fx.server.printed) return fx.server.printed.Count(l => l == line); }

        /// <summary>
        /// "p" plus the first 8 hex digits of a new Guid, nine characters in all.
        /// </summary>
        protected static string newName() { return "p" + Guid.NewGuid().ToString("N").Substring(0, 8); }

        /// <summary>From the login menu through LoginToken to the home scene.</summary>
        protected static void login(string name, string password)
        {
            start("login");
            // Either the menu or the login panel may come up first.
            until(() => showing("LoginMenu/Menu") || showing("LoginMenu/Login"));
            Player.click("LoginMenu", "toLogin");
            Player.type("Login/username", name);
            Player.type("Login/password", password);
            Player.click("Login", "login");
            until(() => scene == "home" && showing("BuyPanel"));
        }
    }
}
