// Stand-in for the Unity engine: Random, on System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random s_Random = new System.Random();

        public static float value
        {
            // NextDouble never returns 1, so value and the float Range never reach their upper
            // end, unlike Unity, whose value includes 1.0.
            get { lock (s_Random) return (float)s_Random.NextDouble(); }
        }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            lock (s_Random) return s_Random.Next(min, max);
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(value * 2f - 1f, value * 2f - 1f, value * 2f - 1f);
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }
    }
}
