// Stand-in for Fusion's NetworkBehaviour (the networking engine): a script on a networked object, driven by its runner.
using UnityEngine;

namespace Fusion
{
    public class NetworkBehaviour : MonoBehaviour
    {
        public NetworkObject Object { get; internal set; }

        public NetworkRunner Runner => Object == null ? null : Object.Runner;

        public bool HasInputAuthority => Object != null && Object.HasInputAuthority;

        public bool HasStateAuthority => Object != null && Object.HasStateAuthority;

        public bool IsProxy => !HasInputAuthority && !HasStateAuthority;

        /// <summary>
        /// Networked state may be edited by hand only outside a running session.
        /// </summary>
        public bool IsEditorWritable => Runner == null || !Runner.IsRunning;

        public virtual void Spawned()
        {
        }

        public virtual void Despawned(NetworkRunner runner, bool hasState)
        {
        }

        public virtual void FixedUpdateNetwork()
        {
        }

        public virtual void Render()
        {
        }

        /// <summary>
        /// The current tick's input of this object's input authority, when that player gave one.
        /// </summary>
        public bool GetInput<T>(out T input) where T : struct, INetworkInput
        {
            if (Runner == null)
            {
                input = default;
                return false;
            }

            return Runner.TryGetInput(Object.InputAuthority, out input);
        }
    }
}
