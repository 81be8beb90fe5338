// Stand-in for Unity: Random, backed by System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        // Called by StubHost.Reset: a fixed seed so each run starts from the same sequence.
        internal static void ResetState() { rng = new System.Random(0); }

        // In [0, 1], both ends included as in Unity.
        public static float value => rng.Next(0, 16777217) / 16777216f;
        public static float Range(float min, float max) => min + (max - min) * value;
        // max is excluded; when max <= min Unity gives min.
        public static int Range(int min, int max) => min < max ? rng.Next(min, max) : min;

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    Vector2 p = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }
    }
}
