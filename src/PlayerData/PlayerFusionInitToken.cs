/*
 * Sends the owning client's saved login token to the session's state authority when its player
 * object spawns; the authority stores it and announces its arrival through Received.
 */
using Fusion;
using UnityEngine;

namespace PlayerData
{
    public class PlayerFusionInitToken : NetworkBehaviour
    {
        [Networked]
        public NetworkString<_64> Token { get; private set; }

        public static event UnityEngine.Events.UnityAction<PlayerFusionInitToken> Received;

        public override void Spawned()
        {
            if (HasInputAuthority)
            {
                RPC_SetToken(LocalSaveSystem.LocalData.User.Token);
            }
        }

        [Rpc(RpcSources.InputAuthority, RpcTargets.StateAuthority)]
        private void RPC_SetToken(NetworkString<_64> token)
        {
            Debug.Log($"Player token received! {token}");
            Token = token;
            // Raised only where the RPC runs, which is on the state authority.
            Received?.Invoke(this);
        }
    }
}
