/*
 * The training bots' car. It drives its Rigidbody as Zaldetix.SimcadeVehicleController does:
 * suspension springs at the hard points, acceleration, rolling resistance and brakes, Ackermann
 * steering of the front wheels, lateral friction and handbrake drift on the rear wheels. It steps
 * in FixedUpdate without networking and leaves out wheel visuals, skid marks and events. Input is
 * set by the bot; Restart stops the car and clears what it remembers between steps.
 */
using System;
using CarLogic;
using UnityEngine;

namespace GameServer.Sumo.ML
{
    public class SimcadeVehicleController_ML : MonoBehaviour
    {
        [SerializeField] private CarData _carData;
        [SerializeField] private Rigidbody _rb;
        [SerializeField] private Transform _centerOfMassAir;
        [SerializeField] private Transform[] _hardPoints = new Transform[4];
        /// <summary>
        /// Front left, front right, rear left, rear right; the first two steer.
        /// </summary>
        [SerializeField] private Transform[] _wheels;
        [SerializeField] private float _wheelRadius;

        public ICarInputProvider Input { get; set; }

        public CarSettings Settings => _carData.Settings;

        public Vector3 LocalVehicleVelocity { get; private set; }

        private float _accelerationInput;
        private float _steerInput;
        private float _handbrakeInput;

        private readonly RaycastHit[] _wheelHits = new RaycastHit[4];
        private readonly float[] _suspensionForce = new float[4];
        private readonly float[] _offsetPrev = new float[4];
        private Vector3 _centreOfMassGround;
        private float _maxSpringDistance;
        private float _wheelBase;
        private float _rearTrack;
        private float _driftAngle;

        private void Awake()
        {
            for (int i = 0; i < _wheels.Length; i++)
            {
                _hardPoints[i].localPosition = new Vector3(_wheels[i].localPosition.x, 0f, _wheels[i].localPosition.z);
            }

            _maxSpringDistance = Mathf.Abs(_wheels[0].localPosition.y - _hardPoints[0].localPosition.y) + 0.1f + _wheelRadius;
            _wheelBase = Vector3.Distance(_wheels[0].position, _wheels[2].position);
            _rearTrack = Vector3.Distance(_wheels[0].position, _wheels[1].position);
            _centreOfMassGround = (_hardPoints[0].localPosition + _hardPoints[1].localPosition + _hardPoints[2].localPosition + _hardPoints[3].localPosition) / 4f;
            _rb.centerOfMass = _centreOfMassGround;
        }

        public void Restart()
        {
            _rb.velocity = Vector3.zero;
            _rb.angularVelocity = Vector3.zero;
            _rb.centerOfMass = _centreOfMassGround;
            LocalVehicleVelocity = Vector3.zero;
            Array.Clear(_offsetPrev, 0, _offsetPrev.Length);
        }

        /// <summary>
        /// Without an input source the last values stay; a blocked one holds the car on the
        /// handbrake.
        /// </summary>
        private void CollectInput()
        {
            if (Input == null)
                return;

            _accelerationInput = Input.IsBlocked ? 0f : Input.AccelerationInput;
            _steerInput = Input.IsBlocked ? 0f : Input.SteerInput;
            _handbrakeInput = Input.IsBlocked ? 1f : Input.HandbrakeInput;
        }

        private void FixedUpdate()
        {
            CollectInput();

            LocalVehicleVelocity = transform.InverseTransformDirection(_rb.velocity);
            _driftAngle = Vector3.Angle(transform.forward, Vector3.ProjectOnPlane(_rb.velocity, transform.up));

            AckermannSteering(_steerInput);

            int groundedWheels = 0;
            for (int i = 0; i < _wheels.Length; i++)
            {
                if (AddSuspensionForce(i))
                    groundedWheels++;
            }

            // As in the networked car, every wheel then takes the average spring force for its
            // friction.
            float averageForce = (_suspensionForce[0] + _suspensionForce[1] + _suspensionForce[2] + _suspensionForce[3]) / 4f;
            Array.Fill(_suspensionForce, averageForce);

            bool grounded = groundedWheels > 1;
            if (grounded)
            {
                AddAcceleration(_accelerationInput);
                // Rolling resistance slows the car only while no throttle is given.
                if (_accelerationInput == 0f)
                    SlowDown(Settings.RollingResistance);
                SlowDown(Settings.BrakeAcceleration * _handbrakeInput);

                _rb.centerOfMass = _centreOfMassGround;
                _rb.angularDrag = 1;
                _rb.AddForce(-transform.up * (Settings.DownForce * _rb.mass));
            }
            else
            {
                // In the air the centre of mass moves to its own point, which controls how the car
                // tips.
                _rb.centerOfMass = _centerOfMassAir.localPosition;
                _rb.angularDrag = Settings.AirAngularDrag;
            }

            for (int i = 0; i < _wheels.Length; i++)
            {
                // The pulled handbrake lets the rear wheels slide sideways until the drift angle
                // reaches its limit.
                bool drifting = i >= 2 && _handbrakeInput > 0.1f && _driftAngle < Settings.MaxDriftAngle;
                AddLateralFriction(i, grounded, drifting ? Settings.DriftFactor : 1f);
            }
        }

        private void AddAcceleration(float accelerationInput)
        {
            // The incline curve takes the car's tilt from 0 (level) to 1 (upside down).
            float incline = Settings.InclineAccelerationCurve.Evaluate(Vector3.Angle(transform.up, Vector3.up) / 180f);
            float driveInput = accelerationInput * incline;
            float speedShare = LocalVehicleVelocity.z / Settings.MaxSpeed;
            float acc = Mathf.Clamp(Settings.Acceleration * driveInput * Time.fixedDeltaTime, -Settings.MaxSpeed, Settings.MaxSpeed)
                * Settings.AccelerationCurve.Evaluate(Mathf.Abs(speedShare));

            // Input against the movement stops the car quicker.
            if ((driveInput > 0 && LocalVehicleVelocity.z < 0) || (driveInput < 0 && LocalVehicleVelocity.z > 0))
                acc = (1f + Mathf.Abs(speedShare)) * Settings.Acceleration * driveInput * Time.fixedDeltaTime;

            if (_handbrakeInput < 0.1f && LocalVehicleVelocity.z < Settings.MaxSpeed)
                _rb.velocity += transform.forward * acc;
        }

        /// <summary>
        /// Takes speed along the car's forward axis, in whichever direction it moves; below 1 m/s
        /// the deceleration fades with the speed.
        /// </summary>
        private void SlowDown(float deceleration)
        {
            float speed = Vector3.Dot(_rb.velocity, transform.forward);
            float amount = Mathf.Clamp(deceleration * Time.fixedDeltaTime * Mathf.Clamp01(Mathf.Abs(speed)), -Settings.MaxSpeed, Settings.MaxSpeed);
            _rb.velocity -= transform.forward * (speed > 0 ? amount : -amount);
        }

        /// <summary>
        /// Casts the wheel down from its hard point and pushes the body up there with a spring and
        /// a damper; returns whether the wheel touches the ground.
        /// </summary>
        private bool AddSuspensionForce(int wheel)
        {
            Vector3 hardPoint = _hardPoints[wheel].position;
            Vector3 up = transform.up;
            _suspensionForce[wheel] = 0f;

            if (!Physics.SphereCast(hardPoint + up * _wheelRadius, _wheelRadius, -up, out _wheelHits[wheel], _maxSpringDistance, -1, QueryTriggerInteraction.Ignore))
                return false;

            RaycastHit hit = _wheelHits[wheel];
            // 0 with the spring fully out, 1 fully compressed.
            float offset = Mathf.Clamp01((_maxSpringDistance + 0.1f - hit.distance) / (_maxSpringDistance - _wheelRadius - 0.1f));
            float wheelVelocity = -((offset - _offsetPrev[wheel]) / Time.fixedDeltaTime);
            _offsetPrev[wheel] = offset;

            float upSpeed = Vector3.Dot(up, _rb.GetPointVelocity(hit.point));
            if (offset < 0.3f)
                wheelVelocity = 0f;
            else if (wheelVelocity < 0f && offset > 0.6f && upSpeed < 10f)
                wheelVelocity *= 10f; // Dampen harder when climbing roughly vertical surfaces.

            float maxDamping = 0.25f * _rb.mass * Mathf.Abs(upSpeed) / Time.fixedDeltaTime;
            float damping = Mathf.Clamp(-(wheelVelocity * Settings.SpringDamper), -maxDamping, maxDamping);
            if (_maxSpringDistance + 0.1f - hit.distance < 0.1f)
                damping = 0f;

            _suspensionForce[wheel] = offset * offset * Settings.SpringForce + damping;
            _rb.AddForceAtPosition(Vector3.Project(hit.normal, up) * _suspensionForce[wheel], hardPoint);
            return true;
        }

        private void AddLateralFriction(int wheelIndex, bool grounded, float factor)
        {
            if (!grounded)
                return;

            Transform wheel = _wheels[wheelIndex];
            Vector3 hardPoint = _hardPoints[wheelIndex].position;

            // The wheel's own sideways and rolling velocities at its hard point.
            Vector3 wheelVelocity = wheel.InverseTransformDirection(_rb.GetPointVelocity(hardPoint));
            Vector3 lateral = wheelVelocity.x * wheel.right;
            Vector3 rolling = wheelVelocity.z * wheel.forward;
            float slip = lateral.magnitude / (lateral.magnitude + Mathf.Max(rolling.magnitude, 0.1f));

            // The friction cancels the sideways velocity, but no more than it would take to stop it.
            Vector3 cancelVelocity = -Vector3.ProjectOnPlane(lateral, _wheelHits[wheelIndex].normal) / Time.fixedDeltaTime;
            Vector3 friction = -lateral.normalized * (_suspensionForce[wheelIndex] * Settings.FrictionCoefficient * Settings.SideFrictionCurve.Evaluate(slip));
            float maxForce = Mathf.Min(_rb.mass * (cancelVelocity.magnitude / 4), -Physics.gravity.y * _rb.mass);
            friction = Vector3.ClampMagnitude(friction * Settings.ForwardFrictionCurve.Evaluate(rolling.magnitude / Settings.MaxSpeed), maxForce);

            // Holds the car against gravity on slopes, up to the angle at which it slides down.
            Vector3 gravity = Physics.gravity.y * (_rb.mass / 4f) * Vector3.up;
            Vector3 forwardFriction = -Vector3.Project(gravity, transform.right);
            Vector3 sideFriction = -Vector3.Project(gravity, transform.forward);
            if (Vector3.Angle(transform.up, Vector3.up) > Settings.SlopeSlideAngle)
            {
                forwardFriction = Vector3.zero;
                sideFriction = Vector3.zero;
            }

            _rb.AddForceAtPosition(friction * factor + forwardFriction, hardPoint);

            if (_handbrakeInput > 0 || LocalVehicleVelocity.magnitude < 0.1f)
                _rb.AddForce(sideFriction);
        }

        /// <summary>
        /// Turns the front wheels so that the inner one turns more, both about one centre of the
        /// turn. Moving forward while sliding sideways faster than 1 m/s, they steer into the slide.
        /// </summary>
        private void AckermannSteering(float steeringInput)
        {
            float turnRadius = _wheelBase / Mathf.Tan(Settings.MaxTurnAngle / Mathf.Rad2Deg);
            float inner = Mathf.Rad2Deg * Mathf.Atan(_wheelBase / (turnRadius - _rearTrack / 2)) * steeringInput;
            float outer = Mathf.Rad2Deg * Mathf.Atan(_wheelBase / (turnRadius + _rearTrack / 2)) * steeringInput;
            float left = steeringInput > 0 ? outer : inner;
            float right = steeringInput > 0 ? inner : outer;

            if (LocalVehicleVelocity.z > 0 && Settings.AutoCounterSteer && Mathf.Abs(LocalVehicleVelocity.x) > 1f)
            {
                float counterSteer = Vector3.SignedAngle(transform.forward, _rb.velocity + transform.forward, transform.up);
                left = Mathf.Clamp(left + counterSteer, -70, 70);
                right = Mathf.Clamp(right + counterSteer, -70, 70);
            }

            float turn = Settings.TurnCurve.Evaluate(LocalVehicleVelocity.z / Settings.MaxSpeed);
            _wheels[0].localRotation = Quaternion.Euler(0, left * turn, 0);
            _wheels[1].localRotation = Quaternion.Euler(0, right * turn, 0);
        }
    }
}
