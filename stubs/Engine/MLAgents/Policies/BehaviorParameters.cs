// Stand-in for the learning toolkit's BehaviorParameters (Unity.MLAgents.Policies): the agent's team
// and the sizes of its discrete action branches.
using UnityEngine;

namespace Unity.MLAgents.Policies
{
    public class BehaviorParameters : MonoBehaviour
    {
        public int TeamId;

        public int[] DiscreteBranchSizes = new int[0];
    }
}
