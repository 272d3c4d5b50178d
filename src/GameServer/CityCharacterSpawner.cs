/*
 * Manages per-player objects on the server. Each tick, every active player without a token gets
 * one spawned and set as their player object. Tokens that arrive through the static Received event
 * are exchanged with the master server for user data. On success a character is spawned and
 * replaces the token as that player's object. When a player becomes invalid, their token,
 * character and any car are despawned. The two dictionaries link these steps: _tokens is filled
 * each tick, and _characters only after the master server answers.
 */
using System.Collections.Generic;
using BootLogic;
using CharacterLogic;
using Cysharp.Threading.Tasks;
using Fusion;
using MasterServerConnection;
using MasterServerConnection.Models;
using MasterServerConnection.SignalR;
using MasterServerConnection.SignalR.UserRequests;
using PlayerData;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace GameServer {
    public class CityCharacterSpawner : NetworkBehaviour {
        /// <summary>
        /// A player can hold a token but no character while their master server request is pending
        /// or after it failed.
        /// </summary>
        protected readonly Dictionary<PlayerRef, CharacterRoot> _characters = new();
        protected readonly Dictionary<PlayerRef, PlayerFusionInitToken> _tokens = new();
        [SerializeField] protected PlayerFusionInitToken _tokenPrefab;
        [SerializeField] protected CharacterRoot _characterPrefab;

        public override void Spawned() {
            PlayerFusionInitToken.Received += OnTokenReceived;
        }

        /// <summary>
        /// A spawner gone with its session (a server reloading City) no longer answers tokens.
        /// </summary>
        public override void Despawned(NetworkRunner runner, bool hasState) {
            PlayerFusionInitToken.Received -= OnTokenReceived;
        }


        public override void FixedUpdateNetwork() {
            if (!Runner.IsServer) {
                return;
            }

            TrySpawnToken();
            TryDespawnToken();
        }


        private void TrySpawnToken() {
            foreach (PlayerRef playerRef in Runner.ActivePlayers) {
                if (!_tokens.ContainsKey(playerRef)) {
                    Debug.Log($"Creating Token for {playerRef.PlayerId}");
                    // The player is made input authority on the token, and SpawnCharacter reads
                    // this later to know whose character to create.
                    PlayerFusionInitToken token = Runner.Spawn(_tokenPrefab, Vector3.zero, Quaternion.identity, playerRef);
                    _tokens.Add(playerRef, token);
                    
                    // The token stays the player's object only until SpawnCharacter replaces it
                    // with the character.
                    Runner.SetPlayerObject(playerRef, token.Object);
                    Runner.SetPlayerAlwaysInterested(playerRef, token.Object, true);
                }
            }
        }

        private void TryDespawnToken() {
            foreach (KeyValuePair<PlayerRef, PlayerFusionInitToken> kvp in _tokens) {
                if (!Runner.IsPlayerValid(kvp.Key)) {
                    PlayerFusionInitToken token = _tokens[kvp.Key];
                    _tokens.Remove(kvp.Key);
                    if (token != null) {
                        Runner.Despawn(token.Object);
                    }

                    if (!_characters.TryGetValue(kvp.Key, out CharacterRoot character)) {
                        // Every path ends the loop after the first removal, so at most one
                        // departed player is cleaned up per tick. Other departed players are
                        // handled on later ticks, because the dictionary was changed during its
                        // own enumeration.
                        break;
                    }

                    _characters.Remove(kvp.Key);
                    if (!character) {
                        break;
                    }

                    // A character who is in a car takes the car down with them.
                    if (character.Data.CurrentCar)
                        Runner.Despawn(character.Data.CurrentCar.Object);

                    Runner.Despawn(character.Object);
                    break;
                }
            }
        }

        private async void OnTokenReceived(PlayerFusionInitToken token) {
            Response<User> result = await MasterAPI
                .Request<UserGet>()
                .SetToken(token.Token.ToString())
                .Run();

            // Success means exactly an empty error string. Otherwise the error is logged and the
            // player keeps only the token.
            if (result.Error == "") {
                SpawnCharacter(result.Payload, token);
            } else {
                Debug.LogError(result.Error);
            }
        }

        protected virtual void SpawnCharacter(User userData, PlayerFusionInitToken token) {
            Debug.Log($"Creating Character for {token.Object.InputAuthority.PlayerId}");
            CharacterRoot character = Runner.Spawn(_characterPrefab, userData.GetLastPosition(), Quaternion.identity, token.Object.InputAuthority);
            character.Data.Apply(userData);
            // Dictionary.Add throws if this player already has a character.
            _characters.Add(token.Object.InputAuthority, character);

            Runner.SetPlayerObject(token.Object.InputAuthority, character.Object);
            Runner.SetPlayerAlwaysInterested(token.Object.InputAuthority, character.Object, true);
        }
    }
}
