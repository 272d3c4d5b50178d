// The Training scene, built in code: a floor over a death trigger, win zones, and two bots whose
// learning agents drive their cars from the keyboard (no trainer is connected).
using System;
using System.Reflection;
using CarLogic;
using GameServer.Sumo;
using GameServer.Sumo.ML;
using Unity.MLAgents.Policies;
using UnityEngine;
using UnityEngine.AI;
using static Player.Build;

namespace Player
{
    public static partial class Scenes
    {
        private static void Training()
        {
            // Project settings: the layers the bots' ray sensors tell apart.
            LayerMask.SetLayerName(6, "Ground");
            // The names must match the strings given to RayLayerSensor in Bot.
            LayerMask.SetLayerName(7, "Bot");

            GameObject env = Obj("Environment");
            // Layer 6 marks the floor as Ground for the ray sensors. Its centre at y = -0.5 puts
            // its top at y = 0.
            GameObject floor = Obj("Floor", env.transform, new Vector3(0, -0.5f, 0));
            floor.layer = 6;
            Box(floor, new Vector3(40, 1, 40), false);
            GameObject death = Obj("DeathTrigger", env.transform, new Vector3(0, -10, 0));
            Box(death, new Vector3(200, 2, 200), true);
            // Each zone is a 20-unit trigger cube. ZoneA, 8 ahead on z, is the only one active at
            // start; ZoneB and ZoneC are disabled right after.
            var zones = new[] { Zone(env, "ZoneA", new Vector3(0, 0, 8)), Zone(env, "ZoneB", new Vector3(0, 0, -8)), Zone(env, "ZoneC", new Vector3(8, 0, 0)) };
            zones[1].gameObject.SetActive(false);
            zones[2].gameObject.SetActive(false);

            GameObject spawner = Obj("Spawner");
            // The points sit at x = -4 and x = 4 and 0.8 above the floor, so the cars start clear
            // of it.
            var points = new[] { Obj("Point0", spawner.transform, new Vector3(-4, 0.8f, 0)).transform, Obj("Point1", spawner.transform, new Vector3(4, 0.8f, 0)).transform };
            // The amount of 2 matches the two points given.
            var bots = spawner.Add<SumoBotSpawner_ML>("_bot", Bot(), "_amount", 2, "_points", points);

            Canvas canvas = Canvas("Canvas");
            // The controller receives the same three zones, in order A, B, C, together with the
            // environment root and a 10-second duration.
            Obj("Arena").Add<SumoController_ML>("_duration", 10f, "_env", env.transform, "_deathTrigger", death.AddComponent<SumoDeathTrigger>(),
                "_spawner", bots, "_winTriggers", zones, "_debug", Text("Debug", canvas.transform));
        }

        /// <summary>
        /// The center defaults to zero, which keeps the box on the object's origin.
        /// </summary>
        private static void Box(GameObject go, Vector3 size, bool trigger, Vector3 center = default)
        {
            var box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.center = center;
            box.isTrigger = trigger;
        }

        /// <summary>
        /// The collider is one unit and the object is scaled by 20, which makes a 20-unit trigger
        /// cube.
        /// </summary>
        private static SumoSurviveTrigger Zone(GameObject env, string name, Vector3 position)
        {
            GameObject zone = Obj(name, env.transform, position);
            zone.transform.localScale = new Vector3(20, 20, 20);
            Box(zone, Vector3.one, true);
            return zone.AddComponent<SumoSurviveTrigger>();
        }

        /// <summary>
        /// The bot prefab: the car body with its agent and sensors, wheels front left, front right,
        /// rear left, rear right, and a hard point above each.
        /// </summary>
        private static SumoBot Bot()
        {
            GameObject car = Obj("Bot");
            // Layer 7 is the name "Bot" set in Training, so the other bot's rays can tell cars
            // from the ground.
            car.layer = 7;
            car.AddComponent<Rigidbody>().mass = 1000;
            // The body is 1.8 wide, 0.6 high and 4 long, centred 0.2 up, so it spans y = -0.1 to
            // 0.5.
            Box(car, new Vector3(1.8f, 0.6f, 4), false, new Vector3(0, 0.2f, 0));
            var wheels = new Transform[4];
            var hardPoints = new Transform[4];
            for (int i = 0; i < 4; i++)
            {
                // An even index gives x = -0.8 (left) and an index under 2 gives z = 1.4 (front).
                // So index 0 is at (-0.8, -0.5, 1.4) and index 3 is at (0.8, -0.5, -1.4).
                var at = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, -0.5f, i < 2 ? 1.4f : -1.4f);
                wheels[i] = Obj($"Wheel{i}", car.transform, at).transform;
                // Each hard point shares its wheel's x and z and sits 0.5 above it, at y = 0.
                hardPoints[i] = Obj($"HardPoint{i}", car.transform, new Vector3(at.x, 0, at.z)).transform;
            }

            // The air centre of mass lies 0.3 below the body's origin.
            var controller = car.Add<SimcadeVehicleController_ML>("_carData", car.Add<CarData>("_basicSettingsSo", CarSettingsAsset()), "_rb", car.GetComponent<Rigidbody>(),
                "_centerOfMassAir", Obj("AirCenter", car.transform, new Vector3(0, -0.3f, 0)).transform, "_hardPoints", hardPoints, "_wheels", wheels, "_wheelRadius", 0.35f);
            // Three discrete action branches are set, with 3, 3 and 2 choices.
            car.Add<BehaviorParameters>("DiscreteBranchSizes", new[] { 3, 3, 2 });
            // RaySetting is a non-public nested type, so it is found with NonPublic binding and
            // created with nonPublic set to true.
            object rays = Activator.CreateInstance(typeof(RayLayerSensor).GetNestedType("RaySetting", BindingFlags.NonPublic), true)
                .Set("_count", 5, "_radius", 0.2f, "_length", 20f, "_pitchAngle", 10f);
            // Rays fan across 180 degrees: 5 rays of length 20 and radius 0.2, pitched by 10
            // degrees.
            var sensor = car.Add<RayLayerSensor>("_layersNames", new[] { "Ground", "Bot" }, "_angle", 180f, "_raySetting", rays);
            var agent = car.AddComponent<SumoBotAgent>();
            GameObject surface = Obj("Surface", car.transform);
            // The NavMeshAgent sits on the child Surface, not on the car body.
            var surfaceSensor = surface.Add<SurfaceSensor>("_agent", surface.AddComponent<NavMeshAgent>(), "_botAgent", agent);
            var bot = car.Add<SumoBot>("_controller", controller, "_agent", agent);
            // The agent's fields are set last, because the bot it refers to is only created after
            // the bot has received the agent.
            agent.Set("_bot", bot, "_simcade", controller, "_sensor", sensor, "_surfaceSensor", surfaceSensor);
            car.AsPrefab();
            return bot;
        }
    }
}
