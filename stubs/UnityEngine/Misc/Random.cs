// Stand-in for UnityEngine.Random (Unity engine): float ranges include both ends, int ranges exclude the maximum.
namespace UnityEngine
{
    public partial class Random
    {
        static readonly System.Random rng = new System.Random();

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * (float)(rng.Next(0, 16777217) / 16777216.0);
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive == minInclusive)
            {
                return minInclusive;
            }
            return maxExclusive > minInclusive ? rng.Next(minInclusive, maxExclusive) : rng.Next(maxExclusive + 1, minInclusive + 1);
        }
    }
}
