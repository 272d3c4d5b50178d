/*
 * Networked root of a car that links the car to its owning character. Until Owner is set, Update
 * keeps retrying initialisation, which routes the owner's input into the vehicle controller,
 * enables the follow camera only for the owner with input authority and starts the nickname. After
 * that, each frame sends the speed to the owner's UI.
 */
using CharacterLogic;
using Configs;
using Fusion;
using Fusion.Addons.Physics;
using UnityEngine;

namespace CarLogic
{
    public class CarRoot : NetworkBehaviour
    {
        [Networked] public CharacterRoot Owner { get; set; }
        [SerializeField] private NetworkRigidbody3D _networkRigidbody;
        [SerializeField] private Zaldetix.SimcadeVehicleController _controller;
        [SerializeField] private CarNickname _nickname;
        [SerializeField] private Transform _exitPoint;
        [SerializeField] private GameObject _cinemachineCamera;
        
        private bool _initialized;

        public Vector3 ExitPosition => _exitPoint.position;

        public NetworkRigidbody3D NetRigidbody => _networkRigidbody;

        private void Initialize()
        {
            // Owner is networked and may not have arrived yet, so initialisation is left for a
            // later frame.
            if (Owner is null)
            {
                return;
            }

            _controller.Input = Owner.PlayerInput;
            _cinemachineCamera.SetActive(Owner.HasInputAuthority);
            _nickname.Initialize(this);
            _initialized = true;
        }

        private void Update()
        {
            if (!_initialized)
            {
                Initialize();
            }

            if (Owner is null)
            {
                return;
            }

            // Multiplying m/s by 3.6 gives km/h, so 10 m/s is shown as 36.
            Owner.Facade.SetSpeed(_controller.LocalVehicleVelocity.magnitude * 3.6f);
        }
    }
}
