// Stand-in for the engine's scene queries (UnityEngine): Physics, PhysicsScene, RaycastHit, QueryTriggerInteraction.
namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }

        public Vector3 normal { get; internal set; }

        public float distance { get; internal set; }

        public Collider collider { get; internal set; }

        public Transform transform => collider == null ? null : collider.transform;
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static PhysicsScene defaultPhysicsScene => default;

        /// <summary>
        /// A sphere swept along the direction: the nearest collider on a layer of the mask that it meets within
        /// maxDistance. Triggers count only with QueryTriggerInteraction.Collide; a collider the sphere starts in
        /// is not hit.
        /// </summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance,
            int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return PhysicsWorld.Cast(origin, new Vector3(radius, radius, radius), direction, maxDistance, layerMask,
                queryTriggerInteraction == QueryTriggerInteraction.Collide, null, out hitInfo);
        }
    }

    /// <summary>
    /// The one scene of colliders; queries through it are those of Physics.
    /// </summary>
    public struct PhysicsScene
    {
        public bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance,
            int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Physics.SphereCast(origin, radius, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }
    }
}
