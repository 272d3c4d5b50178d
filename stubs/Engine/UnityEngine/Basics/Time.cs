// Stand-in for the engine's Time (UnityEngine): frame and fixed-step timing.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Set by the frame loop (Engine.Frame): Advance at the start of each frame, BeginFixedStep and
    /// EndFixedStep around each fixed step. Inside a fixed step deltaTime is fixedDeltaTime and time is
    /// the fixed-step clock, as scripts expect in FixedUpdate.
    /// </summary>
    public static class Time
    {
        private static float _frameDeltaTime;
        private static float _frameTime;
        private static float _fixedTime;
        private static bool _inFixedStep;

        /// <summary>
        /// Seconds since the last frame (or the fixed step's length inside a fixed step).
        /// </summary>
        public static float deltaTime => _inFixedStep ? fixedDeltaTime : _frameDeltaTime;

        /// <summary>
        /// The length of a fixed step in seconds; 0.02 unless set.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = 0.02f;

        /// <summary>
        /// Seconds since the first frame began (the fixed-step clock inside a fixed step).
        /// </summary>
        public static float time => _inFixedStep ? _fixedTime : _frameTime;

        /// <summary>
        /// The number of frames begun so far.
        /// </summary>
        public static int frameCount { get; private set; }

        /// <summary>
        /// Set by the frame loop: a new frame of the given length begins.
        /// </summary>
        public static void Advance(float frameDeltaTime)
        {
            if (frameDeltaTime < 0f)
            {
                throw new ArgumentOutOfRangeException(nameof(frameDeltaTime), "A frame cannot go back in time.");
            }

            _frameDeltaTime = frameDeltaTime;
            _frameTime += frameDeltaTime;
            frameCount++;
        }

        /// <summary>
        /// Set by the frame loop: a fixed step begins and the fixed clock moves on by fixedDeltaTime.
        /// </summary>
        public static void BeginFixedStep()
        {
            _inFixedStep = true;
            _fixedTime += fixedDeltaTime;
        }

        /// <summary>
        /// Set by the frame loop: the fixed step is over and the frame's values apply again.
        /// </summary>
        public static void EndFixedStep()
        {
            _inFixedStep = false;
        }
    }
}
