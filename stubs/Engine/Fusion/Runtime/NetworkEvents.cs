// Stand-in for Fusion's NetworkEvents (the networking engine): a runner's callbacks as engine events.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Fusion
{
    /// <summary>
    /// Every live NetworkEvents hears the runner: the one beside it and those placed in the scene.
    /// </summary>
    public class NetworkEvents : MonoBehaviour
    {
        internal static readonly List<NetworkEvents> All = new List<NetworkEvents>();

        public UnityEvent<NetworkRunner, NetworkInput> OnInput = new UnityEvent<NetworkRunner, NetworkInput>();

        public UnityEvent<NetworkRunner, ShutdownReason> OnShutdown = new UnityEvent<NetworkRunner, ShutdownReason>();

        private void Awake()
        {
            All.Add(this);
        }

        private void OnDestroy()
        {
            All.Remove(this);
        }
    }
}
