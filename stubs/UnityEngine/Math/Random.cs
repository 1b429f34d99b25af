// Stand-in for UnityEngine's Random (seeded System.Random so runs repeat, written from the callers).
namespace UnityEngine
{
    public static class Random
    {
        const int DefaultSeed = 12345;
        static System.Random s_Rng = new System.Random(DefaultSeed);

        // Host only: reseed (the --seed option).
        internal static void Internal_Seed(int seed) { s_Rng = new System.Random(seed); }

        // In [0, 1], both ends included.
        public static float value { get { return s_Rng.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }

        // In [min, max], both ends included.
        public static float Range(float min, float max) { return min + (max - min) * value; }

        // In [min, max): the maximum is excluded; min when max <= min.
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return s_Rng.Next(min, max);
        }
    }
}
