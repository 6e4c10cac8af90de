// Stand-in for UnityEngine.Random: a seedable pseudo-random generator (fresh seed at Engine.Reset).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();
        static int currentSeed;

        internal static void ResetState() { InitState(Environment.TickCount); }

        /// <summary>
        /// A seed gives other numbers than in Unity, since System.Random, not Unity's generator,
        /// makes them.
        /// </summary>
        public static void InitState(int seed) { currentSeed = seed; rng = new System.Random(seed); }

        public static int seed
        {
            get { return currentSeed; }
            set { InitState(value); }
        }

        // 0..1 inclusive.
        public static float value => (float)(rng.Next(0, 16777217) / 16777216.0);

        public static float Range(float min, float max) => min + (max - min) * value;
        // max exclusive; min when max <= min.
        public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f);
                return v;
            }
        }

    }
}
