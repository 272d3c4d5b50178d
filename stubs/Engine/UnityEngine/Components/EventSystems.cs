// Stand-in for the engine's pointer events (UnityEngine.EventSystems): the handler interfaces and
// PointerEventData, which the program that stands for the screen fills in and hands to the handlers.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 position { get; set; }

        /// <summary>
        /// The screen position where the pointer went down.
        /// </summary>
        public Vector2 pressPosition { get; set; }
    }
}
