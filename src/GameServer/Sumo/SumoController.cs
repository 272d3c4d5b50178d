/*
 * Runs a shrinking-zone duel once two characters exist. A networked timer counts down, first 3
 * seconds and then each _duration. At zero it picks a different trigger at random and sends an RPC
 * that shrinks all triggers, judges the last round and shows the new one. A character outside the
 * old trigger, or a death reported by the death trigger, goes to RPC_Endgame. The first of these
 * fixes the result shown on each peer. Update only mirrors the networked state into the UI.
 */
using System.Collections.Generic;
using BootLogic;
using CharacterLogic;
using Fusion;
using Menu;
using TMPro;
using UnityEngine;

namespace GameServer.Sumo {
    public class SumoController : NetworkBehaviour {
        [SerializeField] private int _initialTriggerScale = 20;
        [SerializeField] private int _scaleDelta = 4;
        
        [SerializeField] [Header("Config")] private float _duration;
        [SerializeField] [Header("Links")] private SumoDeathTrigger _deathTrigger;
        [SerializeField] private RaceCityCharacterSpawner _spawner;
        [SerializeField] private TMP_Text _timer;
        [SerializeField] private List<SumoSurviveTrigger> _winTriggers;

        /// <summary>
        /// Starting at 1 means the first random pick must differ from index 1.
        /// </summary>
        [Networked] [HideInInspector] private int CurrentTriggerID { get; set; } = 1;
        [Networked] [HideInInspector] private float Timer { get; set; } = 3f;
        [Networked] [HideInInspector] private bool AllLoaded { get; set; } = false;
        [Networked] [HideInInspector] private bool GameStarted { get; set; }
        [Networked] private bool GameEnded { get; set; }

        private bool _spawned;
        private bool _resultShown;

        private void Awake() {
            BootSceneLoader.SetLoadSceneName("City");
        }
        public override void Spawned() {
            Timer = 3f;
            _spawned = true;
            _deathTrigger.PlayerDied += RPC_Endgame;
        }

        public override void FixedUpdateNetwork() {
            foreach (var character in _spawner.Players) {
                // Input stays blocked until the first trigger is chosen and again once the result
                // is in.
                character.PlayerInput.InputBlocked = !GameStarted || GameEnded;
            }
            
            if (GameEnded) {
                return;
            }
            
            // Nothing counts down until two characters have spawned.
            if (_spawner.Players.Count < 2) {
                return;
            }

            AllLoaded = true;
            Timer -= Runner.DeltaTime;
            
            // For example, with _duration 10, triggers change at 3 seconds and then every 10
            // seconds after that.
            if (Timer <= 0) {
                Timer = _duration;

                int nextTriggerId = Random.Range(0, _winTriggers.Count);

                while (nextTriggerId == CurrentTriggerID) {
                    nextTriggerId = Random.Range(0, _winTriggers.Count);
                }

                // This is sent before GameStarted is set, so the first activation only shows a
                // trigger and nobody is judged.
                RPC_ActivateOtherTrigger(CurrentTriggerID, nextTriggerId);
                CurrentTriggerID = nextTriggerId;

                if (!GameStarted) {
                    GameStarted = true;
                }
            }
        }

        private void Update() {
            if (!_spawned) {
                return;
            }

            FusionBootstrap.SetRoomName("Moscow");
            
            if (AllLoaded && !GameEnded) {
                if (Loading.IsActive()) {
                    Loading.Hide();
                }
            }

            if (!GameEnded) {
                // The last five seconds are drawn larger. ToString("0") rounds, so 4.6 shows as 5.
                if (Timer <= 5) {
                    _timer.fontSize = 100;
                    _timer.text = Timer.ToString("0");
                } else {
                    _timer.fontSize = 64;
                    _timer.text = Timer.ToString("0");
                }
            }
        }

        [Rpc(Channel = RpcChannel.Reliable)]
        private void RPC_ActivateOtherTrigger(int oldId, int newId) {
            // Every call shrinks all triggers. With the defaults the sizes go 16, 12, 8, and the
            // first call already gives 16.
            _initialTriggerScale -= _scaleDelta;
            
            foreach (var trigger in _winTriggers) {
                trigger.SetScale(_initialTriggerScale);
                trigger.gameObject.SetActive(false);   
            }

            // Only the state authority judges. The first character outside the trigger that was
            // active loses, and the method returns before the new trigger is shown.
            if (Object.HasStateAuthority && GameStarted) {
                foreach (var character in _spawner.Players) {
                    if (_winTriggers[oldId].IsCharacterInside(character)) {
                        continue;
                    }

                    RPC_Endgame(character);
                    _winTriggers[oldId].gameObject.SetActive(false);
                    return;
                }
            }

            _winTriggers[oldId].Clear();
            _winTriggers[oldId].gameObject.SetActive(false);
            _winTriggers[newId].gameObject.SetActive(true);
        }

        [Rpc(Channel = RpcChannel.Reliable)]
        private void RPC_Endgame(CharacterRoot loser) {
            // The first loser decides the duel; a later death event leaves the result as it is.
            if (_resultShown) {
                return;
            }

            _resultShown = true;
            GameEnded = true;
            Debug.Log("Game ended!");

            foreach (var trigger in _winTriggers) {
                trigger.gameObject.SetActive(false);
            }
            
            if (CharacterRoot.Local == loser) {
                _timer.text = "<color=red>YOU LOSE!</color>";
                Debug.Log("You lost!");
            }
            else {
                _timer.text = "<color=green>YOU WIN!</color>";
                Debug.Log("You won!");
            }
        }
    }
}
