// Test helpers: the master server stand-in on a loopback port, and the example's game run in-process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using LocalSaveSystem;
using Microsoft.AspNetCore.Builder;
using Player;
using UnityEngine;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public sealed class MasterServerFixture : IDisposable
    {
        private readonly WebApplication _app;

        public MasterServerFixture()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = $"http://127.0.0.1:{port}/api";
            _app = MasterServer.Program.Create(new[] { "--urls", $"http://127.0.0.1:{port}", "--Logging:LogLevel:Default=Warning" });
            _app.StartAsync().GetAwaiter().GetResult();
        }

        public string Url { get; }

        /// <summary>
        /// Connections of clients gone with their tests are not waited for.
        /// </summary>
        public void Dispose() => _app.StopAsync(new CancellationTokenSource(TimeSpan.FromSeconds(1)).Token).GetAwaiter().GetResult();
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<MasterServerFixture>
    {
    }

    /// <summary>
    /// The example's game in this process, on a fresh engine and a fresh profile folder.
    /// </summary>
    public sealed class TestGame : IDisposable
    {
        public TestGame(string url, string scene = "Boot", string token = null, string build = "Client", bool batchMode = false, string dataPath = null)
        {
            Engine.Reset();
            typeof(LocalData).GetField("_user", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            DataPath = dataPath ?? Directory.CreateTempSubdirectory("city-test").FullName;
            Game = new Game(new Options
            {
                BaseURL = url,
                GameServerName = "Server 1",
                TokenOverride = token ?? Guid.NewGuid().ToString("N"),
                BuildType = build,
                BatchMode = batchMode,
                DataPath = DataPath,
                Scene = scene
            });
        }

        public Game Game { get; }

        /// <summary>
        /// Once the master server is connected, logs in as a guest and waits for the menu's greeting.
        /// </summary>
        public TestGame LogIn()
        {
            Run("wait 0.1");
            Until(() => !Menu.Loading.IsActive());
            Run("click LoginGuest");
            Until(() => Shows("Welcome, "));
            return this;
        }

        public string DataPath { get; }

        /// <summary>
        /// Runs typed commands; a wait runs that many seconds of frames.
        /// </summary>
        public void Run(params string[] lines)
        {
            foreach (string line in lines)
            {
                Frames(Game.Command(line));
            }
        }

        public void Frames(float seconds)
        {
            for (int i = 0; i < seconds / Game.FrameTime; i++)
            {
                Game.Frame();
            }
        }

        /// <summary>
        /// Runs frames until the condition holds, giving the master server's answers time to come back.
        /// </summary>
        public void Until(Func<bool> condition, float timeoutSeconds = 10)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(timeoutSeconds);
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                {
                    throw new TimeoutException("The condition did not hold in time.");
                }

                Game.Frame();
                Thread.Sleep(2);
            }
        }

        /// <summary>
        /// What the show command prints.
        /// </summary>
        public List<string> Screen()
        {
            int before = Game.Output.Count;
            Game.Command("show");
            return Game.Output.Skip(before).ToList();
        }

        public bool Shows(string text) => Screen().Any(line => line.Contains(text));

        public void Dispose() => Engine.Reset();
    }
}
