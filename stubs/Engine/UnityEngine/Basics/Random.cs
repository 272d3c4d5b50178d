// Stand-in for the engine's Random (UnityEngine).
namespace UnityEngine
{
    /// <summary>
    /// Random numbers from the shared, thread-safe generator of .NET.
    /// </summary>
    public static class Random
    {
        /// <summary>
        /// A float from 0 to 1.
        /// </summary>
        public static float value => (float)System.Random.Shared.NextDouble();

        /// <summary>
        /// An int from minInclusive up to, not including, maxExclusive; min itself when the two are equal.
        /// With the bounds reversed the range runs the other way: above maxExclusive, up to minInclusive.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive)
            {
                return minInclusive;
            }

            if (minInclusive < maxExclusive)
            {
                return System.Random.Shared.Next(minInclusive, maxExclusive);
            }

            return System.Random.Shared.Next(maxExclusive + 1, minInclusive + 1);
        }

        /// <summary>
        /// A float between the two bounds, both included.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }
    }
}
