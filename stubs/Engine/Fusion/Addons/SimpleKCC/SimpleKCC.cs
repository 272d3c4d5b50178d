// Stand-in for Fusion's SimpleKCC add-on (the networking engine): a plain kinematic character, an upright box
// moved each tick by a velocity, a jump impulse and gravity, that slides along solid colliders and stands on them.
using UnityEngine;

namespace Fusion.Addons.SimpleKCC
{
    public class SimpleKCC : NetworkBehaviour
    {
        private const float Radius = 0.35f;
        private const float Height = 1.8f;
        private const float Skin = 0.01f;
        private const float MinGroundNormalY = 0.7f;

        private Vector3 _gravity = UnityEngine.Physics.gravity;
        private float _verticalSpeed;
        private Vector3 _groundNormal = Vector3.up;

        public Vector3 Position => transform.position;

        public bool IsGrounded { get; private set; }

        /// <summary>
        /// The distance actually moved in the last Move, per second.
        /// </summary>
        public Vector3 RealVelocity { get; private set; }

        public void SetPosition(Vector3 position)
        {
            transform.position = position;
            _verticalSpeed = 0f;
            IsGrounded = false;
        }

        public void SetGravity(float gravity) => _gravity = new Vector3(0f, gravity, 0f);

        /// <summary>
        /// Only the yaw turns the character; it stays upright.
        /// </summary>
        public void SetLookRotation(Quaternion rotation)
        {
            transform.rotation = Quaternion.Euler(0f, rotation.eulerAngles.y, 0f);
        }

        /// <summary>
        /// On walkable ground, the vector projected on the ground's plane.
        /// </summary>
        public bool ProjectOnGround(Vector3 vector, out Vector3 projectedVector)
        {
            projectedVector = IsGrounded ? Vector3.ProjectOnPlane(vector, _groundNormal) : vector;
            return IsGrounded;
        }

        /// <summary>
        /// One tick: the jump impulse (a change of vertical speed) and gravity act, then the character moves by
        /// the velocity, sliding along what it meets.
        /// </summary>
        public void Move(Vector3 kinematicVelocity, float jumpImpulse)
        {
            float dt = Runner != null ? Runner.DeltaTime : Time.fixedDeltaTime;
            if (jumpImpulse > 0f)
            {
                _verticalSpeed = jumpImpulse;
            }

            _verticalSpeed += _gravity.y * dt;
            Vector3 start = transform.position;
            Vector3 position = start;
            Vector3 move = (kinematicVelocity + Vector3.up * _verticalSpeed) * dt;
            for (int i = 0; i < 3 && move != Vector3.zero; i++)
            {
                if (!Cast(position, move, move.magnitude, out RaycastHit hit))
                {
                    position += move;
                    break;
                }

                float travel = Mathf.Max(hit.distance - Skin, 0f);
                position += move.normalized * travel;
                move = Vector3.ProjectOnPlane(move.normalized * (move.magnitude - travel), hit.normal);
                if ((hit.normal.y > MinGroundNormalY && _verticalSpeed < 0f) || (hit.normal.y < -MinGroundNormalY && _verticalSpeed > 0f))
                {
                    _verticalSpeed = 0f;
                }
            }

            transform.position = position;
            RealVelocity = (position - start) / dt;
            bool below = Cast(position, Vector3.down, 2f * Skin + 0.02f, out RaycastHit ground);
            IsGrounded = below && _verticalSpeed <= 0f && ground.normal.y > MinGroundNormalY;
            _groundNormal = IsGrounded ? ground.normal : Vector3.up;
        }

        private bool Cast(Vector3 position, Vector3 direction, float distance, out RaycastHit hit)
        {
            return PhysicsWorld.Cast(position + Vector3.up * (Height * 0.5f), new Vector3(Radius, Height * 0.5f, Radius), direction,
                distance, -1, false, transform, out hit);
        }
    }
}
