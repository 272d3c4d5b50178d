// The Sumo scene, built in code: an arena floor, two spawn points for the racers' cars, the zones the
// cars must stay in and the fall below the floor.
using Fusion;
using GameServer;
using GameServer.Sumo;
using PlayerData;
using UnityEngine;
using static Player.Build;

namespace Player
{
    public static partial class Scenes
    {
        private static void Sumo()
        {
            // The floor is 30 by 30 with its centre at y = -0.5 and a height of 1, so its top lies
            // at y = 0.
            Obj("Arena", null, new Vector3(0, -0.5f, 0)).AddComponent<BoxCollider>().size = new Vector3(30, 1, 30);
            Obj("FusionBootstrap").AddComponent<FusionBootstrap>();

            GameObject token = Obj("PlayerToken");
            token.AddComponent<NetworkObject>();
            token.AddComponent<PlayerFusionInitToken>();
            // The token needs a NetworkObject to serve as a networked prefab for the spawner.
            token.AsPrefab();

            GameObject spawnerObject = Obj("Spawner");
            spawnerObject.AddComponent<NetworkObject>();
            // The two spawn points are 8 apart, at x = -4 and x = 4, both on the floor's top.
            var spawner = spawnerObject.Add<RaceCityCharacterSpawner>(
                "_points", List(Obj("Point1", spawnerObject.transform, new Vector3(-4, 0, 0)).transform, Obj("Point2", spawnerObject.transform, new Vector3(4, 0, 0)).transform),
                "_tokenPrefab", token.GetComponent<PlayerFusionInitToken>(),
                "_characterPrefab", CharacterPrefab(true));

            // The first zone (index 1) holds the countdown in the middle; the next one lies ahead of both cars.
            GameObject arena = Obj("SumoController");
            arena.AddComponent<NetworkObject>();
            // Each zone uses the collider's default unit box scaled by 20, which makes a 20-unit
            // trigger cube. Only the active zones are enabled at start.
            SumoSurviveTrigger Zone(string name, Vector3 position, bool active)
            {
                GameObject zone = Obj(name, arena.transform, position);
                zone.transform.localScale = new Vector3(20, 20, 20);
                zone.AddComponent<BoxCollider>().isTrigger = true;
                zone.SetActive(active);
                return zone.AddComponent<SumoSurviveTrigger>();
            }

            // The fall trigger is 10 below the floor and 200 by 200, so it spans far past the
            // floor's 30-unit edges.
            GameObject death = Obj("DeathTrigger", arena.transform, new Vector3(0, -10, 0));
            BoxCollider fall = death.AddComponent<BoxCollider>();
            fall.isTrigger = true;
            fall.size = new Vector3(200, 2, 200);

            Canvas canvas = Canvas("SumoUI");
            // Both zones are built while the arguments are evaluated, before SumoController is
            // added. Zone0 lies 10 ahead on z and starts inactive; Zone1 sits at the centre and
            // starts active.
            arena.Add<SumoController>("_duration", 5f, "_deathTrigger", death.AddComponent<SumoDeathTrigger>(), "_spawner", spawner,
                "_timer", Text("Timer", canvas.transform), "_winTriggers", List(Zone("Zone0", new Vector3(0, 0, 10), false), Zone("Zone1", Vector3.zero, true)));

            GameObject restarter = Obj("AutoRestarter");
            // When the runner shuts down, the NetworkEvents on this object call the
            // AutoRestarter's RestartServer.
            restarter.AddComponent<NetworkEvents>().OnShutdown.AddListener(restarter.AddComponent<AutoRestarter>().RestartServer);
        }
    }
}
