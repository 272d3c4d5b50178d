/*
 * Drives a vehicle controller from a learning agent's outputs, tracks the dead and blocked state,
 * and shapes reward by how far the car has closed in on the agent's target. SetTargetPosition sets
 * the start distance and must be called before DistanceRewardCheck is used.
 */
using System;
using CarLogic;
using UnityEngine;

namespace GameServer.Sumo.ML
{
    public class SumoBot : MonoBehaviour, ICarInputProvider
    {
        [SerializeField] private SimcadeVehicleController_ML _controller;

        [SerializeField] private SumoBotAgent _agent;
        public float AccelerationInput => _agent.AccelerationInput;
        public float SteerInput => _agent.SteerInput;
        public float HandbrakeInput => _agent.HandbrakeInput;

        public bool IsBlocked { get; private set; }
        public bool IsDead { get; private set; }

        public Vector3 SpawnPosition { get; private set; }

        public SumoBotAgent Agent => _agent;
        public SimcadeVehicleController_ML Controller => _controller;

        public Action EpisodeBegin;

        float BestDistance;

        /// <summary>
        /// Registering itself as the controller's input makes the car read the agent's
        /// acceleration, steer and handbrake values. The agent's episode start is forwarded to
        /// EpisodeBegin.
        /// </summary>
        private void Start()
        {
            _controller.Input = this;
            _agent.EpisodeBegin += () => EpisodeBegin?.Invoke();
            SpawnPosition = _controller.transform.position;
        }

        public void EndEpisode()
        {
            _agent.EndEpisode();
        }

        public void Died()
        {
            IsDead = true;
            // Disabling the controller's object takes the car out of the scene until Revive
            // reactivates it.
            _controller.gameObject.SetActive(false);
            IsBlocked = true;
        }

        public void Revive()
        {
            IsDead = false;
            _controller.gameObject.SetActive(true);
            IsBlocked = false;
        }

        public void Reward(float inc)
        {
            // Both reward calls divide by 50, so a full approach worth 100 adds 2 to the agent.
            _agent.AddReward(inc / 50);
        }

        public void SetReward(float value)
        {
            _agent.SetReward(value / 50);
        }

        public void SetTargetPosition(Vector3 target)
        {
            // The spawn point is re-read from the car's current position, so InitialDistance
            // measures from where the car stands when the target is set.
            _agent.SetSurviveTriggerPosition(target);
            SpawnPosition = _controller.transform.position;
            BestDistance = InitialDistance;
        }

        public float InitialDistance => Vector3.Distance(SpawnPosition, _agent.CurrentWinPosition);


        float CurrentDistance => Vector3.Distance(_controller.transform.position, _agent.CurrentWinPosition);

        public float IsInsideZone { get; private set; }

        public float GetCumulativeReward()
        {
            return _agent.GetCumulativeReward();
        }

        /// <summary>
        /// Only new best distances pay. With an initial distance of 20, a best of 20 and a current
        /// distance of 15, the reward is 5/20*100 = 25, added as 0.5, and the best becomes 15.
        /// Moving back earns nothing.
        /// </summary>
        public void DistanceRewardCheck()
        {
            if (CurrentDistance < BestDistance)
            {
                float reward = (BestDistance - CurrentDistance) / InitialDistance;
                reward *= 100;
                Reward(reward);
                BestDistance = CurrentDistance;
            }
        }

        public void SetIsInsideZone(float value)
        {
            IsInsideZone = value;
        }
    }
}
