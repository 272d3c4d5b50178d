// Stand-in for the engine's Collider and BoxCollider (UnityEngine): axis-aligned boxes, solid or trigger.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        protected Collider()
        {
            PhysicsWorld.Colliders.Add(this);
        }

        public bool isTrigger { get; set; }

        public bool enabled { get; set; } = true;

        /// <summary>
        /// The world-space box that holds the collider, rotation included.
        /// </summary>
        internal abstract void GetBounds(out Vector3 min, out Vector3 max);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>
        /// Casts and contacts use this enclosing world-axis box, so a rotated box reaches farther
        /// than in Unity, which keeps it oriented.
        /// </summary>
        internal override void GetBounds(out Vector3 min, out Vector3 max)
        {
            Transform t = transform;
            Vector3 e = Vector3.Scale(size, t.lossyScale) * 0.5f;
            Quaternion r = t.rotation;
            Vector3 ax = r * new Vector3(e.x, 0f, 0f);
            Vector3 ay = r * new Vector3(0f, e.y, 0f);
            Vector3 az = r * new Vector3(0f, 0f, e.z);
            var half = new Vector3(
                Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
            Vector3 c = t.TransformPoint(center);
            min = c - half;
            max = c + half;
        }
    }
}
