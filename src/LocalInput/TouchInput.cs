/*
 * Turns keyboard, mouse, touches, joystick and on-screen buttons into driving and camera input.
 * Update sums button and key values into steering, acceleration and handbrake, then smooths them.
 * Look and move values are computed on request: the mouse is used on desktop and a claimed
 * right-half finger on mobile. Move direction prefers keys and falls back to the joystick.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace LocalInput {
    public class TouchInput : MonoBehaviour {
        [SerializeField] private Joystick _moveJoystick;
        [SerializeField] private List<UIButton> _uiButtons;

        private Vector2 _previousLookTouchPos;
        private Vector2 _lookDelta;
        private bool _isLookTouch;
        private int _lookFingerId = -1;
        private float _halfScreenWidth;
        private Vector2 _moveTouchStartPosition;
        private Vector3 _lastEditorMousePosition;

        private UIButton _steerLeft;
        private UIButton _steerRight;
        private UIButton _accelerate;
        private UIButton _decelerate; 
        private UIButton _handbrake;

        public float AccelerationInput { get; private set; }
        public float SteerInput { get; private set; }
        public float HandbrakeInput { get; private set; }

        /// <summary>
        /// Swaps and negates the axes of the value GetLookDelta last stored, then scales it. For
        /// example, a drag of (8, 4) gives (-0.5, 1).
        /// </summary>
        public Vector2 LookDelta => new Vector2(-_lookDelta.y, _lookDelta.x) * 0.125f;

        public void Start() {
            _halfScreenWidth = Screen.width / 2f;
            
            // This expects _uiButtons to hold one button for each of these IDs. FirstOrDefault
            // leaves the field null otherwise, and the mobile getters read it every frame.
            _steerLeft = _uiButtons.FirstOrDefault(u => u.ID == ButtonIDs.SteerLeft);
            _steerRight = _uiButtons.FirstOrDefault(u => u.ID == ButtonIDs.SteerRight);
            _accelerate = _uiButtons.FirstOrDefault(u => u.ID == ButtonIDs.Accelerate);
            _decelerate = _uiButtons.FirstOrDefault(u => u.ID == ButtonIDs.Decelerate);
            _handbrake = _uiButtons.FirstOrDefault(u => u.ID == ButtonIDs.Handbrake);
        }

        private void Update() {
            float steerSum = GetMobileSteerInput();
            float accelSum = GetMobileAccelerationInput();
            float handbrakeSum = GetMobileHandbrakeInput();
            
            // On desktop, keys add to the on-screen buttons, so a sum can reach 2 or -2, for
            // example W plus the accelerate button.
            if (!Application.isMobilePlatform) {
                steerSum += GetKeyboardSteerInput();
                accelSum += GetKeyboardAccelerationInput();
                handbrakeSum += GetKeyboardHandbrakeInput();
            }
            
            // The value moves toward the sum by 15 × deltaTime of the gap each frame. At 60 fps
            // that is 0.25, so starting from 0 it reads 0.25, 0.44, 0.58. With no input it drops
            // straight to 0.
            AccelerationInput = Mathf.Abs(accelSum) > 0 ? 
                Mathf.Lerp(AccelerationInput, accelSum, 15 * Time.deltaTime) :
                0;

            // Released steering eases back to centre faster, at 25 × deltaTime.
            SteerInput = Mathf.Abs(steerSum) > 0 ? 
                Mathf.Lerp(SteerInput, steerSum, 15 * Time.deltaTime) :
                Mathf.Lerp(SteerInput, steerSum, 25 * Time.deltaTime);
            
            HandbrakeInput = handbrakeSum;
        }

        public Vector2 GetLookDelta() {
            if (Application.isMobilePlatform) {
                MobileLookDelta();
            } else {
                PCLookDelta();
            }

            return _lookDelta;
        }

        private void PCLookDelta() {
            if (Input.GetKey(KeyCode.Mouse0)) {
                // Delta is measured only while the left button is held. The position is tracked
                // otherwise, so the first held frame does not jump.
                _lookDelta = Input.mousePosition - _lastEditorMousePosition;
                _lastEditorMousePosition = Input.mousePosition;
            }
            else {
                _lastEditorMousePosition = Input.mousePosition;
                _lookDelta = Vector2.zero;
            }
        }

        private void MobileLookDelta() {
            // A look finger that does not move this frame turns nothing.
            _lookDelta = Vector2.zero;
            foreach (Touch touch in Input.touches) {
                // Only a touch that begins on the right half of the screen can claim looking, and
                // only while no other finger holds it.
                if (touch.phase == TouchPhase.Began && touch.position.x > _halfScreenWidth) {
                    if (_lookFingerId == -1)
                        _lookFingerId = touch.fingerId;
                }

                if (touch.fingerId == _lookFingerId) {
                    if (touch.phase == TouchPhase.Ended ||
                        touch.phase == TouchPhase.Canceled) {
                        _lookFingerId = -1;
                        _lookDelta = Vector2.zero;
                    }

                    if (touch.phase == TouchPhase.Moved) {
                        _lookDelta = touch.deltaPosition;
                    }
                }
            }
        }

        public Vector2 GetMoveDirection() {
            if (!Application.isMobilePlatform) {
                float horizontal = Input.GetAxis("Horizontal");
                float vertical = Input.GetAxis("Vertical");
                Vector2 direction = new(horizontal, vertical);
                direction.Normalize();
                // Normalize leaves a zero vector at zero, so with no keys pressed the joystick is
                // used instead.
                if (direction.magnitude > 0) return direction;
            }

            return _moveJoystick.Direction;
        }

        public List<InputButton> GetButtonsStates() {
            return _uiButtons.Select(u => u.GetInputButton()).ToList();
        }

        private float GetKeyboardSteerInput() {
            float result = 0;

            if (Input.GetKey(KeyCode.A)) {
                result -= 1;
            }

            if (Input.GetKey(KeyCode.D)) {
                result += 1;
            }
            
            return result;
        }

        private float GetKeyboardAccelerationInput() {
            float result = 0;

            if (Input.GetKey(KeyCode.W)) {
                result += 1;
            }

            if (Input.GetKey(KeyCode.S)) {
                result -= 1;
            }

            return result;
        }

        private float GetKeyboardHandbrakeInput() {
            if (!Input.GetKey(KeyCode.Space)) {
                return 0;
            }

            return 1;
        }

        private float GetMobileSteerInput() {
            float result = 0;

            if (_steerLeft.IsPressed) {
                result -= 1;
            }

            if (_steerRight.IsPressed) {
                result += 1;
            }

            return result;
        }

        private float GetMobileAccelerationInput() {
            float result = 0;

            if (_accelerate.IsPressed) {
                result += 1;
            }

            if (_decelerate.IsPressed) {
                result -= 1;
            }

            return result;
        }

        private float GetMobileHandbrakeInput() {
            if (!_handbrake.IsPressed) {
                return 0;
            }

            return 1;
        }
    }
}
