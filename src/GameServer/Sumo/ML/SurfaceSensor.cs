/*
 * Plans a NavMesh path to the agent's target every frame and reports the offset to the path's next
 * corner. SumoBotAgent observes this offset as the path direction, and the gizmos draw it.
 */
using UnityEngine;
using UnityEngine.AI;

namespace GameServer.Sumo.ML
{
    public class SurfaceSensor : MonoBehaviour
    {
        [SerializeField] private NavMeshAgent _agent;
        [SerializeField] private SumoBotAgent _botAgent;
        // Update is called once per frame
        private void Update()
        {
            // Snaps this object back to its parent's origin every frame, so the path starts where
            // the car currently is.
            transform.localPosition = Vector3.zero;    

            _agent.SetDestination(_botAgent.CurrentWinPosition);
        }

        public Vector3 GetDirection()
        {
            var pos = transform.position;
            // Corner 0 is the path start and corner 1 is the next waypoint. The offset is zero
            // while no path exists.
            if(_agent.hasPath && _agent.path.corners.Length >= 2)
                return _agent.path.corners[1] - pos;
            
            return Vector3.zero;
        }

        private void OnDrawGizmos() {
            var pos = transform.position;
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(pos, 1f);
            Gizmos.color = Color.blue;
            if(!_agent.hasPath || _agent.path.corners.Length < 2)
                return;
            var next = _agent.path.corners[1];
            Gizmos.DrawSphere(next,1f);
            var direction = (next - pos).normalized;
            Gizmos.DrawLine(pos, pos + direction * Vector3.Distance(pos,next));
        }
    }

}
