// Engine stand-in: seedable pseudo-random numbers (Random), deterministic for a given seed (xorshift128).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static uint s0, s1, s2, s3;

        static Random() { InitState(Environment.TickCount ^ (int)DateTime.Now.Ticks); }

        public static void InitState(int seed)
        {
            s0 = (uint)seed;
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
            // Warm up so that nearby seeds give unrelated first values.
            for (int i = 0; i < 16; i++) NextUInt();
        }

        static uint NextUInt()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1;
            s1 = s2;
            s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        // Uniform in [0, 1], both ends included.
        public static float value => (NextUInt() & 0x7FFFFFu) / 8388607f;

        // Float range: both ends included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = value;
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        // Int range: max is excluded; returns min when min == max; when max < min the result is in (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
            {
                ulong span = (ulong)((long)maxExclusive - minInclusive);
                return (int)(minInclusive + (long)(NextUInt() % span));
            }
            if (minInclusive > maxExclusive)
            {
                ulong span = (ulong)((long)minInclusive - maxExclusive);
                return (int)(minInclusive - (long)(NextUInt() % span));
            }
            return minInclusive;
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(value * 2f - 1f, value * 2f - 1f, value * 2f - 1f);
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    Vector2 p = new Vector2(value * 2f - 1f, value * 2f - 1f);
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }
    }
}
