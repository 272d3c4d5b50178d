/*
 * Tracks whether a UI element is held: pointer down sets the state and pointer up clears it.
 * GetInputButton packs that state with the serialized ID.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace LocalInput {
    public class UIButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
        [field: SerializeField] public ButtonIDs ID { get; private set; }

        private bool _state;

        public bool IsPressed => _state;

        public void OnPointerDown(PointerEventData eventData) {
            _state = true;
        }

        public void OnPointerUp(PointerEventData eventData) {
            _state = false;
        }

        public InputButton GetInputButton() {
            return new InputButton(ID, _state);
        }
    }
}
