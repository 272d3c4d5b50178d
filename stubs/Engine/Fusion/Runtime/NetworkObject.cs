// Stand-in for Fusion's NetworkObject (the networking engine): the root of a networked object, bound to a runner.
using UnityEngine;

namespace Fusion
{
    public class NetworkObject : MonoBehaviour
    {
        public NetworkRunner Runner { get; internal set; }

        public PlayerRef InputAuthority { get; internal set; }

        /// <summary>
        /// The object is controlled by the runner's local player.
        /// </summary>
        public bool HasInputAuthority => Runner != null && !InputAuthority.IsNone && InputAuthority == Runner.LocalPlayer;

        /// <summary>
        /// Every runner of the one process is its session's host or server, so it holds the state.
        /// </summary>
        public bool HasStateAuthority => Runner != null && Runner.IsServer;
    }
}
