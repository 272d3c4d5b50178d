// Stand-in for the engine's Rigidbody and ForceMode (UnityEngine): a body that the fixed step moves by its
// forces, torques, gravity and angular drag, with one scalar inertia taken from its boxes.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's ForceMode also has VelocityChange, which this enum lacks.
    /// </summary>
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse
    }

    public class Rigidbody : Component
    {
        private Vector3 _velocity;
        private Vector3 _angularVelocity;
        private Vector3 _force;
        private Vector3 _torque;
        private float _inertia;

        public Rigidbody()
        {
            PhysicsWorld.Bodies.Add(this);
        }

        public float mass { get; set; } = 1f;

        public bool useGravity { get; set; } = true;

        public float angularDrag { get; set; } = 0.05f;

        /// <summary>
        /// In the body's local space.
        /// </summary>
        public Vector3 centerOfMass { get; set; }

        public Vector3 velocity
        {
            get => _velocity;
            set => _velocity = value;
        }

        public Vector3 angularVelocity
        {
            get => _angularVelocity;
            set => _angularVelocity = value;
        }

        /// <summary>
        /// centerOfMass stays at the local origin unless it is set, whereas Unity computes it from
        /// the attached colliders until it is assigned.
        /// </summary>
        internal Vector3 WorldCenterOfMass => transform.TransformPoint(centerOfMass);

        /// <summary>
        /// A box's inertia averaged over its three axes, from the largest extents of the body's solid boxes.
        /// </summary>
        private float Inertia
        {
            get
            {
                if (_inertia > 0f)
                {
                    return _inertia;
                }

                Vector3 d = Vector3.zero;
                foreach (BoxCollider box in GetComponentsInChildren<BoxCollider>())
                {
                    if (box.isTrigger)
                    {
                        continue;
                    }

                    Vector3 s = Vector3.Scale(box.size, box.transform.lossyScale);
                    d = new Vector3(Mathf.Max(d.x, Mathf.Abs(s.x)), Mathf.Max(d.y, Mathf.Abs(s.y)), Mathf.Max(d.z, Mathf.Abs(s.z)));
                }

                if (d == Vector3.zero)
                {
                    d = Vector3.one;
                }

                _inertia = mass * d.sqrMagnitude / 18f;
                return _inertia;
            }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            Apply(ref _force, ref _velocity, force, mass, mode);
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            Apply(ref _force, ref _velocity, force, mass, mode);
            Apply(ref _torque, ref _angularVelocity, Vector3.Cross(position - WorldCenterOfMass, force), Inertia, mode);
        }

        public Vector3 GetPointVelocity(Vector3 worldPoint)
        {
            return _velocity + Vector3.Cross(_angularVelocity, worldPoint - WorldCenterOfMass);
        }

        private static void Apply(ref Vector3 sum, ref Vector3 rate, Vector3 amount, float resistance, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force:
                    sum += amount;
                    break;
                case ForceMode.Acceleration:
                    sum += amount * resistance;
                    break;
                case ForceMode.Impulse:
                    rate += amount / resistance;
                    break;
            }
        }

        /// <summary>
        /// One fixed step: the forces since the last step change the velocities, then the body moves and
        /// turns about its centre of mass.
        /// </summary>
        internal void Integrate(float dt)
        {
            if (useGravity)
            {
                _force += Physics.gravity * mass;
            }

            _velocity += _force / mass * dt;
            // Unity divides torque by a per-axis inertia tensor, so a long box turns more easily
            // about its long axis. The one scalar here gives every axis the same response.
            _angularVelocity += _torque / Inertia * dt;
            _angularVelocity *= 1f / (1f + angularDrag * dt);
            _force = Vector3.zero;
            _torque = Vector3.zero;
            _inertia = 0f;

            Transform t = transform;
            Vector3 com = WorldCenterOfMass;
            Quaternion turn = Quaternion.AngleAxis(_angularVelocity.magnitude * dt * Mathf.Rad2Deg, _angularVelocity);
            Quaternion q = turn * t.rotation;
            float n = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            t.SetPositionAndRotation(com + _velocity * dt + turn * (t.position - com), new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n));
        }
    }
}
