// Stand-in for the engine's AnimationCurve (UnityEngine): a value that varies with an input along keyframes.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Keyframes kept in time order. Evaluate runs straight lines between neighbouring keys and holds
    /// the first and last keys' values outside them.
    /// </summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        private Keyframe[] _keys = Array.Empty<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        /// <summary>
        /// For Instantiate, which makes a blank copy and then fills in its serialized fields.
        /// </summary>
        private AnimationCurve()
            : this(Array.Empty<Keyframe>())
        {
        }

        /// <summary>
        /// A copy of the keys in time order; setting sorts a copy of the given keys.
        /// </summary>
        public Keyframe[] keys
        {
            get => (Keyframe[])_keys.Clone();
            set
            {
                Keyframe[] sorted = value == null ? Array.Empty<Keyframe>() : (Keyframe[])value.Clone();
                // A stable sort keeps keys of equal time in the order given.
                Keyframe[] ordered = new Keyframe[sorted.Length];
                int[] order = new int[sorted.Length];
                for (int i = 0; i < order.Length; i++)
                {
                    order[i] = i;
                }

                Array.Sort(order, (a, b) =>
                {
                    int byTime = sorted[a].time.CompareTo(sorted[b].time);
                    return byTime != 0 ? byTime : a.CompareTo(b);
                });
                for (int i = 0; i < order.Length; i++)
                {
                    ordered[i] = sorted[order[i]];
                }

                _keys = ordered;
            }
        }

        /// <summary>
        /// The curve's value at the time: 0 with no keys, the first or last key's value before or after
        /// them, and otherwise the straight line between the two keys around the time.
        /// </summary>
        public float Evaluate(float time)
        {
            if (_keys.Length == 0)
            {
                return 0f;
            }

            if (time <= _keys[0].time)
            {
                return _keys[0].value;
            }

            Keyframe last = _keys[_keys.Length - 1];
            if (time >= last.time)
            {
                return last.value;
            }

            for (int i = 1; i < _keys.Length; i++)
            {
                Keyframe right = _keys[i];
                if (time <= right.time)
                {
                    Keyframe left = _keys[i - 1];
                    float span = right.time - left.time;
                    if (span <= 0f)
                    {
                        return right.value;
                    }

                    float t = (time - left.time) / span;
                    return left.value + (right.value - left.value) * t;
                }
            }

            return last.value;
        }
    }
}
