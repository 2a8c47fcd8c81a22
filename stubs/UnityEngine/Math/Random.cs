// Stand-in for UnityEngine (Unity engine maths).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }

        // 0 to 1, both ends included.
        public static float value { get { return (float)(rng.Next() / (double)(int.MaxValue - 1)); } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        // min included, max excluded; min when they are equal; (max, min] when max < min.
        public static int Range(int min, int max)
        {
            if (min < max) return (int)(min + rng.NextInt64((long)max - min));
            if (min > max) return (int)(min - rng.NextInt64((long)min - max));
            return min;
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                Vector3 v;
                do { v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); }
                while (v.sqrMagnitude > 1f || v.sqrMagnitude < 1e-6f);
                return v.normalized;
            }
        }
    }
}
