// Stand-in for Unity's UnityEngine.Random (not the real engine): a seeded pseudo-random source with Unity's ranges
// (float Range includes both ends).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random();
        const int kSteps = 1 << 24;

        // a float in [0, 1], both ends included
        static float Next01() => s_Rng.Next(0, kSteps + 1) / (float)kSteps;

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * Next01();
    }
}
