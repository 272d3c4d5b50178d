/*
 * Spawns race characters at fixed points instead of at the stored last position. It otherwise
 * follows the base spawner, and it exposes the current characters as a list.
 */
using System.Collections.Generic;
using System.Linq;
using Fusion;
using MasterServerConnection;
using MasterServerConnection.Models;
using MasterServerConnection.SignalR;
using MasterServerConnection.SignalR.UserRequests;
using PlayerData;
using UnityEngine;

namespace GameServer {
    public class RaceCityCharacterSpawner : CityCharacterSpawner {
        [SerializeField] private List<Transform> _points;
        private readonly Dictionary<PlayerRef, Transform> _playerPoints = new();
        /// <summary>
        /// Builds a new list on each read, so a list already taken is not changed by later spawns
        /// or departures.
        /// </summary>
        public List<CharacterLogic.CharacterRoot> Players => _characters.Select(kvp => kvp.Value).ToList();

        protected override void SpawnCharacter(User userData, PlayerFusionInitToken token) {
            Debug.Log($"Creating Character for {token.Object.InputAuthority.PlayerId}");
            // Each player takes the first point that no player still here was given, so there must
            // be at least as many points as players.
            Transform point = _points.First(p => _characters.Keys.All(player => _playerPoints[player] != p));
            // Entries are never removed, but a departed player's entry stops blocking its point
            // because the search checks only players still in _characters. For example, with
            // players at A and B, if the A player leaves, the next player gets A.
            _playerPoints[token.Object.InputAuthority] = point;
            CharacterLogic.CharacterRoot character = Runner.Spawn(_characterPrefab, point.position, Quaternion.identity, token.Object.InputAuthority);
            character.Data.Apply(userData);
            _characters.Add(token.Object.InputAuthority, character);

            Runner.SetPlayerObject(token.Object.InputAuthority, character.Object);
            Runner.SetPlayerAlwaysInterested(token.Object.InputAuthority, character.Object, true);
        }
    }
}
