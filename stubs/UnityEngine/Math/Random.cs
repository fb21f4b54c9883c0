// Stand-in for Unity's UnityEngine.Random (no Unity here): a System.Random that InitState(seed) reseeds.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random mRandom = new System.Random();

        /// <summary>
        /// Same seed, other numbers than Unity.
        /// </summary>
        public static void InitState(int seed) { mRandom = new System.Random(seed); }

        // max is exclusive (returns min when max <= min)
        public static int Range(int min, int max) => max > min ? mRandom.Next(min, max) : min;

        // max is inclusive
        public static float Range(float min, float max) => min + (max - min) * value;

        public static float value => (float)(mRandom.Next(0, 16777217) / 16777216.0);
    }
}
