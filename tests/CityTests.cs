// The City played through the scenes, and the rules they rest on.
using System.Linq;
using CarLogic;
using CarLogic.Upgrades;
using CharacterLogic;
using CharacterLogic.BasicAbilities;
using Fusion;
using LocalSaveSystem;
using MasterServerConnection;
using MasterServerConnection.Models;
using MasterServerConnection.SignalR.UserRequests;
using Menu;
using Player;
using PlayerData;
using RenroNor.Sim_Cade_Vehicle_Physics.Scripts.Skid;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zaldetix;

namespace Tests
{
    /// <summary>
    /// Joins the "Game" collection, so xUnit hands every test here the one MasterServerFixture
    /// started for the collection. Tests then run one at a time, because the harness turns off
    /// parallel runs, and each TestGame resets the engine and the static LocalData user.
    /// </summary>
    [Collection("Game")]
    public class CityTests
    {
        private readonly MasterServerFixture _server;

        public CityTests(MasterServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// Boots a fresh game on the Boot scene with a new random token and logs in as a guest. The
        /// caller owns the TestGame and must dispose it, which resets the engine.
        /// </summary>
        private TestGame LogIn()
        {
            return new TestGame(_server.Url).LogIn();
        }

        /// <summary>
        /// Until throws after 10 s if no local character appears. The extra 0.2 s of frames runs
        /// before callers read the character.
        /// </summary>
        private static void Play(TestGame game)
        {
            game.Run("click Play");
            game.Until(() => CharacterRoot.Local != null);
            game.Frames(0.2f);
        }

        /// <summary>
        /// A new guest logged in on its own client, for a peer to join with its token.
        /// </summary>
        private User NewPlayer()
        {
            using TestGame other = LogIn();
            // Read before the using block disposes the game. The User object outlives the reset,
            // although the next TestGame clears the static field, and its token stays known to the
            // server for a later join.
            return LocalData.User;
        }

        /// <summary>
        /// Read afresh on each use, so these always follow whichever character is local in the
        /// current game.
        /// </summary>
        private static CharacterRoot Me => CharacterRoot.Local;

        /// <summary>
        /// After a landing on the flat ground this reads 0 in y, as the jump test checks.
        /// </summary>
        private static Vector3 Feet => Me.KCC.Position;

        private static CarRoot Car => Me.Data.CurrentCar;

        /// <summary>
        /// Takes the first space-separated word of the speed label with the invariant culture, so
        /// "104.5 …" reads as 104.5 on any locale.
        /// </summary>
        private static float Speed => float.Parse(Game.Find("Drive/Speed").GetComponent<TMP_Text>().text.Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>
        /// One short press of an on-screen button: press, 0.05 s of frames, release, 0.05 s more.
        /// </summary>
        private static void Tap(TestGame game, string button) => game.Run($"press {button}", "wait 0.05", $"release {button}", "wait 0.05");

        [Fact]
        public void PlayerSpawnsAtTheSavedPositionUnderNicknameAndSkinAndAJoinedPlayerLeavesWithItsCar()
        {
            // Made first, on a game of its own that is gone by the time the join below uses its
            // token.
            User peer = NewPlayer();
            using TestGame game = LogIn();
            var skin = new SkinData { Sex = 1, Hair = 2 };
            bool saved = false;
            // async void, so nothing awaits it; the flag is polled by Until instead. If a request
            // never completes, saved stays false and Until times out after 10 s.
            async void Save()
            {
                await MasterAPI.Request<UserSetLastPosition>().SetData(new Vector3(5f, 0f, 7f)).Run();
                await MasterAPI.Request<UserSetSkinData>().SetSkinData(skin).Run();
                saved = true;
            }

            Save();
            game.Until(() => saved);
            // Play comes only after both saves, so the spawn checks below see the saved position
            // and skin.
            Play(game);

            // Within 1 mm of the saved (5, 0, 7).
            Assert.InRange(Vector3.Distance(new Vector3(5f, 0f, 7f), Feet), 0f, 0.001f);
            Assert.True(Me.KCC.IsGrounded);
            Assert.True(game.Shows($"Pedestrian/Label/Nickname: {LocalData.User.Nickname}"));
            // Assert.Equal compares the skin by value, in the character's data and in the loader.
            Assert.Equal(skin, Me.Data.SkinData);
            Assert.Equal(skin, Me.CharacterModel.SkinLoader.CurrentData);
            // The test expects Sex 1 with Hair 2 to show the Female/Hair/Hair2 object.
            Assert.True(Game.Find("Pedestrian/Skin/Female/Hair/Hair2").activeInHierarchy);
            Assert.False(game.Shows("Loading..."));

            game.Run($"join {peer.Token}");
            game.Until(() => Object.FindObjectsOfType<CharacterRoot>().Length == 2);
            // Single throws unless exactly one character besides the local one exists.
            CharacterRoot other = Object.FindObjectsOfType<CharacterRoot>().Single(c => c != Me);
            game.Frames(0.1f);
            Assert.False(other.HasInputAuthority);
            Assert.Contains(other.GetComponentsInChildren<TMP_Text>(), t => t.name == "Nickname" && t.text == peer.Nickname);
            other.FindAbility<CarSwitch>().SwitchToCar();
            // The first call gives the peer a car.
            CarRoot firstCar = other.Data.CurrentCar;
            // Called again, the car it had goes.
            other.FindAbility<CarSwitch>().SwitchToCar();
            CarRoot otherCar = other.Data.CurrentCar;
            game.Frames(0.1f);
            // A destroyed Unity object compares equal to null, which is how the replaced car is
            // checked.
            Assert.True(firstCar == null && otherCar != null);

            // Unity's null equality shows the peer's character and its car both destroyed while
            // the local character stays.
            game.Run("leave 2", "wait 0.1");
            Assert.True(other == null);
            Assert.True(otherCar == null);
            Assert.True(Me != null);
        }

        [Fact]
        public void KeysAndTheJoystickWalkTheJumpButtonJumpsAndAMouseDragTurnsTheCamera()
        {
            using TestGame game = LogIn();
            Play(game);
            Vector3 start = Feet;

            game.Run("key W down", "wait 0.5");
            // Half a second of W drives the animator's MoveSpeed above 5.
            Assert.True(Me.CharacterModel.SkinLoader.Animators[0].GetFloat(Animator.StringToHash("MoveSpeed")) > 5f);
            game.Run("key W up", "wait 0.5");
            // Walking is along +z only: 2 to 8 units forward and under 0.01 sideways.
            Assert.InRange(Feet.z - start.z, 2f, 8f);
            Assert.InRange(Feet.x - start.x, -0.01f, 0.01f);

            game.Run("press Jump", "wait 0.2");
            // Airborne 0.2 s after the press and higher than 0.5.
            Assert.True(Feet.y > 0.5f && !Me.KCC.IsGrounded);
            game.Run("release Jump", "wait 1");
            Assert.True(Me.KCC.IsGrounded);
            // Precision 2 compares after rounding to two decimals, so the landing must be back at
            // y 0.
            Assert.Equal(0f, Feet.y, 2);

            float x = Feet.x;
            game.Run("press Joystick", "drag Joystick 100 0", "wait 0.5", "release Joystick", "wait 0.5");
            // Dragging the joystick 100 px right walks along +x.
            Assert.InRange(Feet.x - x, 2f, 8f);

            float yaw = Me.Camera.transform.eulerAngles.y;
            game.Run("mouse 0 0", "key Mouse0 down", "wait 0.05", "mouse 80 0", "wait 0.05", "key Mouse0 up", "mouse 300 0", "wait 0.05");
            // An 80 px drag with the button held turns the camera by 10° (0.125° per pixel). The
            // 300 px move after release must not turn it.
            Assert.Equal(yaw + 10f, Me.Camera.transform.eulerAngles.y, 1);

            // W now walks the way the camera looks.
            Vector3 before = Feet;
            game.Run("key W down", "wait 0.5", "key W up");
            Vector3 step = Feet - before;
            // tan 10° ≈ 0.176, so a walk along the turned camera gives x/z between 0.15 and 0.2.
            Assert.InRange(step.x / step.z, 0.15f, 0.2f);
        }

        [Fact]
        public void TheCarComesDrivesBrakesTurnsSkidsAndThePedestrianButtonBringsThePlayerBack()
        {
            using TestGame game = LogIn();
            Play(game);
            Tap(game, "SwitchToCar");
            CarRoot car = Car;
            Assert.False(Me.Data.IsPedestrian);
            Assert.True(game.Shows($"Car(Clone)/Label/Nickname: {LocalData.User.Nickname}"));

            // From standstill, 4 s of throttle reaches 100 to 110 on the speed label and more than
            // 50 units along z.
            game.Run("key W down", "wait 4");
            Assert.InRange(Speed, 100f, 110f);
            Assert.True(car.transform.position.z > 50f);
            game.Run("key W up", "key S down", "wait 0.5");
            // Half a second of S brakes the car to between 30 and 80.
            Assert.InRange(Speed, 30f, 80f);
            game.Run("key S up", "key W down", "wait 2");

            game.Run("key D down", "wait 0.5", "key D up");
            float right = car.transform.eulerAngles.y;
            Assert.InRange(right, 2f, 90f);
            game.Run("key A down", "wait 1", "key A up");
            // Maps the yaw change into [-180, 180). For example, right 30 and yaw 350 give (350 −
            // 30 + 540) % 360 − 180 = −40, a 40° left turn.
            Assert.InRange((car.transform.eulerAngles.y - right + 540f) % 360f - 180f, -90f, -5f);

            game.Run("key W up", "key Space down", "wait 0.2");
            WheelSkid[] wheels = car.GetComponentsInChildren<WheelSkid>();
            // With Space held and W released, at least one wheel must be skidding: its particles
            // play and its audio is unmuted.
            Assert.Contains(wheels, w => w.GetComponentInChildren<ParticleSystem>().isPlaying && !w.GetComponent<AudioSource>().mute);
            Skidmarks marks = Object.FindObjectOfType<Skidmarks>();
            // Scans skid sections 0 to 1023 for one whose colour alpha is above 100.
            Assert.Contains(Enumerable.Range(0, 1024).Select(marks.GetSection), s => s != null && s.Colour.a > 100);
            game.Run("wait 2", "key Space up");
            Assert.True(Speed < 20f);

            // Blocked input holds the car with the handbrake.
            Me.PlayerInput.InputBlocked = true;
            game.Run("key W down", "wait 0.5");
            // W is down, yet blocked input keeps the handbrake full and the throttle at 0.
            Assert.Equal(1f, car.GetComponent<SimcadeVehicleController>().HandbrakeInput);
            Assert.Equal(0f, car.GetComponent<SimcadeVehicleController>().AccelerationInput);
            Assert.True(Speed < 5f);
            // Unblocked while W is still down, so the release below reaches the car.
            Me.PlayerInput.InputBlocked = false;
            game.Run("key W up", "wait 0.5");

            Tap(game, "SwitchToPedestrian");
            game.Frames(1f);
            Assert.True(Me.Data.IsPedestrian);
            // The car is deactivated, not destroyed, which lets the later switch reuse the same
            // instance.
            Assert.False(car.gameObject.activeSelf);
            Assert.True(Me.KCC.IsGrounded);
            // The character lands grounded within 1.5 of the car's ExitPosition.
            Assert.InRange(Vector3.Distance(Feet, car.ExitPosition), 0f, 1.5f);
            Assert.False(game.Shows("Speed"));

            // A second switch reuses the car at the spawn point.
            game.Run("key W down", "wait 0.3", "key W up", "wait 0.3");
            Tap(game, "SwitchToCar");
            Assert.Same(car, Car);
            Assert.Single(Object.FindObjectsOfType<CarRoot>());
            // The reused car stands one unit above the character's feet, within 0.2.
            Assert.InRange(Vector3.Distance(car.transform.position, Feet + Vector3.up), 0f, 0.2f);
        }

        [Fact]
        public void TheGaragesEngineUpgradeRaisesTheTopSpeed()
        {
            using TestGame game = LogIn();
            Play(game);
            game.Run("click GarageButton");
            // The garage lists the Engine upgrade, not yet installed.
            Assert.True(game.Shows("Upgrade(Clone)/Name: Engine"));
            Assert.False(game.Shows("Installed"));
            game.Run("click Upgrade(Clone)");
            Assert.True(game.Shows("Installed"));
            game.Run("click Garage/Body/Close");
            // The upgrade with id 1 is now recorded in the character's data.
            Assert.True(Me.Data.HasCarUpgrade(1));

            Tap(game, "SwitchToCar");
            game.Run("key W down", "wait 5");
            // 5 s of throttle now reaches 140 to 146, above the 100 to 110 the car test reads
            // after 4 s without it.
            Assert.InRange(Speed, 140f, 146f);
        }

        [Fact]
        public void UpgradesApplyInSlotOrderByTheirIds()
        {
            // Build.Asset fills fields by name: an upgrade with ID 1 that adds 10 to MaxSpeed.
            var engine = Build.Asset<EngineUpgradeSo>("Engine", "ID", 1, "MaxSpeedIncrease", 10f, "AccelerationIncrease", 0f);
            var twice = Build.Asset<Twice>("Twice", "ID", 2);
            // Both upgrades are listed, to be found by id.
            var all = Build.Asset<AllUpgrades>("All", "All", Build.List<CarUpgradeSo>(engine, twice));
            // Three slots, each holding an upgrade id; 0 matches neither upgrade.
            var slots = new NetworkArray<int>(3);
            var basic = new CarSettings { MaxSpeed = 30f };

            slots.Set(1, 1);
            slots.Set(2, 2);
            // Slots [0, 1, 2]: 30 + 10 = 40, then × 2 = 80.
            Assert.Equal(80f, all.GetUpgradedSettings(basic, slots).MaxSpeed);
            slots.Set(0, 2);
            slots.Set(2, 0);
            // Slots [2, 1, 0]: 30 × 2 = 60, then + 10 = 70, so slot order decides the result.
            Assert.Equal(70f, all.GetUpgradedSettings(basic, slots).MaxSpeed);
            slots.Set(0, 3);
            // Slots [3, 1, 0]: id 3 matches no upgrade and changes nothing, so 30 + 10 = 40.
            Assert.Equal(40f, all.GetUpgradedSettings(basic, slots).MaxSpeed);
        }

        public class Twice : CarUpgradeSo
        {
            /// <summary>
            /// Returns the doubled settings for the next slot's upgrade to work on.
            /// </summary>
            public override CarSettings Apply(CarSettings settings)
            {
                settings.MaxSpeed *= 2f;
                return settings;
            }
        }

        [Fact]
        public void ABatchModeServerReloadsCityAfterAnOkOrTimeoutShutdownOnly()
        {
            User peer = NewPlayer();
            // Spawners that went with earlier tests' games, not with a session, still answer.
            int Answering() => ((System.Delegate)typeof(PlayerFusionInitToken).GetField("Received", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null))?.GetInvocationList().Length ?? 0;
            int answering = Answering();
            // A Gameserver build in batch mode, started with no login.
            using var game = new TestGame(_server.Url, build: "Gameserver", batchMode: true);
            // SingleOrDefault throws if two runners exist at once, so each reload must replace the
            // old runner, not overlap it.
            NetworkRunner Running() => NetworkRunner.Instances.SingleOrDefault();
            game.Until(() => Running() != null);
            Assert.Equal("City", SceneManager.GetActiveScene().name);
            // The server runs with no player of its own.
            Assert.True(Running().LocalPlayer.IsNone);

            // A plain shutdown and a "shutdown ConnectionTimeout" must each bring up a new runner,
            // different from the one before.
            foreach (string reason in new[] { "", " ConnectionTimeout" })
            {
                NetworkRunner before = Running();
                game.Run("shutdown" + reason, "wait 0.1");
                game.Until(() => Running() != null && Running() != before);
            }

            // The reloaded City spawns a joining player once, the master server being connected.
            game.Until(() => !Loading.IsActive());
            game.Run($"join {peer.Token}");
            game.Until(() => Object.FindObjectOfType<CharacterRoot>() != null);
            game.Frames(0.5f);
            Assert.Single(Object.FindObjectsOfType<CharacterRoot>());
            // Of the three Cities' spawners only the reloaded one still answers tokens.
            Assert.Equal(answering + 1, Answering());

            // A ServerInRoom shutdown leaves no runner and no character after 0.5 s: this reason
            // does not reload.
            game.Run("shutdown ServerInRoom", "wait 0.5");
            Assert.Empty(NetworkRunner.Instances);
            Assert.Null(Object.FindObjectOfType<CharacterRoot>());
        }
    }
}
