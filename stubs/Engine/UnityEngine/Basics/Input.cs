// Stand-in for the engine's Input (UnityEngine): keys, axes, mouse and touches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// What the player is pressing. The example drives it between frames through SetKey,
    /// SetMousePosition and SetTouches; scripts read it.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
        private static Touch[] _touches = Array.Empty<Touch>();

        /// <summary>
        /// The mouse pointer in screen pixels (z is 0). Set by the example.
        /// </summary>
        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// The fingers on the screen this frame: none on a desktop unless the example sets some.
        /// </summary>
        public static Touch[] touches => (Touch[])_touches.Clone();

        /// <summary>
        /// True while the key or mouse button is held down.
        /// </summary>
        public static bool GetKey(KeyCode key)
        {
            return Held.Contains(key);
        }

        /// <summary>
        /// "Horizontal": D or the right arrow +1, A or the left arrow -1; "Vertical": W or the up arrow +1,
        /// S or the down arrow -1. Both directions held give 0. No smoothing.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal":
                    return Axis(KeyCode.D, KeyCode.RightArrow, KeyCode.A, KeyCode.LeftArrow);
                case "Vertical":
                    return Axis(KeyCode.W, KeyCode.UpArrow, KeyCode.S, KeyCode.DownArrow);
                default:
                    throw new ArgumentException("Input axis " + axisName + " is not set up.", nameof(axisName));
            }
        }

        /// <summary>
        /// Set by the example (`key KEY down|up`, and the mouse buttons as Mouse0..Mouse2).
        /// </summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                Held.Add(key);
            }
            else
            {
                Held.Remove(key);
            }
        }

        /// <summary>
        /// Set by the example (`mouse X Y`).
        /// </summary>
        public static void SetMousePosition(Vector3 position)
        {
            mousePosition = position;
        }

        /// <summary>
        /// Set by the example or a test: the fingers on the screen from now on (none when called empty).
        /// </summary>
        public static void SetTouches(params Touch[] fingers)
        {
            _touches = fingers == null ? Array.Empty<Touch>() : (Touch[])fingers.Clone();
        }

        private static float Axis(KeyCode positive, KeyCode positiveAlternative, KeyCode negative, KeyCode negativeAlternative)
        {
            float value = 0f;
            if (GetKey(positive) || GetKey(positiveAlternative))
            {
                value += 1f;
            }

            if (GetKey(negative) || GetKey(negativeAlternative))
            {
                value -= 1f;
            }

            return value;
        }
    }
}
