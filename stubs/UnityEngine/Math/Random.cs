// Stand-in for the Unity engine (UnityEngine.Random): pseudo-random numbers.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random();

        // max exclusive; returns min when the range is empty, as Unity does
        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive > minInclusive ? generator.Next(minInclusive, maxExclusive) : minInclusive;

        // both ends inclusive
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * value;

        public static float value => (float)(generator.Next(0, int.MaxValue) / (double)(int.MaxValue - 1));
    }
}
