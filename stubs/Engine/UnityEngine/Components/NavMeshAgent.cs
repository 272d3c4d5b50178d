// Stand-in for the engine's navigation agent (UnityEngine.AI): with no baked navigation mesh, the
// path to a destination is the straight line from the agent's position to it.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        private Vector3[] _corners;

        public bool hasPath => _corners != null;

        /// <summary>
        /// A copy of the current path, as the engine hands out.
        /// </summary>
        public NavMeshPath path => new NavMeshPath { corners = _corners == null ? new Vector3[0] : (Vector3[])_corners.Clone() };

        public bool SetDestination(Vector3 target)
        {
            _corners = new[] { transform.position, target };
            return true;
        }
    }

    public class NavMeshPath
    {
        public Vector3[] corners { get; internal set; }
    }
}
