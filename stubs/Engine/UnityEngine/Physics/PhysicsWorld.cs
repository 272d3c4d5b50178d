// Stand-in for the engine's physics step (UnityEngine): at each fixed step the bodies move, solid boxes are
// pushed out of each other, and triggers report enter and exit; swept casts against the boxes.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class PhysicsWorld
    {
        internal static readonly List<Collider> Colliders = new List<Collider>();
        internal static readonly List<Rigidbody> Bodies = new List<Rigidbody>();
        private static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        static PhysicsWorld()
        {
            Engine.FixedStepped += Step;
        }

        private static bool Live(Component c) => !c.IsDestroyed && !c.gameObject.IsAsset && c.gameObject.activeInHierarchy;

        private static bool Active(Collider c) => c.enabled && Live(c);

        private static void Step()
        {
            Colliders.RemoveAll(c => c.IsDestroyed);
            Bodies.RemoveAll(b => b.IsDestroyed);
            foreach (Rigidbody body in Bodies.FindAll(Live))
            {
                body.Integrate(Time.fixedDeltaTime);
            }

            List<Collider> colliders = Colliders.FindAll(Active);
            var owners = new Dictionary<Collider, Rigidbody>();
            foreach (Collider c in colliders)
            {
                owners[c] = c.GetComponentInParent<Rigidbody>();
            }

            // Unity's contact solver applies friction, honours the layer collision matrix and
            // sends OnCollisionEnter, OnCollisionStay and OnCollisionExit. Here every layer
            // collides, and solid boxes are only pushed apart with their approaching velocity
            // removed, with no friction and no collision messages.
            Separate(colliders, owners);
            ReportTriggers(colliders, owners);
        }

        /// <summary>
        /// A body's solid box leaves another solid box along the axis of least overlap, and loses its velocity
        /// into it; two bodies share the push and meet at their common velocity along that axis.
        /// </summary>
        private static void Separate(List<Collider> colliders, Dictionary<Collider, Rigidbody> owners)
        {
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider a = colliders[i];
                Rigidbody body = owners[a];
                if (a.isTrigger || body == null)
                {
                    continue;
                }

                for (int j = 0; j < colliders.Count; j++)
                {
                    Collider b = colliders[j];
                    Rigidbody other = owners[b];
                    if (b.isTrigger || other == body || (other != null && j < i) || !Overlap(a, b, out Vector3 n, out float depth))
                    {
                        continue;
                    }

                    if (other == null)
                    {
                        body.transform.position += n * depth;
                        float vn = Vector3.Dot(body.velocity, n);
                        if (vn < 0f)
                        {
                            body.velocity -= n * vn;
                        }

                        continue;
                    }

                    body.transform.position += n * (depth * 0.5f);
                    other.transform.position -= n * (depth * 0.5f);
                    float closing = Vector3.Dot(body.velocity - other.velocity, n);
                    if (closing < 0f)
                    {
                        float impulse = -closing / (1f / body.mass + 1f / other.mass);
                        body.velocity += n * (impulse / body.mass);
                        other.velocity -= n * (impulse / other.mass);
                    }
                }
            }
        }

        /// <summary>
        /// Whether the boxes overlap; if so, the axis of least overlap pointing from b to a and the overlap's depth.
        /// </summary>
        private static bool Overlap(Collider a, Collider b, out Vector3 normal, out float depth)
        {
            a.GetBounds(out Vector3 aMin, out Vector3 aMax);
            b.GetBounds(out Vector3 bMin, out Vector3 bMax);
            normal = Vector3.zero;
            depth = float.MaxValue;
            return Axis(aMin.x, aMax.x, bMin.x, bMax.x, Vector3.right, ref normal, ref depth)
                && Axis(aMin.y, aMax.y, bMin.y, bMax.y, Vector3.up, ref normal, ref depth)
                && Axis(aMin.z, aMax.z, bMin.z, bMax.z, Vector3.forward, ref normal, ref depth);
        }

        private static bool Axis(float aMin, float aMax, float bMin, float bMax, Vector3 axis, ref Vector3 normal, ref float depth)
        {
            float overlap = Mathf.Min(aMax, bMax) - Mathf.Max(aMin, bMin);
            if (overlap <= 0f)
            {
                return false;
            }

            if (overlap < depth)
            {
                depth = overlap;
                normal = aMin + aMax >= bMin + bMax ? axis : -axis;
            }

            return true;
        }

        /// <summary>
        /// Pairs of a trigger and another collider, one of them on a body, that began or stopped overlapping
        /// since the last step; a collider switched off or destroyed has stopped.
        /// </summary>
        private static void ReportTriggers(List<Collider> colliders, Dictionary<Collider, Rigidbody> owners)
        {
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider trigger = colliders[i];
                if (!trigger.isTrigger)
                {
                    continue;
                }

                for (int j = 0; j < colliders.Count; j++)
                {
                    Collider other = colliders[j];
                    bool onBody = owners[trigger] != null || owners[other] != null;
                    if (i == j || !onBody || owners[trigger] == owners[other] || (other.isTrigger && j < i))
                    {
                        continue;
                    }

                    if (Overlap(trigger, other, out _, out _))
                    {
                        now.Add((trigger, other));
                    }
                }
            }

            // Unity also sends OnTriggerStay for each overlapping pair on every fixed step. This
            // stub sends only OnTriggerEnter and OnTriggerExit.
            foreach ((Collider, Collider) pair in now)
            {
                if (!_touching.Contains(pair))
                {
                    Notify(pair, "OnTriggerEnter");
                }
            }

            foreach ((Collider, Collider) pair in _touching)
            {
                if (!now.Contains(pair))
                {
                    Notify(pair, "OnTriggerExit");
                }
            }

            _touching = now;
        }

        private static void Notify((Collider, Collider) pair, string message)
        {
            Send(pair.Item1, message, pair.Item2);
            Send(pair.Item2, message, pair.Item1);
        }

        private static void Send(Collider to, string message, Collider other)
        {
            if (!to.gameObject.activeInHierarchy)
            {
                return;
            }

            // Unity also delivers trigger messages to the GameObject of the collider's attached
            // Rigidbody when that differs. Here only the collider's own GameObject receives them.
            foreach (MonoBehaviour mb in to.gameObject.GetComponents<MonoBehaviour>())
            {
                Engine.SendTo(mb, message, other);
            }
        }

        /// <summary>
        /// Sweeps a box of the given half extents (a ray when zero, a sphere's bounding box for a sphere) from origin
        /// along the direction: the nearest collider of the mask met within maxDistance. Colliders the box starts
        /// in, and those under the ignored transform, are not hit.
        /// </summary>
        internal static bool Cast(Vector3 origin, Vector3 half, Vector3 direction, float maxDistance, int layerMask,
            bool triggers, Transform ignore, out RaycastHit hit)
        {
            hit = default;
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in Colliders)
            {
                if (!Active(c) || (c.isTrigger && !triggers) || (layerMask & (1 << c.gameObject.layer)) == 0 || Under(c.transform, ignore))
                {
                    continue;
                }

                // The sphere is swept as its enclosing box, so near edges and corners the cast
                // hits sooner than a Unity sphere cast would. The normal is always a face axis
                // rather than the sphere's contact normal.
                c.GetBounds(out Vector3 min, out Vector3 max);
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                Vector3 normal = Vector3.zero;
                if (!Slab(origin.x, dir.x, min.x - half.x, max.x + half.x, Vector3.right, ref enter, ref exit, ref normal)
                    || !Slab(origin.y, dir.y, min.y - half.y, max.y + half.y, Vector3.up, ref enter, ref exit, ref normal)
                    || !Slab(origin.z, dir.z, min.z - half.z, max.z + half.z, Vector3.forward, ref enter, ref exit, ref normal)
                    || enter < 0f || enter > exit || enter > best)
                {
                    continue;
                }

                best = enter;
                found = true;
                Vector3 centre = origin + dir * enter;
                hit = new RaycastHit
                {
                    point = new Vector3(Mathf.Clamp(centre.x, min.x, max.x), Mathf.Clamp(centre.y, min.y, max.y), Mathf.Clamp(centre.z, min.z, max.z)),
                    normal = normal,
                    distance = enter,
                    collider = c
                };
            }

            return found;
        }

        private static bool Slab(float o, float d, float min, float max, Vector3 axis, ref float enter, ref float exit, ref Vector3 normal)
        {
            if (Mathf.Abs(d) < 1e-8f)
            {
                return o > min && o < max;
            }

            float near = ((d > 0f ? min : max) - o) / d;
            float far = ((d > 0f ? max : min) - o) / d;
            if (near > enter)
            {
                enter = near;
                normal = d > 0f ? -axis : axis;
            }

            exit = Mathf.Min(exit, far);
            return true;
        }

        private static bool Under(Transform t, Transform root)
        {
            for (; root != null && t != null; t = t.parent)
            {
                if (t == root)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
