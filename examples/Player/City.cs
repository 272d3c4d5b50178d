// The City scene, built in code, with the character and car prefabs and the City's assets.
using System.Collections.Generic;
using CarLogic;
using CarLogic.Upgrades;
using CharacterLogic;
using CharacterLogic.BasicAbilities;
using CharacterLogic.NetworkedData;
using CharacterLogic.PlayerUI;
using CharacterLogic.PlayerUI.Garage;
using CharacterLogic.Races;
using Configs;
using Fusion;
using Fusion.Addons.Physics;
using Fusion.Addons.SimpleKCC;
using GameServer;
using LocalInput;
using PlayerData;
using RenroNor.Sim_Cade_Vehicle_Physics.Scripts.Skid;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zaldetix;
using static Player.Build;
using SkinAbility = CharacterLogic.BasicAbilities.Skin;

namespace Player
{
    public static partial class Scenes
    {
        private static void City()
        {
            var ground = Obj("Ground").AddComponent<BoxCollider>();
            ground.center = new Vector3(0f, -0.5f, 0f);
            ground.size = new Vector3(2000f, 1f, 2000f);
            Obj("FusionBootstrap").AddComponent<FusionBootstrap>();

            GameObject token = Obj("PlayerToken");
            token.AddComponent<NetworkObject>();
            token.AddComponent<PlayerFusionInitToken>();
            token.AsPrefab();
            GameObject spawner = Obj("CityCharacterSpawner");
            spawner.AddComponent<NetworkObject>();
            spawner.Add<CityCharacterSpawner>("_tokenPrefab", token.GetComponent<PlayerFusionInitToken>(), "_characterPrefab", CharacterPrefab(false));

            GameObject restart = Obj("AutoRestarter");
            var restarter = restart.AddComponent<AutoRestarter>();
            restart.AddComponent<NetworkEvents>().OnShutdown.AddListener(restarter.RestartServer);
        }

        /// <summary>
        /// The networked character: data, input, the walking body with its skin and label, the orbit camera,
        /// the local UI and the abilities (in race mode, RaceModeAbility too).
        /// </summary>
        internal static CharacterRoot CharacterPrefab(bool raceMode)
        {
            GameObject root = Obj("Character");
            root.AddComponent<NetworkObject>();
            var data = root.AddComponent<CharacterData>();
            var clubs = root.Add<CharacterClubsData>("_data", data);
            var raceLoader = root.AddComponent<RaceLoader>();
            var races = root.Add<CharacterRacesData>("_data", data, "_raceLoader", raceLoader);
            var input = root.AddComponent<PlayerInput>();
            var character = root.AddComponent<CharacterRoot>();

            // The walking body: the kinematic character moves and turns this child, never the root, so the
            // camera (under the root) does not turn with the body.
            GameObject pedestrian = Obj("Pedestrian", root.transform);
            var kcc = pedestrian.AddComponent<SimpleKCC>();
            var model = pedestrian.Add<CharacterModel>("_root", character, "_skinLoader", Assets.Skin(pedestrian.transform));
            Transform carSpawn = Obj("CarSpawnPoint", pedestrian.transform, new Vector3(0f, 1f, 0f)).transform;
            Canvas label = Canvas("Label", pedestrian.transform);
            TMP_Text nick = Text("Nickname", label.transform);
            raceLoader.Set("_position", pedestrian.transform);

            Transform pivot = Obj("CameraPivot", root.transform).transform;
            Transform handle = Obj("CameraHandle", pivot, new Vector3(0f, 0f, -6f)).transform;
            GameObject cameraObject = Obj("Camera", root.transform, false);
            var camera = cameraObject.AddComponent<Camera>();
            cameraObject.AddComponent<AudioListener>();

            AllUpgrades upgrades = Upgrades();
            UIFacade facade = Interface(root.transform, upgrades, out TouchInput touch);
            input.Set("_characterRoot", character, "_touchInput", touch);

            GameObject abilities = Obj("Abilities", root.transform);
            var nickname = abilities.Add<Nickname>("_text", nick, "_canvas", label, "_offset", new Vector3(0f, 2.2f, 0f));
            nick.gameObject.AddComponent<Button>().onClick.AddPersistentListener(nickname.OnClick);
            var list = new List<Ability>
            {
                abilities.Add<BasicMove>("_configSo", Asset<CharacterMoveConfig>("PlayerMovementConfig")),
                abilities.Add<Look>("_kcc", pedestrian.transform, "_cameraPivot", pivot, "_cameraHandle", handle, "_offset", new Vector3(0f, 1.6f, 0f)),
                nickname,
                abilities.AddComponent<SkinAbility>(),
                abilities.Add<CarSwitch>("_pedestrianCarSpawnPoint", carSpawn, "_carPrefab", CarPrefab(upgrades), "_pedestrian", pedestrian),
            };
            if (raceMode)
            {
                list.Add(abilities.AddComponent<RaceModeAbility>());
            }

            data.Set("_characterRoot", character, "_clubsData", clubs, "_racesData", races);
            // OnValidate fills the list only in the editor, so it is set as the editor saved it.
            character.Set("_characterData", data, "_kcc", kcc, "_input", input, "_characterModel", model, "_facade", facade,
                "_camera", camera, "_autoHideLoading", true, "_abilities", list);
            root.AsPrefab();
            return character;
        }

        /// <summary>
        /// The local canvas: walking and driving controls (one button per ButtonIDs value), the speed, the
        /// panels and the buttons that open them.
        /// </summary>
        private static UIFacade Interface(Transform parent, AllUpgrades upgrades, out TouchInput touch)
        {
            Canvas canvas = Canvas("UI", parent);
            GameObject schemas = Obj("Controls", canvas.transform);
            GameObject walk = Obj("Walk", schemas.transform);
            GameObject drive = Obj("Drive", schemas.transform, false);
            var joystick = Obj("Joystick", walk.transform).AddComponent<Joystick>();
            var buttons = new List<UIButton>();
            foreach (ButtonIDs id in Each<ButtonIDs>())
            {
                // The switches stay out of the schemas they swap, so a held switch is still there to be released.
                GameObject holder = id == ButtonIDs.SwitchToCar || id == ButtonIDs.SwitchToPedestrian ? schemas : id == ButtonIDs.Jump ? walk : drive;
                GameObject button = Obj(id.ToString(), holder.transform);
                Text("Label", button.transform, id.ToString());
                buttons.Add(button.Add<UIButton>("ID", id));
            }

            TMP_Text speed = Text("Speed", drive.transform);
            touch = canvas.gameObject.Add<TouchInput>("_moveJoystick", joystick, "_uiButtons", buttons.ToArray());

            Transform panels = Obj("Panels", canvas.transform).transform;
            var all = new List<UIPanel> { Panels.Chat(panels), Panels.Clubs(panels), Panels.Profile(panels), Panels.Inbox(panels), Garage(panels, upgrades) };
            GameObject menu = Obj("Menu", canvas.transform);
            var openers = new List<GameObject>();
            foreach (UIPanel panel in all)
            {
                if (panel is not CharacterLogic.PlayerUI.PlayerProfile)
                {
                    Button open = Button(panel.name + "Button", menu.transform);
                    Text("Label", open.transform, panel.name);
                    open.onClick.AddPersistentListener(panel.Show);
                    openers.Add(open.gameObject);
                }
            }

            return canvas.gameObject.Add<UIFacade>("_uiPanels", all, "_panelsButtons", openers, "_localCanvas", canvas, "_allSchemas", schemas,
                "_pedestrianSchema", walk, "_carSchema", drive, "_toPedestrianButton", buttons[(int)ButtonIDs.SwitchToPedestrian].gameObject, "_speed", speed);
        }

        private static GaragePanel Garage(Transform parent, AllUpgrades upgrades)
        {
            GameObject item = Obj("Upgrade");
            GameObject selected = Obj("Selected", item.transform, false);
            Text("Text", selected.transform, "Installed");
            item.Add<GarageUpgrade>("_upgradeName", Text("Name", item.transform), "_selectedOutline", selected);
            item.AsPrefab();

            GameObject garage = Obj("Garage", parent);
            GameObject body = Obj("Body", garage.transform, false);
            GameObject loading = Obj("Loading", body.transform, false);
            Text("Text", loading.transform, "Loading...");
            GameObject content = Obj("Content", body.transform, false);
            var panel = garage.Add<GaragePanel>("_body", body, "_loading", loading, "_content", content, "_allUpgrades", upgrades,
                "_upgradesRoot", Obj("Upgrades", content.transform).transform, "_garageUpgradePrefab", item.GetComponent<GarageUpgrade>());
            Button close = Button("Close", body.transform);
            Text("Label", close.transform, "X");
            close.onClick.AddPersistentListener(panel.Close);
            return panel;
        }

        /// <summary>
        /// The car: a body on four suspended wheels (front left, front right, rear left, rear right), its
        /// skid effects, settings with upgrades, the owner's nickname and a follow camera.
        /// </summary>
        private static CarRoot CarPrefab(AllUpgrades upgrades)
        {
            const float wheelRadius = 0.35f;
            GameObject car = Obj("Car");
            car.AddComponent<NetworkObject>();
            var body = car.AddComponent<Rigidbody>();
            body.mass = 1200f;
            var box = car.AddComponent<BoxCollider>();
            box.center = new Vector3(0f, 0.5f, 0f);
            box.size = new Vector3(1.8f, 1f, 4f);
            var netBody = car.AddComponent<NetworkRigidbody3D>();
            var root = car.AddComponent<CarRoot>();
            var data = car.Add<CarData>("_root", root, "_basicSettingsSo", CarSettingsAsset(), "_allUpgrades", upgrades);

            var points = new Transform[4];
            var wheels = new Transform[4];
            for (int i = 0; i < 4; i++)
            {
                var at = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, -0.3f, i < 2 ? 1.3f : -1.3f);
                points[i] = Obj($"HardPoint{i}", car.transform, new Vector3(at.x, 0f, at.z)).transform;
                wheels[i] = Obj($"Wheel{i}", car.transform, at).transform;
                Obj("Mesh", wheels[i]);
            }

            GameObject skid = Obj("WheelSkid");
            var audio = skid.AddComponent<AudioSource>();
            GameObject smoke = Obj("Smoke", skid.transform);
            smoke.AddComponent<ParticleSystem>();
            skid.Add<WheelSkid>("_audioSource", audio, "_smoke", smoke.AddComponent<TireSmoke>());
            skid.AsPrefab();
            GameObject marks = Obj("Skidmarks");
            marks.AddComponent<Skidmarks>();
            marks.AsPrefab();

            var controller = car.Add<SimcadeVehicleController>("_carData", data, "CenterOfMass_air", Obj("CenterOfMassAir", car.transform, new Vector3(0f, -0.2f, 0f)).transform,
                "HardPoints", points, "Wheels", wheels, "VehicleBody", Obj("Body", car.transform).transform, "rb", body,
                "WheelSkidPrefab", skid.GetComponent<WheelSkid>(), "SkidmarksPrefab", marks.GetComponent<Skidmarks>(),
                "wheelRadius", wheelRadius, "skidmarkWidth", 0.25f,
                // The engine's serializer would create these.
                "Events", new VehicleEvents { OnTakeOff = new UnityEvent(), OnGrounded = new UnityEvent(), OnGearChange = new UnityEvent() });

            Canvas label = Canvas("Label", car.transform);
            label.transform.localPosition = new Vector3(0f, 2f, 0f);
            var nickname = label.gameObject.Add<CarNickname>("_text", Text("Nickname", label.transform));
            GameObject carCamera = Obj("Camera", car.transform, new Vector3(0f, 3f, -8f));
            carCamera.AddComponent<Camera>();
            carCamera.SetActive(false);
            root.Set("_networkRigidbody", netBody, "_controller", controller, "_nickname", nickname,
                "_exitPoint", Obj("ExitPoint", car.transform, new Vector3(-2.5f, 0f, 0f)).transform, "_cinemachineCamera", carCamera);
            car.AsPrefab();
            return root;
        }

        private static CarSettingsSo CarSettingsAsset()
        {
            return Asset<CarSettingsSo>("CarSettings", "Settings", new CarSettings
            {
                MaxSpeed = 30f,
                Acceleration = 15f,
                AccelerationCurve = Curve(0f, 1f, 0.8f, 1f, 1f, 0f),
                InclineAccelerationCurve = Curve(0f, 1f, 0.5f, 0f),
                SpringForce = 15000f,
                SpringDamper = 1500f,
                MaxTurnAngle = 35f,
                TurnCurve = Curve(0f, 1f, 1f, 0.4f),
                DriftFactor = 0.3f,
                MaxDriftAngle = 60f,
                FrictionCoefficient = 1f,
                BrakeAcceleration = 20f,
                RollingResistance = 2f,
                SlopeSlideAngle = 30f,
                SideFrictionCurve = Curve(0f, 1f, 1f, 0.5f),
                ForwardFrictionCurve = Curve(0f, 1f, 1f, 0.8f),
                DownForce = 2f,
                AirAngularDrag = 0.5f,
                AutoCounterSteer = false
            });
        }

        /// <summary>
        /// The upgrades; each ID is its place in the list from 1, as the editor's OnValidate numbers them.
        /// </summary>
        private static AllUpgrades Upgrades()
        {
            return Asset<AllUpgrades>("AllUpgrades", "All", List<CarUpgradeSo>(
                Asset<EngineUpgradeSo>("EngineUpgrade", "ID", 1, "UpgradeName", "Engine", "MaxSpeedIncrease", 10f, "AccelerationIncrease", 5f)));
        }

        /// <summary>
        /// A curve through (time, value) pairs.
        /// </summary>
        private static AnimationCurve Curve(params float[] points)
        {
            var keys = new Keyframe[points.Length / 2];
            for (int i = 0; i < keys.Length; i++)
            {
                keys[i] = new Keyframe(points[2 * i], points[2 * i + 1]);
            }

            return new AnimationCurve(keys);
        }
    }
}
