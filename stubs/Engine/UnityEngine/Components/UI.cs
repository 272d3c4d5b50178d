// Stand-in for the engine's UI controls (UnityEngine.UI): Selectable, Button and ScrollRect.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>
        /// A click invokes onClick while the button is interactable and active.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled)
            {
                onClick.Invoke();
            }
        }

        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class ScrollRect : Behaviour
    {
        /// <summary>
        /// The scroll position from (0, 0) at the bottom left to (1, 1) at the top right.
        /// </summary>
        public Vector2 normalizedPosition { get; set; }
    }
}
