using System.Collections.Generic;
using System.Linq;
using MasterServerConnection;
using MasterServerConnection.Models;
using MasterServerConnection.SignalR;
using MasterServerConnection.SignalR.UserRequests;
using PlayerData;
using UnityEngine;

namespace GameServer {
    public class RaceCityCharacterSpawner : CityCharacterSpawner {
        [SerializeField] private List<Transform> _points;
        public List<CharacterLogic.CharacterRoot> Players => _characters.Select(kvp => kvp.Value).ToList();

        protected override void SpawnCharacter(User userData, PlayerFusionInitToken token) {
            Debug.Log($"Creating Character for {token.Object.InputAuthority.PlayerId}");
            // Spawn points are taken in join order by count, so there must be at least as many
            // points as players.
            CharacterLogic.CharacterRoot character = Runner.Spawn(_characterPrefab, _points[_characters.Count].position, Quaternion.identity, token.Object.InputAuthority);
            character.Data.Apply(userData);
            _characters.Add(token.Object.InputAuthority, character);

            Runner.SetPlayerObject(token.Object.InputAuthority, character.Object);
            Runner.SetPlayerAlwaysInterested(token.Object.InputAuthority, character.Object, true);
        }
    }
}
