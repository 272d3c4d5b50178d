// Stand-in for Fusion's bootstrap component (the networking engine): starts a session when its scene starts.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Fusion
{
    public class FusionBootstrap : MonoBehaviour
    {
        private static string _roomName = "";

        /// <summary>
        /// The scene a player's client opens after ShutdownAll: the boot scene unless set.
        /// </summary>
        public string InitialScenePath { get; set; } = "Boot";

        public static void SetRoomName(string roomName)
        {
            _roomName = roomName;
        }

        /// <summary>
        /// A player's client hosts the session with its own player; in batch mode the session runs as a server.
        /// </summary>
        private void Start()
        {
            var runnerObject = new GameObject("NetworkRunner", typeof(NetworkRunner), typeof(NetworkEvents));
            runnerObject.GetComponent<NetworkRunner>().StartSession(!Application.isBatchMode, _roomName);
        }

        /// <summary>
        /// Shuts every runner down with Ok; a player's client then opens its initial scene.
        /// </summary>
        public void ShutdownAll()
        {
            NetworkRunner[] runners = NetworkRunner.Instances.ToArray();
            foreach (NetworkRunner runner in runners)
            {
                runner.Shutdown(true, ShutdownReason.Ok);
            }

            if (runners.Any(r => !r.LocalPlayer.IsNone))
            {
                SceneManager.LoadScene(Path.GetFileNameWithoutExtension(InitialScenePath));
            }
        }
    }
}
