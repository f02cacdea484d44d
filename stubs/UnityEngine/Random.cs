// Stand-in for UnityEngine's Random (not the real engine): seeded pseudo-random numbers; InitState makes runs repeatable.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _random = new System.Random();

        public static void InitState(int seed) { _random = new System.Random(seed); }

        // In [0, 1], both ends included.
        public static float value { get { return (float)(_random.Next(0, 16777217) / 16777216.0); } }

        // Float range: both ends included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // Int range: max excluded; an empty or reversed range gives min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
                return minInclusive;
            return _random.Next(minInclusive, maxExclusive);
        }
    }
}
