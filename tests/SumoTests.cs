// Races and the Sumo arena: the local player with a joined player, whose own choices are
// its client's RPCs.
using System.Linq;
using BootLogic;
using CharacterLogic;
using CharacterLogic.NetworkedData;
using Fusion;
using LocalSaveSystem;
using Menu;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Tests
{
    [Collection("Game")]
    public class SumoTests : System.IDisposable
    {
        private readonly MasterServerFixture _server;

        public SumoTests(MasterServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// The arena names the City as the next boot's scene; other tests boot to Login.
        /// </summary>
        public void Dispose() => BootSceneLoader.SetLoadSceneName("");

        private static string Scene => SceneManager.GetActiveScene().name;

        /// <summary>
        /// Logs a new guest in on its own client and gives its id and token, for a peer to join with.
        /// </summary>
        private (int id, string token) NewPlayer()
        {
            using TestGame other = Start();
            return (LocalData.User.Id, LocalData.User.Token);
        }

        private TestGame Start()
        {
            Dispose();
            return new TestGame(_server.Url).LogIn();
        }

        private static CharacterRoot Character(int userId) =>
            Object.FindObjectsOfType<CharacterRoot>().FirstOrDefault(c => c.Data.UserId == userId);

        private static RaceRequestData Outgoing(CharacterRacesData races) =>
            (RaceRequestData)typeof(CharacterRacesData).GetProperty("OutgoingRequest", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(races);

        /// <summary>
        /// Joins the peer and waits until both characters are in the scene.
        /// </summary>
        private static (CharacterRoot me, CharacterRoot peer) Join(TestGame game, (int id, string token) peer)
        {
            game.Until(() => Character(LocalData.User.Id) != null);
            game.Run($"join {peer.token}");
            game.Until(() => Character(peer.id) != null);
            game.Frames(0.1f);
            return (Character(LocalData.User.Id), Character(peer.id));
        }

        /// <summary>
        /// The race's way into the arena: the boot scene opens Sumo.
        /// </summary>
        private TestGame InSumo((int id, string token) peer, out CharacterRoot me, out CharacterRoot other)
        {
            TestGame game = Start();
            BootSceneLoader.SetLoadSceneName("Sumo");
            SceneManager.LoadScene("Boot");
            (CharacterRoot a, CharacterRoot b) = Join(game, peer);
            game.Until(() => a.Data.CurrentCar != null && b.Data.CurrentCar != null);
            (me, other) = (a, b);
            return game;
        }

        private static Vector3 At(string name) => Player.Game.Find(name).transform.position;

        private static void Teleport(CharacterRoot character, Vector3 position)
        {
            character.Data.CurrentCar.NetRigidbody.ResetRigidbody();
            character.Data.CurrentCar.NetRigidbody.Teleport(position, Quaternion.identity);
        }

        [Fact]
        public void RaceIsRequestedCancelledAndAcceptedThroughTheInbox()
        {
            (int id, string token) peer = NewPlayer();
            using TestGame game = Start();
            game.Run("click Play");
            (CharacterRoot me, CharacterRoot other) = Join(game, peer);
            CharacterRacesData mine = me.Data.RacesData, theirs = other.Data.RacesData;

            // A request to someone who is not there is dropped.
            NetworkRunner.InvokeRpc(mine, "RPC_RequestRace", 987654);
            Assert.True(Outgoing(mine).IsEmpty());

            // The peer's request shows in the inbox and leaves it when cancelled.
            NetworkRunner.InvokeRpc(theirs, "RPC_RequestRace", me.Data.UserId);
            game.Run("click InboxButton");
            game.Until(() => game.Shows($"Player {other.Data.NickName} wants to race with you!"));
            NetworkRunner.InvokeRpc(theirs, "RPC_CancelOutgoingRequest", me.Data.UserId);
            game.Frames(0.1f);
            Assert.False(game.Shows("wants to race with you!"));

            // Only the invitee may accept: the initiator's own acceptance changes nothing.
            NetworkRunner.InvokeRpc(theirs, "RPC_RequestRace", me.Data.UserId);
            game.Until(() => game.Shows("wants to race with you!"));
            RaceRequestData race = mine.RaceRequests[0];
            NetworkRunner.InvokeRpc(theirs, "RPC_AcceptRace", race);
            game.Frames(0.2f);
            Assert.Equal("City", Scene);

            game.Run("click RaceRequest(Clone)/Accept");
            game.Until(Loading.IsActive);
            game.Until(() => Scene == "Sumo" && Character(LocalData.User.Id) is CharacterRoot racer && racer.Data.CurrentCar != null);
            Assert.Equal(race.RoomName.ToString(), NetworkRunner.Instances.Single().SessionName);
            game.Frames(0.2f);
            Assert.True(game.Shows("Speed"));
            Assert.False(game.Shows("Chat"));
            Assert.False(Character(LocalData.User.Id).Data.IsPedestrian);
        }

        [Fact]
        public void SumoServerStartsInBatchModeAndSpawnsRacersAtThePointsInTheirCars()
        {
            (int id, string token) first = NewPlayer(), second = NewPlayer(), third = NewPlayer();
            using var server = new TestGame(_server.Url, build: "Sumoserver", batchMode: true);
            server.Until(() => Scene == "Sumo" && NetworkRunner.Instances.Count == 1 && !Loading.IsActive());
            Assert.True(NetworkRunner.Instances[0].LocalPlayer.IsNone);
            // Two players at once: each token is checked with the master server on its own.
            server.Run($"join {first.token}", $"join {second.token}");
            server.Until(() => Character(first.id)?.Data.CurrentCar != null && Character(second.id)?.Data.CurrentCar != null);
            Assert.Equal(At("Point1"), Character(first.id).transform.position);
            Assert.Equal(At("Point2"), Character(second.id).transform.position);
            Assert.False(Character(second.id).Data.IsPedestrian);

            // A player who leaves frees the point for the next one.
            server.Run("leave 1", "wait 0.1", $"join {third.token}");
            server.Until(() => Character(third.id)?.Data.CurrentCar != null);
            Assert.Equal(At("Point1"), Character(third.id).transform.position);
        }

        [Fact]
        public void DuelCountsDownSwitchesAndShrinksZonesAndEndsWithTheLoser()
        {
            (int id, string token) peer = NewPlayer();
            using TestGame game = InSumo(peer, out CharacterRoot me, out CharacterRoot other);
            Transform car = me.Data.CurrentCar.transform;
            Vector3 start = car.position;

            // Before the start the countdown runs and the throttle does nothing.
            game.Run("key W down");
            game.Until(() => game.Shows("SumoUI/Timer: 1"));
            Assert.Equal(start.z, car.position.z, 1);
            game.Until(() => game.Shows("SumoUI/Timer: 5"));
            Assert.True(Player.Game.Find("Zone0").activeSelf);
            Assert.Equal(16, Player.Game.Find("Zone0").transform.localScale.x);

            // Driving into the new zone wins: the peer stays outside it at the next switch.
            game.Run("wait 0.6", "key W up", "key Space down", "wait 1");
            Assert.True(car.position.z > start.z + 3);
            game.Until(() => game.Shows("YOU "));
            Assert.True(game.Shows("YOU WIN!"));

            // After the end the throttle does nothing again; the next boot goes to the City.
            Vector3 end = car.position;
            game.Run("key Space up", "key W down", "wait 1", "key W up");
            Assert.True(Vector3.Distance(end, car.position) < 0.5f);
            SceneManager.LoadScene("Boot");
            game.Until(() => Scene == "City");
        }

        [Fact]
        public void FirstSwitchJudgesNobodyAndAFallLoses()
        {
            (int id, string token) peer = NewPlayer();
            using TestGame game = InSumo(peer, out CharacterRoot me, out CharacterRoot other);

            Teleport(other, new Vector3(0, 0, -13));
            game.Until(() => game.Shows("SumoUI/Timer: 5"));
            Assert.False(game.Shows("YOU "));

            // The fall ends the duel before the next switch.
            Teleport(me, new Vector3(20, 0, 0));
            game.Frames(2);
            Assert.True(game.Shows("YOU LOSE!"));

            // A second fall after the end changes nothing.
            Teleport(other, new Vector3(20, 0, 0));
            game.Frames(2);
            Assert.True(game.Shows("YOU LOSE!"));
        }
    }
}
