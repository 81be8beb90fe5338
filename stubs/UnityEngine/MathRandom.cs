// Stand-in for Unity: Random, backed by System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();
        static int currentSeed;

        // Called by StubHost.Reset: a fixed seed so each run starts from the same sequence.
        internal static void ResetState() { InitState(0); }

        public static void InitState(int seed) { currentSeed = seed; rng = new System.Random(seed); }
        public static int seed { get => currentSeed; set => InitState(value); }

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
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }
        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = insideUnitSphere;
                    if (p.sqrMagnitude > 1e-6f) return p.normalized;
                }
            }
        }
        public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
    }
}
