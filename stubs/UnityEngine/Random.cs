// Stand-in for the Unity engine: Random, deterministic (seed 0 at start).
namespace UnityEngine
{
    public static class Random
    {
        private static int s_Seed;
        private static System.Random s_Rng = new System.Random(0);

        public static int seed
        {
            get { return s_Seed; }
            set { s_Seed = value; s_Rng = new System.Random(value); }
        }

        // Multiples of 2^-24 from 0 to 1, both ends included.
        public static float value { get { return s_Rng.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return s_Rng.Next(min, max);
        }
    }
}
