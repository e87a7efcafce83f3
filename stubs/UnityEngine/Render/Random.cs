// Stand-in for Unity's UnityEngine.Random (no Unity here): a seedable generator over System.Random.

namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_rng = new System.Random();

        /// Restarts the sequence from a seed, so runs can be repeated.
        public static void InitState(int seed) { s_rng = new System.Random(seed); }

        /// 0..1, both ends included.
        public static float value => (float)(s_rng.Next(0, (1 << 24) + 1) / (double)(1 << 24));

        /// min..max, both ends included.
        public static float Range(float min, float max) => min + (max - min) * value;

        /// min up to but not including max; min when they are equal.
        public static int Range(int min, int max)
        {
            if (max > min) return s_rng.Next(min, max);
            if (max < min) return min - s_rng.Next(0, min - max);
            return min;
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }
    }
}
