// Stand-in for the engine's Touch and TouchPhase (UnityEngine): one finger on a touch screen.
namespace UnityEngine
{
    /// <summary>
    /// Where a finger is in its touch.
    /// </summary>
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    /// <summary>
    /// One finger's state this frame: its id, screen position in pixels, movement since the last
    /// frame and phase.
    /// </summary>
    public struct Touch
    {
        public int fingerId { get; set; }

        public Vector2 position { get; set; }

        public Vector2 deltaPosition { get; set; }

        public TouchPhase phase { get; set; }
    }
}
