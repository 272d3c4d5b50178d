// Stand-in for the learning toolkit's VectorSensor (Unity.MLAgents.Sensors): collects one step's
// observations as a flat list of floats.
using System.Collections.Generic;
using UnityEngine;

namespace Unity.MLAgents.Sensors
{
    public class VectorSensor
    {
        public List<float> Observations { get; } = new List<float>();

        public void AddObservation(float observation)
        {
            Observations.Add(observation);
        }

        public void AddObservation(Vector3 observation)
        {
            Observations.Add(observation.x);
            Observations.Add(observation.y);
            Observations.Add(observation.z);
        }

        public void AddObservation(IList<float> observation)
        {
            Observations.AddRange(observation);
        }
    }
}
