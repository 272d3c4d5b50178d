// Stand-in for the engine's Random (UnityEngine).
namespace UnityEngine
{
    public static class Random
    {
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
    }
}
