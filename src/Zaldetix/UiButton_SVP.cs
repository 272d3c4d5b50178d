/*
 * Tracks whether a pointer is held down on this UI object, through EventSystem pointer callbacks,
 * for other code to poll via isPressed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Zaldetix
{
    public class UiButton_SVP : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public bool isPressed;

        public void OnPointerDown(PointerEventData eventData)
        {
            isPressed = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isPressed = false;
        }
    }
}
