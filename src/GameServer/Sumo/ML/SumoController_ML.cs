/*
 * Runs the training arena's rounds. On every physics step, each living bot is penalised outside
 * the active win zone and rewarded by its closeness to the zone centre inside it. When the timer
 * runs out, another random zone becomes active and every zone shrinks by _scaleDelta. Once the
 * game has started, each switch also kills bots that were outside the old zone and rewards those
 * inside it. Bots hitting the death trigger lose 50 and die. When too few bots remain, the arena
 * gets a new random rotation and the zones and bots are reset.
 */
using System.Collections.Generic;
using System.Linq;
using CharacterLogic;
using UnityEngine;

namespace GameServer.Sumo.ML
{
    public class SumoController_ML : MonoBehaviour
    {
        [SerializeField][Header("Config")]private float _duration;
        [SerializeField] private int _initialTriggerScale = 20;
        [SerializeField] private int _scaleDelta = 4;
        [SerializeField][Header("Links")] private Transform _env;
        [SerializeField] private SumoDeathTrigger _deathTrigger;
        [SerializeField] private SumoBotSpawner_ML _spawner;
        [SerializeField] private List<SumoSurviveTrigger> _winTriggers;
        [SerializeField] private TMPro.TMP_Text _debug;
        /// <summary>
        /// Counts down in FixedUpdate. Awake and Restart set it to 0.5, so the first zone switch
        /// comes almost at once.
        /// </summary>
        public float Timer { get; set; } = 3f;
        public int CurrentTriggerID { get; set; } = 0;
        public bool GameStarted { get; set; }
        public bool GameEnded { get; set; }
        private int _currentTriggerScale = 0;
        private int round = 0;
        private bool _spawned = false;

        private void Awake()
        {
            Timer = 0.5f;
            _spawned = true;  
            _deathTrigger.PlayerDied += (CharacterRoot a) =>
            {
                Debug.Log("PlayerDied");
            };
            // The integer Random.Range excludes its maximum, so the yaw is 0 to 179 degrees.
            _env.transform.rotation = Quaternion.Euler(0, Random.Range(0, 180),0);
            _deathTrigger.BotDied += (bot) =>
            {
                bot.SetReward(-50);
                bot.Died();
                // With a single bot, its own death leaves 0 alive, which is ≤ 1, so the arena
                // restarts at once, and every episode is ended before the reset.
                if(_spawner.Bots.Count(c => !c.IsDead) <= 1)
                {
                    foreach (var item in _spawner.Bots)
                        item.EndEpisode();
                    Restart();
                }
            };
            _currentTriggerScale = _initialTriggerScale;
        }

        private void Update()
        {
            if(_spawner.Bots.Count == 0)
                return;

            if(_spawner.Bots[0] == null)
                return;

            _debug.text = $"T:{Timer:0.0} \n Reward:{_spawner.Bots[0].GetCumulativeReward()}";

        }

        public void Restart()
        {
            _env.transform.rotation = Quaternion.Euler(0, Random.Range(0, 180), 0);
            _currentTriggerScale = _initialTriggerScale;
            Timer = 0.5f;
            GameStarted = false;
            GameEnded = false;
            round = 0;
            foreach (var trigger in _winTriggers)
            {
                trigger.Clear();
                trigger.SetScale(_initialTriggerScale);
            }
            _spawner.Restart();
        }


        public void FixedUpdate()
        {
            if(GameEnded)
                return;

            Timer -= Time.fixedDeltaTime;
            foreach(var item in _spawner.Bots)
            {
                if(item.IsDead) continue;
                item.DistanceRewardCheck();
                if(!_winTriggers[CurrentTriggerID].IsBotInside(item))
                {
                    // Outside the zone, a bot loses 1 over a full period. With _duration 10 and a
                    // 0.02 step, that is -0.002 per step.
                    item.Reward(-1f / _duration * Time.fixedDeltaTime);
                    item.SetIsInsideZone(-1f);
                    continue;
                }
                // Inside the zone, a bot can earn up to 20 per period, scaled by mul. With scale
                // 20 and distance 5, mul is 0.75. mul goes negative if the distance is larger than
                // the scale.
                var reward = 20 / _duration * Time.fixedDeltaTime;
                var distance = Vector3.Distance(item.transform.position, item.Agent.CurrentWinPosition);
                // Mathf.Max keeps the divisor at least 1 once the scale has shrunk to 0 or below.
                var mul = 1 - distance / Mathf.Max(_currentTriggerScale,1);
                item.Reward(reward * mul);
                item.SetIsInsideZone(mul);
            }
            if(Timer <= 0){
                // This retry loop needs at least two win triggers, or it never ends.
                var index = Random.Range(0, _winTriggers.Count);
                while(index == CurrentTriggerID){
                    index = Random.Range(0,_winTriggers.Count);
                }
                // SwitchTrigger runs before GameStarted is set, so the first switch judges no
                // bots.
                SwitchTrigger(CurrentTriggerID, index);
                CurrentTriggerID = index;
                if(!GameStarted)
                    GameStarted = true;
                Timer = _duration;
            }
        }

        private void SwitchTrigger(int oldId, int newId)
        {
            round++;
            // The scale drops every round, for example 20, 16, 12, 8, 4, 0, and is only reset by
            // Restart.
            _currentTriggerScale -= _scaleDelta;
            foreach(var item in _winTriggers)
            {
                item.SetScale(_currentTriggerScale);
                // Every zone is hidden here, and only the new one is shown again below.
                item.gameObject.SetActive(false);
            }
            if(GameStarted)
                foreach(var item in _spawner.Bots)
                {
                    if(item.IsDead) continue;
                    if(!_winTriggers[oldId].IsBotInside(item))
                    {
                        item.Reward(-20f);
                        item.Died();
                    }
                    else
                        item.Reward(20f);

                }
            // If no bot is alive, every episode is ended before the reset. The new zone is still
            // activated afterwards.
            if(_spawner.Bots.Count(c => !c.IsDead) < 1){
                foreach(var item in _spawner.Bots){
                    item.EndEpisode();
                }
                Restart();
            }

            _winTriggers[oldId].Clear();
            _winTriggers[oldId].gameObject.SetActive(false);
            _winTriggers[newId].gameObject.SetActive(true);
            foreach (var item in _spawner.Bots)
            {
                // Every bot, dead or alive, receives the new target position.
                item.SetTargetPosition(_winTriggers[newId].transform.position);
            }
        }
    }
}
