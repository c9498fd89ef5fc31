// Stands in for the engine's Random: one static, seeded xorshift128 generator, so runs repeat.
namespace UnityEngine
{
    public static class Random
    {
        static uint s0, s1, s2, s3;

        /// <summary>
        /// Starts from seed 1 unless InitState is called, so sequences repeat between runs; the
        /// engine seeds itself anew at startup.
        /// </summary>
        static Random() { InitState(1); }

        public static void InitState(int seed)
        {
            s0 = (uint)seed;
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
        }

        static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1; s1 = s2; s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        // 0..1, both ends included
        public static float value => (Next() & 0x7FFFFFu) / (float)0x7FFFFF;

        public static float Range(float min, float max) => min + (max - min) * value;

        // max excluded
        public static int Range(int min, int max) => max > min ? min + (int)(Next() % (uint)(max - min)) : min;

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = value * 2f * Mathf.PI, r = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * r, Mathf.Sin(angle) * r);
            }
        }

        // hue, saturation and value each in 0..1, alpha 1
        public static Color ColorHSV()
        {
            float h = value * 6f, s = value, v = value;
            int i = Mathf.FloorToInt(h) % 6;
            float f = h - Mathf.Floor(h), p = v * (1 - s), q = v * (1 - s * f), t = v * (1 - s * (1 - f));
            switch (i)
            {
                case 0: return new Color(v, t, p);
                case 1: return new Color(q, v, p);
                case 2: return new Color(p, v, t);
                case 3: return new Color(p, q, v);
                case 4: return new Color(t, p, v);
                default: return new Color(v, p, q);
            }
        }
    }
}
