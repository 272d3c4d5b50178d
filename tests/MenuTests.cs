// The menu driven as a player through the Boot and Login scenes.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BootLogic;
using LocalSaveSystem;
using Menu;
using Microsoft.AspNetCore.Builder;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Tests
{
    /// <summary>
    /// Drives the client's Boot and Login menus as a player would, each test against the master
    /// server that the shared fixture provides. The xUnit "Game" collection keeps these tests from
    /// running in parallel with the others in that collection. A TestGame takes scripted commands
    /// such as "click", "type" and "wait", and Until runs frames until a condition holds. Start
    /// builds a client and waits for its loading overlay to clear; given an earlier game, it reuses
    /// that game's token and data folder, which is how the tests check what survives a restart.
    /// ConsoleLog redirects Console.Out so a test can wait for a line the game logs.
    /// </summary>
    [Collection("Game")]
    public class MenuTests
    {
        private readonly MasterServerFixture _server;

        public MenuTests(MasterServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// The game scenes load empty here: a request for one shows as the active scene.
        /// </summary>
        private static void EmptyGameScenes()
        {
            SceneManager.Register("City", () => { });
            SceneManager.Register("Sumo", () => { });
        }

        private static string Scene => SceneManager.GetActiveScene().name;

        /// <summary>
        /// True when any scene object that is active in the hierarchy has a path ending in the
        /// given text, so "Canvas/AuthPanel" matches wherever the canvas sits. An object under an
        /// inactive parent counts as absent.
        /// </summary>
        private static bool Active(string path) => Engine.SceneObjects().Any(go => go.activeInHierarchy && Game.Path(go).EndsWith(path));

        /// <summary>
        /// Starts the client (again, when given the earlier one's token and profile folder) and waits for the master server.
        /// </summary>
        private TestGame Start(TestGame earlier = null)
        {
            // With no earlier game both values are null, which gives a new device token and
            // profile folder and so a new guest. With an earlier game, the restarted client reads
            // the same local save and logs in as the same user.
            var game = new TestGame(_server.Url, token: earlier?.Game.Options.TokenOverride, dataPath: earlier?.DataPath);
            EmptyGameScenes();
            game.Run("wait 0.1");
            game.Until(() => !Loading.IsActive());
            return game;
        }

        /// <summary>
        /// What the game writes to the console (its log) from now until disposed.
        /// </summary>
        private sealed class ConsoleLog : IDisposable
        {
            /// <summary>
            /// Field initializers run before the constructor body, so this holds the writer that
            /// was in place before the redirect, and Dispose puts it back.
            /// </summary>
            private readonly TextWriter _before = Console.Out;
            private readonly StringWriter _log = new StringWriter();
            private readonly TextWriter _writer;

            public ConsoleLog()
            {
                // The synchronized wrapper serializes writes coming from any thread. Has locks on
                // the same wrapper, so reading the buffer does not overlap a write.
                _writer = TextWriter.Synchronized(_log);
                Console.SetOut(_writer);
            }

            public bool Has(string text)
            {
                lock (_writer)
                {
                    return _log.ToString().Contains(text);
                }
            }

            public void Dispose() => Console.SetOut(_before);
        }

        [Fact]
        public void BootPicksLoginOrTheSceneSetBeforehand()
        {
            // The Sumo scene is named before the client boots, so boot skips Login. The second
            // client below sets nothing and lands on Login, so the test expects the name to serve
            // one boot only.
            BootSceneLoader.SetLoadSceneName("Sumo");
            using (var game = new TestGame(_server.Url))
            {
                EmptyGameScenes();
                game.Run("wait 0.1");
                Assert.Equal("Sumo", Scene);
            }

            using (var game = new TestGame(_server.Url))
            {
                game.Run("wait 0.1");
                Assert.Equal("Login", Scene);
                Assert.True(Active("Canvas/AuthPanel"));
            }
        }

        [Theory]
        [InlineData("Gameserver", "City")]
        [InlineData("Sumoserver", "Sumo")]
        public void ServerBuildInBatchModeGoesToItsScene(string build, string scene)
        {
            using var game = new TestGame(_server.Url, build: build, batchMode: true);
            EmptyGameScenes();
            game.Run("wait 0.1");
            Assert.Equal(scene, Scene);
        }

        [Fact]
        public void MasterServerDownShowsTheErrorAndTheClientRetriesUntilItIsUp()
        {
            // Port 0 lets the system pick a free loopback port. The listener stops at once, so the
            // client meets a closed port, and the master server started later can bind that same
            // port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            using var game = new TestGame($"http://127.0.0.1:{port}/api");
            game.Until(() => game.Shows("Unable to establish master server connection"));
            game.Run("click Okay");
            Assert.False(game.Shows("Unable to establish"));
            // The next try comes a second later, and a login meanwhile fails in the error box.
            Assert.Throws<TimeoutException>(() => game.Until(() => game.Shows("Unable to establish"), 0.5f));
            // A guest login during the outage raises no loading overlay and ends in the error box
            // instead.
            game.Run("click LoginGuest", "wait 0.1");
            Assert.False(Loading.IsActive());
            Assert.True(Active("ErrorBox/Body/Okay"));
            game.Run("click Okay");
            game.Until(() => game.Shows("Unable to establish master server connection"));

            WebApplication server = MasterServer.Program.Create(new[] { "--urls", $"http://127.0.0.1:{port}" });
            Task.Run(() => server.StartAsync()).Wait();
            try
            {
                using (var log = new ConsoleLog())
                {
                    // The log is captured only for this wait and restored when the block ends.
                    game.Until(() => log.Has("SignalR Connected"));
                }

                game.Run("click Okay");
                game.LogIn();
            }
            finally
            {
                // Stopping the server in finally frees the port even when an assertion above
                // fails.
                Task.Run(() => server.StopAsync()).Wait();
            }
        }

        [Fact]
        public void GuestLoginGreetsThenContinueAsAfterRestartAndPlayOpensCity()
        {
            using var game = Start();
            Assert.True(game.Shows("AuthPanel/LoginGuest/Label: Login as guest"));
            Assert.False(game.Shows("continue as"));
            game.LogIn();
            // The greeting is read off the screen text. With no match, Groups[1].Value is "",
            // which the next assertion rejects.
            string nickname = Regex.Match(string.Join("\n", game.Screen()), @"Welcome, (Guest\d+)!").Groups[1].Value;
            Assert.NotEqual("", nickname);
            Assert.False(Active("Canvas/AuthPanel"));

            // After logout the guest button offers to continue as the same nickname, and the
            // console command stores the server name under the "ServerName" preference.
            game.Run("click LogOut", "console SetServer Moscow");
            Assert.True(game.Shows($"continue as {nickname}"));
            Assert.Equal("Moscow", PlayerPrefs.GetString("ServerName"));

            using var again = Start(game);
            Assert.True(again.Shows($"continue as {nickname}"));
            Assert.Equal("Moscow", PlayerLocalData.ServerName);
            again.LogIn();
            Assert.True(again.Shows($"Welcome, {nickname}!"));
            again.Run("click Play", "wait 0.05");
            Assert.True(again.Shows("Loading..."));
            Assert.Equal("City", Scene);
        }

        [Fact]
        public void EditorStepsPartsWithPreviewAndDoneSavesSkinAndNickname()
        {
            string taken;
            using (var other = Start())
            {
                other.LogIn();
                taken = LocalData.User.Nickname;
            }

            using var game = Start();
            game.LogIn();
            game.Run("click Edit");
            Assert.True(Active("CharacterCreator/Nickname"));
            Assert.False(Game.Find("Hair/Previous").GetComponent<UnityEngine.UI.Button>().interactable);
            // Five clicks from 0 stop at 3. The first three move the value 0→1→2→3, Next then
            // turns disabled, and the last two clicks change nothing.
            game.Run("click Hair/Next", "click Hair/Next", "click Hair/Next", "click Hair/Next", "click Hair/Next");
            Assert.True(game.Shows("CharacterCreator/Hair/Value: 3"));
            Assert.False(Game.Find("Hair/Next").GetComponent<UnityEngine.UI.Button>().interactable);
            Assert.True(Active("Preview/Skin/Male/Hair/Hair3"));
            Assert.False(Active("Preview/Skin/Male/Hair/Hair0"));
            game.Run("click Sex/Next");
            Assert.True(Active("Preview/Skin/Female") && !Active("Preview/Skin/Male"));

            // Done is refused twice, first for a two-letter nickname and then for the other user's
            // nickname, and the editor stays open both times.
            game.Run("type Nickname ab", "click Done");
            game.Until(() => game.Shows("Nickname should be at least 3 characters long"));
            game.Run("click Okay", $"type Nickname {taken}", "click Done");
            game.Until(() => game.Shows($"The nickname {taken} is taken by another user"));
            Assert.True(Active("Canvas/CharacterCreator"));

            using (var log = new ConsoleLog())
            {
                // The user JSON is logged inside a string, hence the escaped quotes. Hair 3 is
                // already in local data even though Done was refused.
                game.Run("focus off", "menu LocalData Log user");
                Assert.True(log.Has("\\\"Hair\\\":3"));
            }

            using var again = Start(game);
            Assert.Equal(3, LocalData.User.GetSkinData.Hair);
            Assert.Equal(1, LocalData.User.GetSkinData.Sex);
            again.LogIn();
            Assert.True(Active("Preview/Skin/Female/Hair/Hair3"));
            // Stepping Hair back and pressing Done with the unchanged nickname saves 2 and returns
            // to the greeting.
            again.Run("click Edit", "click Hair/Previous", "click Done");
            again.Until(() => again.Shows("Welcome, "));
            again.Run("pause on");

            using var third = Start(again);
            Assert.Equal(2, LocalData.User.GetSkinData.Hair);
            third.LogIn();
            // "Ann" plus eight hex digits of a new Guid gives an eleven-letter nickname that is
            // free, so Done succeeds.
            string nickname = "Ann" + Guid.NewGuid().ToString("N").Substring(0, 8);
            third.Run("click Edit", $"type Nickname {nickname}", "click Done");
            third.Until(() => third.Shows($"Welcome, {nickname}!"));
        }
    }
}
