/*
 * Drives the walking character each network tick from the current and previous input: a one-tick
 * jump impulse, gravity chosen by vertical direction, ground-projected horizontal speed, and
 * gradual acceleration stored in Data.MoveVelocity. The smoothed velocity goes to the KCC, which
 * also turns to face the direction of movement.
 */
using Configs;
using UnityEngine;

namespace CharacterLogic.BasicAbilities
{
    public class BasicMove : Ability
    {
        [SerializeField] private CharacterMoveConfig _configSo;
        
        public override void OnFixedUpdateNetwork()
        {
            // Each missing dependency ends the tick early with a warning, so no movement is
            // applied that tick.
            if (Input == null)
            {
                Debug.LogWarning("Input was null");
                return;
            }
            
            if (KCC == null)
            {
                Debug.LogWarning("KCC was null");
                return;
            }

            if (Data == null)
            {
                Debug.LogWarning("Data was null");
                return;
            }
            
            float jump = 0f;
            var input = Input.CurrentInput;
            // WasPressed compares against the previous tick's buttons, so holding Jump yields the
            // impulse on only one tick.
            if (input.Actions.WasPressed(Input.PreviousInput.Actions, LocalInput.ButtonIDs.Jump)) // Jump needs to be executed once
            {
                if (KCC.IsGrounded)  // Apply jump impulse if character is grounded
                {
                    jump = _configSo.JumpImpulse;
                }
            }

            // Rising or level uses UpGravity and falling uses DownGravity, which lets the way up
            // and the way down of a jump use different strengths.
            KCC.SetGravity(KCC.RealVelocity.y >= 0f ? _configSo.UpGravity : _configSo.DownGravity);
            
            var moveVelocity = Input.CurrentInput.MoveDirectionWorldSpace * _configSo.MoveSpeed;

            if (KCC.ProjectOnGround(moveVelocity, out Vector3 projectedVelocity))
            {                
                // When on walkable ground use the projected velocity directly to get rid of any vertical movement.
                // This is not needed but results in a better preserved momentum when moving on ramps.
                moveVelocity = Vector3.Normalize(projectedVelocity) * _configSo.MoveSpeed;
            }

            float acceleration;
            // A zero target means no input, so deceleration rates apply instead of acceleration
            // rates.
            if (moveVelocity == Vector3.zero)
            {
                acceleration = KCC.IsGrounded ? _configSo.GroundDeceleration : _configSo.AirDeceleration;
            }
            else
            {
                acceleration = KCC.IsGrounded ? _configSo.GroundAcceleration : _configSo.AirAcceleration;
            }

            // The factor is the share of the remaining gap closed this tick: acceleration 10 at a
            // delta of 1/60 gives about 0.167. Lerp clamps the factor to 1, so large rates snap to
            // the target.
            Data.MoveVelocity = Vector3.Lerp(Data.MoveVelocity, moveVelocity, acceleration * Runner.DeltaTime);
            KCC.Move(Data.MoveVelocity, jump);

            // The threshold (speed above about 0.32) keeps LookRotation away from near-zero
            // vectors and holds the last facing when stopped.
            if (Data.MoveVelocity.sqrMagnitude > 0.1f)
            {
                var look = new Vector3(Data.MoveVelocity.x, 0, Data.MoveVelocity.z);
                KCC.SetLookRotation(Quaternion.LookRotation(look));
            }
        }
    }
}
