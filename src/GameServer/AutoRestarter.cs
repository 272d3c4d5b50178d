/*
 * Handles a runner shutdown on the server. For a normal end or either timeout it loads the City
 * scene instead of stopping; any other reason is only logged. On clients it returns at once.
 */
using Fusion;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GameServer {
    public class AutoRestarter : MonoBehaviour {
        public void RestartServer(NetworkRunner runner, ShutdownReason reason) {
            if (!runner.IsServer) {
                return;
            }

            switch (reason) {
                case ShutdownReason.Ok:
                case ShutdownReason.PhotonCloudTimeout:
                case ShutdownReason.ConnectionTimeout:
                    Debug.Log("Preventing server shutdown. Loading city scene");
                    SceneManager.LoadScene("Scenes/City");
                    break;
                default:
                    Debug.Log($"Server shutting down for reason {reason}");
                    break;
            }
        }
    }
}
