/*
 * The on-screen stick. A pointer pressed on it and dragged gives a Direction: the drag from where
 * it was pressed over the handle range, at most 1 long, kept to one axis when AxisOptions says so.
 * Releasing the pointer returns it to zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Joystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    [SerializeField] private AxisOptions _axisOptions = AxisOptions.Both;
    /// <summary>
    /// How many pixels of drag give a full Direction.
    /// </summary>
    [SerializeField] private float _handleRange = 100f;

    public Vector2 Direction { get; private set; }

    public void OnPointerDown(PointerEventData eventData)
    {
        OnDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 direction = Vector2.ClampMagnitude((eventData.position - eventData.pressPosition) / _handleRange, 1f);
        if (_axisOptions == AxisOptions.Horizontal)
            direction.y = 0f;
        else if (_axisOptions == AxisOptions.Vertical)
            direction.x = 0f;

        Direction = direction;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Direction = Vector2.zero;
    }
}
