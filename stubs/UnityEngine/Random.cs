// Stand-in for UnityEngine.Random (Unity engine): a seeded generator with Unity's ranges (int max exclusive,
// float max inclusive).

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_random = new System.Random();

        public static float value => (float)s_random.NextDouble();

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)s_random.NextDouble() * (maxInclusive - minInclusive);
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive >= maxExclusive) return minInclusive;
            return s_random.Next(minInclusive, maxExclusive);
        }

    }
}
