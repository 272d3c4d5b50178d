// Stand-in for the learning toolkit's Agent (Unity.MLAgents): episodes, rewards, and a decision each
// fixed step taken from Heuristic, since no trainer is connected.
using Unity.MLAgents.Actuators;
using Unity.MLAgents.Policies;
using Unity.MLAgents.Sensors;
using UnityEngine;

namespace Unity.MLAgents
{
    [RequireComponent(typeof(BehaviorParameters))]
    public abstract class Agent : MonoBehaviour
    {
        private float _stepReward;
        private float _cumulativeReward;
        private bool _episodeBegun;

        public abstract void OnEpisodeBegin();

        public abstract void CollectObservations(VectorSensor sensor);

        public abstract void OnActionReceived(ActionBuffers actions);

        public abstract void Heuristic(in ActionBuffers actionsOut);

        public void AddReward(float increment)
        {
            _stepReward += increment;
            _cumulativeReward += increment;
        }

        /// <summary>
        /// Replaces the reward of the current step; the episode's total changes by the difference.
        /// </summary>
        public void SetReward(float reward)
        {
            _cumulativeReward += reward - _stepReward;
            _stepReward = reward;
        }

        public float GetCumulativeReward() => _cumulativeReward;

        public void EndEpisode()
        {
            _stepReward = 0f;
            _cumulativeReward = 0f;
            _episodeBegun = true;
            OnEpisodeBegin();
        }

        private void FixedUpdate()
        {
            if (!_episodeBegun)
            {
                _episodeBegun = true;
                OnEpisodeBegin();
            }

            CollectObservations(new VectorSensor());
            var actions = new ActionBuffers(new ActionSegment<int>(new int[GetComponent<BehaviorParameters>().DiscreteBranchSizes.Length]));
            Heuristic(in actions);
            OnActionReceived(actions);
            _stepReward = 0f;
        }
    }
}
