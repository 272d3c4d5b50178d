// Stand-in for the engine's Time (UnityEngine): frame and fixed-step timing.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Set by the frame loop (Engine.Frame): Advance at the start of each frame, BeginFixedStep and
    /// EndFixedStep around each fixed step, inside which deltaTime is fixedDeltaTime.
    /// </summary>
    public static class Time
    {
        private static float _frameDeltaTime;
        private static bool _inFixedStep;

        public static float deltaTime => _inFixedStep ? fixedDeltaTime : _frameDeltaTime;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static int frameCount { get; private set; }

        public static void Advance(float frameDeltaTime)
        {
            if (frameDeltaTime < 0f)
            {
                throw new ArgumentOutOfRangeException(nameof(frameDeltaTime), "A frame cannot go back in time.");
            }

            _frameDeltaTime = frameDeltaTime;
            frameCount++;
        }

        public static void BeginFixedStep()
        {
            _inFixedStep = true;
        }

        public static void EndFixedStep()
        {
            _inFixedStep = false;
        }
    }
}
