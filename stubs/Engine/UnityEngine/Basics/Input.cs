// Stand-in for the engine's Input (UnityEngine): keys, axes, mouse and touches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// What the player is pressing, set by the example between frames (`key KEY down|up`, `mouse X Y`).
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// The example is a desktop player: no fingers on the screen.
        /// </summary>
        public static Touch[] touches => Array.Empty<Touch>();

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

        public static void SetMousePosition(Vector3 position)
        {
            mousePosition = position;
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
