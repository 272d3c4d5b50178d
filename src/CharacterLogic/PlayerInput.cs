/*
 * The character's input. On the client with input authority it reads the player's touch and
 * keyboard input whenever Fusion gathers input: the move direction turned by the camera's yaw into
 * world space, the look delta, the car's steer, throttle and handbrake, and the buttons' states.
 * Each tick it keeps the input of this tick and of the one before, so that a press can be told
 * from a held button. The car reads its driving input here, unless InputBlocked is set.
 */
using CarLogic;
using Fusion;
using LocalInput;
using UnityEngine;

namespace CharacterLogic
{
    /// <summary>
    /// Runs before CharacterRoot, so the abilities read this tick's input.
    /// </summary>
    [DefaultExecutionOrder(-10)]
    public class PlayerInput : NetworkBehaviour, ICarInputProvider
    {
        [SerializeField] private CharacterRoot _characterRoot;
        [SerializeField] private TouchInput _touchInput;

        [Networked] public bool InputBlocked { get; set; }

        public GameplayInput CurrentInput { get; private set; }
        public GameplayInput PreviousInput { get; private set; }

        public TouchInput ActiveInput => _touchInput;

        public float AccelerationInput => CurrentInput.AccelerationInput;
        public float SteerInput => CurrentInput.SteerInput;
        public float HandbrakeInput => CurrentInput.HandbrakeInput;
        public bool IsBlocked => InputBlocked;

        public override void Spawned()
        {
            // Only the player's own client gathers input for this character.
            if (HasInputAuthority)
                Runner.GetComponent<NetworkEvents>().OnInput.AddListener(OnInput);
        }

        public override void Despawned(NetworkRunner runner, bool hasState)
        {
            if (HasInputAuthority)
                runner.GetComponent<NetworkEvents>().OnInput.RemoveListener(OnInput);
        }

        private void OnInput(NetworkRunner runner, NetworkInput input)
        {
            Vector2 move = _touchInput.GetMoveDirection();
            Quaternion yaw = Quaternion.Euler(0f, _characterRoot.Camera.transform.eulerAngles.y, 0f);

            // GetLookDelta measures the pointer's movement since the last gathering; LookDelta
            // gives it as pitch and yaw.
            _touchInput.GetLookDelta();

            var buttons = new NetworkButtons();
            foreach (InputButton button in _touchInput.GetButtonsStates())
                buttons.Set(button.ButtonID, button.State);

            input.Set(new GameplayInput
            {
                MoveDirectionWorldSpace = yaw * new Vector3(move.x, 0f, move.y),
                LookRotationDelta = _touchInput.LookDelta,
                SteerInput = _touchInput.SteerInput,
                AccelerationInput = _touchInput.AccelerationInput,
                HandbrakeInput = _touchInput.HandbrakeInput,
                Actions = buttons
            });
        }

        /// <summary>
        /// Without new input for this tick the last one is kept, so a held button is not seen as
        /// pressed again.
        /// </summary>
        public override void FixedUpdateNetwork()
        {
            PreviousInput = CurrentInput;
            if (GetInput(out GameplayInput input))
                CurrentInput = input;
        }
    }
}
