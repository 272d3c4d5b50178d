/*
 * Runs a third-person orbit camera only for the player with input authority; other instances turn
 * off their camera and audio listener. Each late frame it adds the look delta to stored pitch and
 * yaw, limits pitch, places the pivot at the character with an offset, and copies the handle pose
 * to the camera.
 */
using UnityEngine;

namespace CharacterLogic.BasicAbilities
{
    public class Look : Ability
    {
        [SerializeField] private Transform _kcc;
        [SerializeField] private Transform _cameraPivot;
        [SerializeField] private Transform _cameraHandle;
        [SerializeField] private Vector3 _offset;

        private float _pitch;
        private float _yaw;

        protected override void OnInitialized()
        {
            Camera.enabled = HasInputAuthority;
            Camera.GetComponent<AudioListener>().enabled = HasInputAuthority;
        }

        public override void OnFixedUpdateNetwork()
        {
            
        }

        /// <summary>
        /// LateUpdate runs after movement has been applied this frame, so the camera follows the
        /// character's latest position.
        /// </summary>
        private void LateUpdate()
        {
            if (!Initialized)
            {
                return;
            }
            if (!HasInputAuthority)
            {
                return;
            }

            var pitch = Input.CurrentInput.LookRotationDelta.x;
            var yaw = Input.CurrentInput.LookRotationDelta.y;
            
            // When the network input holds NaN, the locally active input's delta is used instead.
            pitch = float.IsNaN(pitch) ? Input.ActiveInput.LookDelta.x : pitch;
            yaw = float.IsNaN(yaw) ? Input.ActiveInput.LookDelta.y : yaw;
            
            _pitch += pitch;
            _yaw += yaw;

            // Only pitch is limited, to between -50 and 75 degrees; yaw keeps accumulating without
            // wrapping.
            _pitch = Mathf.Clamp(_pitch, -50f, 75f);
            
            _cameraPivot.localRotation = Quaternion.Euler(_pitch, _yaw, 0);

            _cameraPivot.position = _kcc.position + _offset;

            Camera.transform.SetPositionAndRotation(_cameraHandle.position,_cameraHandle.rotation);
        }
    }
}
