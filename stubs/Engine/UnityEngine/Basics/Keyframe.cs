// Stand-in for the engine's Keyframe (UnityEngine): one point of an AnimationCurve.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }

        public float time;

        public float value;
    }
}
