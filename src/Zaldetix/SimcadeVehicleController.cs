using System;
using UnityEngine;
using UnityEngine.Events;
using CarLogic;
using RenroNor.Sim_Cade_Vehicle_Physics.Scripts.Skid;
using Fusion;
using Fusion.Addons.Physics;

namespace Zaldetix {
    public class SimcadeVehicleController : NetworkBehaviour {
        [SerializeField]
        private CarData _carData;

        #region Vehicle Inputs

        public ICarInputProvider Input { get; set; }

        private CarSettings Settings => _carData.Settings;

        public float AccelerationInput { get; private set; }

        public float HandbrakeInput { get; private set; }

        private Vector3 _lastVelocity { get; set; }

        private bool _canDrive { get; set; }

        #endregion

        [SerializeField] private Transform CenterOfMass_air;

        [SerializeField] [Range(0f, 10f)] private float _forwardBodyTilt = 3f;
        [SerializeField] [Range(0f, 10f)] private float _sidewaysBodyTilt = 4f;
        [SerializeField]
        private float maxWheelTravel = 0.2f;

        // Wheels
        [SerializeField]
        private Transform[] HardPoints = new Transform[4];

        [SerializeField] 
        private Transform[] Wheels;

        [Header("Visuals")]
        [Space(10)]
        [SerializeField] 
        private Transform VehicleBody;
        [SerializeField] private Rigidbody rb;
        [SerializeField] private WheelSkid WheelSkidPrefab;
        [SerializeField] private Skidmarks SkidmarksPrefab;

        [Networked, HideInInspector]
        private bool CanAccelerate { get; set; }

        [Networked, HideInInspector] 
        private bool VehicleIsGrounded { get; set; }
        
        [Networked, HideInInspector] 
        public Vector3 LocalVehicleVelocity { get; private set; }

        [Networked, HideInInspector]
        public Quaternion BodyLocalRotation { get; set; }

        [Networked, HideInInspector, Capacity(4)] 
        private NetworkArray<float> WheelsLocalYRotations { get; }
        
        [Networked, HideInInspector, Capacity(4)] 
        private NetworkArray<Quaternion> WheelsRotations { get; }
        
        [Networked, HideInInspector, Capacity(4)] 
        private NetworkArray<Vector3> WheelsLocalPosition { get; }
        
        [Networked, HideInInspector, Capacity(4)] 
        private NetworkArray<SkidData> WheelSkids { get; }
        
        private readonly RaycastHit[] _wheelHits = new RaycastHit[4];
        private Vector3 _centreOfMassGround;
        private float driftAngle;

        private float[] suspensionForce = new float[4];

        // Var
        private readonly float[] _offsetPrev = new float[4];
        private readonly float[] _forwardSlip = new float[4];
        private readonly float[] _slipCoeff = new float[4];
        private readonly float[] _skidTotal = new float[4];
        private readonly WheelSkid[] _wheelSkids = new WheelSkid[4];

        [SerializeField] public float wheelRadius;

        [SerializeField] public float skidmarkWidth;

        #region Events
        [field: SerializeField]
        public VehicleEvents Events { get; private set; }

        private bool _tempGroundedProperty;

        private bool GroundedProperty {
            get => _tempGroundedProperty;
            set {
                if (value == _tempGroundedProperty)
                    return;

                _tempGroundedProperty = value;
                if (_tempGroundedProperty)
                {
                    Debug.Log("Grounded");
                    Events.OnGrounded.Invoke();
                }
                else
                {
                    Debug.Log("Take off");
                    Events.OnTakeOff.Invoke();
                }
            }
        }

        #endregion


        private int _numberOfGroundedWheels { get; set; }
        
        public override void Spawned()
        {
            var skidAll = Instantiate(SkidmarksPrefab);
            skidAll.SetWidth(skidmarkWidth);
            _canDrive = true;
            CanAccelerate = true;
            _lastVelocity = Vector3.zero;
            for (int i = 0; i < Wheels.Length; i++)
            {
                HardPoints[i].localPosition =
                    new Vector3(Wheels[i].localPosition.x, 0.0f, Wheels[i].localPosition.z);
                _wheelSkids[i] = Instantiate(WheelSkidPrefab, Wheels[i].GetChild(0));
                _wheelSkids[i].Initialize(skidAll, wheelRadius);
            }

            MaxSpringDistance = Mathf.Abs(Wheels[0].localPosition.y - HardPoints[0].localPosition.y) + 0.1f + wheelRadius;
            _wheelBase = Vector3.Distance(Wheels[0].position, Wheels[2].position);
            _rearTrack = Vector3.Distance(Wheels[0].position, Wheels[1].position);
            _centreOfMassGround = (HardPoints[0].localPosition + HardPoints[1].localPosition + HardPoints[2].localPosition + HardPoints[3].localPosition) / 4.0f;

            rb.centerOfMass = _centreOfMassGround;
            _spawned = true;
        }


        private bool _spawned;

        private float _rearTrack {
            get;
            set;
        }

        private float _wheelBase {
            get;
            set;
        }

        #region Input collection

        private void CollectInput()
        {
            if (Input == null)
                return;
            
            if (Input.IsBlocked)
            {
                AccelerationInput = 0.0f;
                _steerInput = 0.0f;
                HandbrakeInput = 1.0f;
            }
            else if (_canDrive && CanAccelerate)
            {
                AccelerationInput = Input.AccelerationInput;
                _steerInput = Input.SteerInput;
                HandbrakeInput = Input.HandbrakeInput;
            }
            else if (_canDrive && !CanAccelerate)
            {
                AccelerationInput = 0.0f;
                _steerInput = Input.SteerInput;
                HandbrakeInput = Input.HandbrakeInput;
            }
            else
            {
                AccelerationInput = 0.0f;
                _steerInput = 0.0f;
                HandbrakeInput = 1.0f;
            }
            
        }
        private float _steerInput { get; set; }

        #endregion

        private float _ackermannLeftAngle { get; set; }
        private float _ackermannRightAngle { get; set; }

        private float MaxSpringDistance { get; set; }

            public override void FixedUpdateNetwork()
        {
            // Collect input 
            CollectInput();
            
            var t = transform;
            LocalVehicleVelocity = t.InverseTransformDirection(rb.velocity);
            driftAngle = Mathf.Abs(Vector3.Angle(t.forward, Vector3.ProjectOnPlane(rb.velocity, t.up)));
            
            AckermannSteering(_steerInput);

            for (var i = 0; i < Wheels.Length; i++) {
                suspensionForce[i] = 0;
            }

            // Logic
            for (var i = 0; i < Wheels.Length; i++) {
#if UNITY_EDITOR
                //Draw lines for visualisation in editor
                Debug.DrawLine(HardPoints[i].position,
                    HardPoints[i].position - (transform.up * MaxSpringDistance),
                    Color.red);
#endif
                AddSuspensionForce(HardPoints[i].position, MaxSpringDistance, out _wheelHits[i], out var groundedHit,
                    out suspensionForce[i], i);

                GroundedCheckPerWheel(groundedHit);

                UpdateWheelVisual(groundedHit, Wheels[i], HardPoints[i], _wheelHits[i].distance, i);
                
                //WheelSkid
                WheelSkids.Set(i, new SkidData(_skidTotal[i], _wheelHits[i].point, _wheelHits[i].normal));
                _wheelSkids[i].SetSkid(_skidTotal[i], _wheelHits[i].point, _wheelHits[i].normal);
            }

            {
                var avgforce = (suspensionForce[0] + suspensionForce[1] + suspensionForce[2] + suspensionForce[3]) / 4f;
                suspensionForce[0] = avgforce;
                suspensionForce[1] = avgforce;
                suspensionForce[2] = avgforce;
                suspensionForce[3] = avgforce;
            }

            
            VehicleIsGrounded = _numberOfGroundedWheels > 1;

            // Logic to apply either grounded or airborne characteristics
            if (VehicleIsGrounded)
            {
                // Grounded
                AddAcceleration(AccelerationInput);
                AddRollingResistance();
                BrakeLogic(HandbrakeInput);
                BodyAnimation();
            
                // Set car center of mass to default value - Used to control weight shift
                if (rb.centerOfMass != _centreOfMassGround)
                    rb.centerOfMass = _centreOfMassGround;
                
                rb.angularDrag = 1;
                rb.AddForce(-transform.up * (Settings.DownForce * rb.mass));
            }
            
            else
            {
                
                // Airborne
                if (rb.centerOfMass != CenterOfMass_air.localPosition)
                    rb.centerOfMass = CenterOfMass_air.localPosition;
                
                rb.angularDrag = Settings.AirAngularDrag;
            }


            for (var i = 0; i < Wheels.Length; i++) {
                if (i < 2)
                    AddLateralFriction(HardPoints[i].position, Wheels[i], _wheelHits[i], VehicleIsGrounded, 1.0f,
                        suspensionForce[i], i);
                else {
                    if (HandbrakeInput > 0.1f && driftAngle < Settings.MaxDriftAngle) {
                        AddLateralFriction(HardPoints[i].position, Wheels[i], _wheelHits[i], VehicleIsGrounded,
                            Settings.DriftFactor, suspensionForce[i], i);
                    }
                    else {
                        AddLateralFriction(HardPoints[i].position, Wheels[i], _wheelHits[i], VehicleIsGrounded, 1.0f,
                            suspensionForce[i], i);
                    }
                }
            }

            

            
            
            _numberOfGroundedWheels = 0;
            //Events
            if (GroundedProperty != VehicleIsGrounded)
            {
                GroundedProperty = VehicleIsGrounded;
            }
        }

        private void Update()
        {
            if (!_spawned)
            {
                return;
            }
            
            // set wheel steer local y rotations for both wheels
            Wheels[0].localRotation = Quaternion.Euler(0,WheelsLocalYRotations.Get(0),0);
            Wheels[1].localRotation = Quaternion.Euler(0,WheelsLocalYRotations.Get(1),0);

            if (!HasStateAuthority)
            {
                // if we don't have state authority, we update the wheel position and rotation with the data from the state authority
                for (var i = 0; i < Wheels.Length; i++)
                {
                    Wheels[i].localPosition = WheelsLocalPosition.Get(i);
                    Wheels[i].GetChild(0).localRotation = WheelsRotations.Get(i);
                    _wheelSkids[i].SetSkid(WheelSkids.Get(i));
                }
                
                VehicleBody.localRotation = BodyLocalRotation;
            }
        }

        // Throttle - Dispensed per frame
        private void AddAcceleration(float accelerationInput)
        {
            var inclineAngle = Vector3.Angle(transform.up, Vector3.up);
            var inclineCurveEvaluated =
                Settings.InclineAccelerationCurve.Evaluate(inclineAngle / 180.0f); // Curve Input is from 0 -> 1.
            var driveInput = accelerationInput * inclineCurveEvaluated;
            float acc = Settings.Acceleration * driveInput * Runner.DeltaTime;
            acc = Mathf.Clamp(acc, -Settings.MaxSpeed, Settings.MaxSpeed) * Settings.AccelerationCurve.Evaluate(Mathf.Abs(LocalVehicleVelocity.z / Settings.MaxSpeed));

            // If input is different from movement, apply more acceleration to stop quicker. Else, just accelerate.
            if ((driveInput > 0 && LocalVehicleVelocity.z < 0) || (driveInput < 0 && LocalVehicleVelocity.z > 0))
                acc = (1.0f + Mathf.Abs(LocalVehicleVelocity.z / Settings.MaxSpeed)) * Settings.Acceleration * driveInput * Runner.DeltaTime;

            // Finally, if Handbrake is not pulled, add velocity.
            if (HandbrakeInput < 0.1f)
                if (LocalVehicleVelocity.z < Settings.MaxSpeed)
                    rb.velocity += transform.forward * (acc);
        }

        // Rolling resistance - Dispensed per frame
        private void AddRollingResistance()
        {
            var spd = Vector3.Dot(rb.velocity, transform.forward);

            float rollingResistance = Settings.RollingResistance * Runner.DeltaTime * Mathf.Clamp01(Mathf.Abs(spd));
            rollingResistance = Mathf.Clamp(rollingResistance, -Settings.MaxSpeed, Settings.MaxSpeed);

            // Apply resisting force only if throttle is not being pressed.
            if (AccelerationInput != 0.0f) return;
            if (spd > 0)
                rb.velocity -= (transform.forward * rollingResistance);
            else
                rb.velocity += (transform.forward * rollingResistance);
        }

        // Braking - Dispensed per frame
        private void BrakeLogic(float brakeInput)
        {
            var spd = Vector3.Dot(rb.velocity, transform.forward);

            float brk = Settings.BrakeAcceleration * brakeInput * Runner.DeltaTime * Mathf.Clamp01(Mathf.Abs(spd));
            brk = Mathf.Clamp(brk, -Settings.MaxSpeed, Settings.MaxSpeed);

            if (spd > 0)
                rb.velocity -= (transform.forward * brk);
            else
                rb.velocity += (transform.forward * brk);
        }

        // Suspension spring force & generation
        private void AddSuspensionForce(Vector3 hardPoint, float maxSpringDistance, out RaycastHit wheelHit,
            out bool wheelIsGrounded, out float sForce, int wheelNum)
        {
            Vector3 tUp = transform.up;
            Vector3 rayDir = -tUp;

            wheelIsGrounded = Runner.GetPhysicsScene().SphereCast(hardPoint + tUp * wheelRadius, wheelRadius, rayDir, out wheelHit,
                maxSpringDistance, -1, QueryTriggerInteraction.Ignore);
            
            if (wheelIsGrounded)
            {
                
                Vector3 wheelHitNormal = wheelHit.normal; // Get the normal of the object hit by the wheel
                
                float offset = ((maxSpringDistance + 0.1f) - wheelHit.distance) / ((maxSpringDistance - (wheelRadius) - 0.1f)); // ranges from 0 - 1
                
                offset = Mathf.Clamp01(offset);

                var wheelVelocity = -((offset - _offsetPrev[wheelNum]) / Runner.DeltaTime);
                
                _offsetPrev[wheelNum] = offset;

                Vector3 velocityVectorOnPoint =
                    rb.GetPointVelocity(wheelHit.point);

                float velocityMagInUpDirection = Vector3.Dot(transform.up, velocityVectorOnPoint); // Converts the velocity vector magnitude to upwards units.

                // Extra checks
                if (offset < .3f)
                {
                    wheelVelocity = 0.0f;
                }
                else
                {
                    // Dampen force when vehicle is climbing roughly vertical surfaces
                    if(wheelVelocity < 0.0f && offset > 0.6f && velocityMagInUpDirection < 10.0f) wheelVelocity *= 10.0f;
                }

                float sforce = (offset * offset) * Settings.SpringForce;
                // Dampen force with wheel velocity
                float dforce = Mathf.Clamp(-(wheelVelocity * Settings.SpringDamper), -0.25f * rb.mass * Mathf.Abs(velocityMagInUpDirection) / Runner.DeltaTime, 0.25f * rb.mass * Mathf.Abs(velocityMagInUpDirection) / Runner.DeltaTime);


                if (maxSpringDistance + 0.1f - wheelHit.distance < .1f)
                {
                    dforce = 0;
                }
                float force = sforce + dforce;

                sForce = force;
                
                Vector3 suspensionForceToApply = Vector3.Project(wheelHitNormal, transform.up) * force;
                
                // Apply suspension force to this wheel
                rb.AddForceAtPosition(suspensionForceToApply, hardPoint);
            }
            else
            {
                sForce = 0;
            }
            
        }

        // SideFriction
        private void AddLateralFriction(Vector3 hardPoint, Transform wheel, RaycastHit wheelHit, bool wheelIsGrounded,
            float factor, float sForce, int wheelNum)
        {
            if(!wheelIsGrounded) return;

            Vector3 wheelHitNormal = wheelHit.normal;

            // Get wheel friction, Take local velocities, and zero out vertical axes velocity
            Vector3 lateralFrictionForce = wheel.InverseTransformDirection(rb.GetPointVelocity(hardPoint)).x * wheel.right;
            Vector3 zFrictionForce = wheel.InverseTransformDirection(rb.GetPointVelocity(hardPoint)).z * wheel.forward;

            // Get wheel slip coefficient as a measurement of sideways friction
            _slipCoeff[wheelNum] = lateralFrictionForce.magnitude / (lateralFrictionForce.magnitude + Mathf.Clamp(zFrictionForce.magnitude, .1f, zFrictionForce.magnitude));
            
            // Cancel out sideways velocity
            Vector3 lateralCancelVelocity = (-Vector3.ProjectOnPlane(lateralFrictionForce, wheelHitNormal)) / Runner.DeltaTime;

            // If no input, less or equal side friction
            Vector3 lateralFriction = -lateralFrictionForce.normalized * (sForce * Settings.FrictionCoefficient * Settings.SideFrictionCurve.Evaluate(_slipCoeff[wheelNum]));

            // Clamp application of force equal and opposite to cancelVelocity but clamp it if it'll overshoot
            float mass = rb.mass;
            float cVelocityLength = lateralCancelVelocity.magnitude;
            float maxApplicableForce = Mathf.Min((mass * (cVelocityLength / 4)), -Physics.gravity.y * mass);
            lateralFriction = Vector3.ClampMagnitude(lateralFriction * Settings.ForwardFrictionCurve.Evaluate(zFrictionForce.magnitude / Settings.MaxSpeed), maxApplicableForce);

            // Slope logic to make vehicle slip down it.
            float slopeAngle = Vector3.Angle(transform.up, Vector3.up);
            Vector3 gravity = Physics.gravity.y * (rb.mass / 4.0f) * Vector3.up;

            var forwardFriction = -Vector3.Project(gravity, transform.right);
            var sideFriction = -Vector3.Project(gravity, transform.forward);

            if (slopeAngle > Settings.SlopeSlideAngle)
            {
                forwardFriction = Vector3.zero;
                sideFriction = Vector3.zero;
            }
            
            rb.AddForceAtPosition((lateralFriction * factor) + forwardFriction, hardPoint);

            // If braking, apply zFriction
            if (HandbrakeInput > 0 || LocalVehicleVelocity.magnitude < 0.1f)
                rb.AddForce(sideFriction);
        }

        // Ackermann

        private void AckermannSteering(float steeringInput)
        {
            // Ackermann Logic
            float turnRadius = _wheelBase / Mathf.Tan(Settings.MaxTurnAngle / Mathf.Rad2Deg);

            switch (steeringInput)
            {
                case > 0:
                    _ackermannLeftAngle = Mathf.Rad2Deg * Mathf.Atan(_wheelBase / (turnRadius + _rearTrack / 2)) * steeringInput;
                    _ackermannRightAngle = Mathf.Rad2Deg * Mathf.Atan(_wheelBase / (turnRadius - _rearTrack / 2)) * steeringInput;
                    break;
                case < 0:
                    _ackermannLeftAngle = Mathf.Rad2Deg * Mathf.Atan(_wheelBase / (turnRadius - _rearTrack / 2)) * steeringInput;
                    _ackermannRightAngle = Mathf.Rad2Deg * Mathf.Atan(_wheelBase / (turnRadius + _rearTrack / 2)) * steeringInput;
                    break;
                default:
                    _ackermannLeftAngle = 0;
                    _ackermannRightAngle = 0;
                    break;
            }

            if (LocalVehicleVelocity.z > 0 && Settings.AutoCounterSteer && Mathf.Abs(LocalVehicleVelocity.x) > 1.0f) // SteerAssist Only works at positive speeds
            {
                var t = transform;
                var up = t.up;
                var forward = t.forward;
                // Get the angle between the velocity + car forwards direction
                _ackermannLeftAngle += Vector3.SignedAngle(forward, rb.velocity + forward, up);
                _ackermannLeftAngle = Mathf.Clamp(_ackermannLeftAngle, -70, 70);
                
                _ackermannRightAngle += Vector3.SignedAngle(forward, rb.velocity + forward, up);
                _ackermannRightAngle = Mathf.Clamp(_ackermannRightAngle, -70, 70);
            }
            
            // set the wheel steer angles
            WheelsLocalYRotations.Set(0 ,_ackermannLeftAngle * Settings.TurnCurve.Evaluate(LocalVehicleVelocity.z / Settings.MaxSpeed));
            WheelsLocalYRotations.Set(1 , _ackermannRightAngle * Settings.TurnCurve.Evaluate(LocalVehicleVelocity.z / Settings.MaxSpeed)); // Multiply with steerCurve
        }

        // Updates Wheel visuals
        private void UpdateWheelVisual(bool wheelIsGrounded, Transform wheel, Transform hardPoint, float hitDistance, int wheelId)
        {
            
            // Updating the wheel position equal to wheelhit except Y values
            if (wheelIsGrounded)
            {
                Vector3 finalPos;
                if (_offsetPrev[wheelId] > 0.3f)
                     finalPos = hardPoint.localPosition + (Vector3.up * (wheelRadius)) - Vector3.up * (hitDistance);
                else
                {
                     var hardPointPosition = hardPoint.localPosition;
                     finalPos = Vector3.Lerp(new Vector3(hardPointPosition.x, wheel.localPosition.y, hardPointPosition.z),
                        (hardPointPosition + (Vector3.up * (wheelRadius))  - Vector3.up * (hitDistance)), 0.1f);
                }
                if (finalPos.y > hardPoint.localPosition.y + wheelRadius + maxWheelTravel - MaxSpringDistance)
                    finalPos.y = hardPoint.localPosition.y + wheelRadius + maxWheelTravel - MaxSpringDistance;
                wheel.localPosition = finalPos;
            }
            else
            {
                var hardPointPosition = hardPoint.localPosition;
                wheel.localPosition = Vector3.Lerp(new Vector3(hardPointPosition.x, wheel.localPosition.y, hardPointPosition.z),
                    (hardPointPosition + (Vector3.up * (wheelRadius))  - Vector3.up * (MaxSpringDistance)), 0.05f);
            }
            
            var velToRot = rb.GetPointVelocity(hardPoint.position);

            var wheelDirection = wheel.forward;
            float wheelRotation = Vector3.Dot(velToRot, wheelDirection) / wheelRadius * Runner.DeltaTime * Mathf.Rad2Deg;

            var maxSpeedWheelRot = Mathf.Sign(Vector3.Dot(velToRot, wheelDirection)) * Settings.MaxSpeed /
                                   wheelRadius * Runner.DeltaTime * Mathf.Rad2Deg;

            // Get the wheel mesh to rotate in applicable manner
            var localWheelMesh = wheel.GetChild(0);
            float wheelEffectiveRotation;
            
            if (HandbrakeInput > 0.1f)
            {
                wheelEffectiveRotation = 0;
            }
            else if (Mathf.Abs(AccelerationInput) > 0.1f)
            {
                // Rotate at input * maxSpeedWheelRotation
                localWheelMesh.RotateAround(wheel.position, wheel.right, maxSpeedWheelRot / 10.0f);
                wheelEffectiveRotation = maxSpeedWheelRot;
            }
            else
            {
                // Rotate at wheel rotation
                localWheelMesh.RotateAround(wheel.position, wheel.right, wheelRotation);
                wheelEffectiveRotation = wheelRotation;
            }

            localWheelMesh.localPosition = Vector3.zero;
            
            var localRotation = localWheelMesh.localRotation;
            localRotation.y = 0;
            localRotation.z = 0;
            localWheelMesh.localRotation = localRotation;
            
            _forwardSlip[wheelId] = Mathf.Abs(Mathf.Clamp((wheelEffectiveRotation - wheelRotation) / maxSpeedWheelRot, -1, 1));

            
            // Skidmarks
            _skidTotal[wheelId] = wheelIsGrounded ? 
                Mathf.MoveTowards(_skidTotal[wheelId], (_forwardSlip[wheelId] + _slipCoeff[wheelId]) / 2, 0.05f) :
                0.0f;
            
            WheelsRotations.Set(wheelId, localWheelMesh.localRotation);
            WheelsLocalPosition.Set(wheelId, wheel.localPosition);
        }
        
        // Body Animation
        private void BodyAnimation()
        {
            var acceleration = (rb.velocity - _lastVelocity) / Runner.DeltaTime;
            acceleration = Vector3.ProjectOnPlane(acceleration, transform.up);
            acceleration = transform.InverseTransformDirection(acceleration);
            _lastVelocity = rb.velocity;

            var bodyRotation = VehicleBody.localRotation;

            bodyRotation = Quaternion.Lerp(bodyRotation, Quaternion.Euler(Mathf.Clamp(-acceleration.z / 10f, -_forwardBodyTilt , _forwardBodyTilt),0, 
               Mathf.Clamp( acceleration.x / 5, -_sidewaysBodyTilt, _sidewaysBodyTilt)), 0.1f);
            VehicleBody.localRotation = bodyRotation;
            BodyLocalRotation = bodyRotation;
        }
        //Checks how many wheels are grounded
        private void GroundedCheckPerWheel(bool wheelIsGrounded)
        {
            if (wheelIsGrounded)
            {
                _numberOfGroundedWheels += 1;
            }
        }
    }

    [Serializable]
    public class VehicleEvents {
        public UnityEvent OnTakeOff;
        public UnityEvent OnGrounded;
        public UnityEvent OnGearChange;
    }
    
}
