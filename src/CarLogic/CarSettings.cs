/*
 * Groups a car's tuning values into one serializable struct, with Header attributes splitting the
 * fields into Inspector sections for engine, suspension, turning, drift, brakes, tires and a misc
 * flag.
 */
using System;
using UnityEngine;

namespace CarLogic
{
    [Serializable]
    public struct CarSettings
    {
        [Header("Engine")]
        public float MaxSpeed;
        public float Acceleration;
        /// <summary>
        /// AnimationCurve is a reference type, so copying this struct shares the same curve objects
        /// instead of making independent curves.
        /// </summary>
        public AnimationCurve AccelerationCurve;
        public AnimationCurve InclineAccelerationCurve;
        
        [Header("Suspension")]
        public float SpringForce;
        public float SpringDamper;
        
        [Header("Turn")]
        public float MaxTurnAngle;
        public AnimationCurve TurnCurve;
        
        [Header("Drift")]
        public float DriftFactor;
        public float MaxDriftAngle;
        public float FrictionCoefficient;
        
        [Header("Brakes")]
        public float BrakeAcceleration;
        public float RollingResistance;
        
        [Header("Tires-Spoiler")]
        public float SlopeSlideAngle;
        public AnimationCurve SideFrictionCurve;
        public AnimationCurve ForwardFrictionCurve;
        public float DownForce;
        public float AirAngularDrag;
        
        [Header("Misc")]
        public bool AutoCounterSteer;
    }
}
