// Stand-in for Unity's UnityEngine.Random (not the real engine): a seeded pseudo-random source with Unity's ranges
// (float Range and value include both ends; int Range excludes max).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random();
        const int kSteps = 1 << 24;

        // a float in [0, 1], both ends included
        static float Next01() => s_Rng.Next(0, kSteps + 1) / (float)kSteps;

        public static float value => Next01();

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * Next01();

        // max is excluded; when max < min the range is (max, min]; when equal, min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive > minInclusive) return minInclusive + (int)(s_Rng.NextInt64((long)maxExclusive - minInclusive));
            if (maxExclusive < minInclusive) return minInclusive - (int)(s_Rng.NextInt64((long)minInclusive - maxExclusive));
            return minInclusive;
        }
    }
}
