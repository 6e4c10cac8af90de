// Stand-in for UnityEngine.Time: frame times advanced by Engine.Frame (scaled by timeScale; 0 pauses).
namespace UnityEngine
{
    public static class Time
    {
        internal static double m_Time, m_Unscaled, m_FixedTime;
        internal static float m_Delta, m_UnscaledDelta;
        internal static bool m_InFixed;
        static float m_TimeScale = 1f;

        public static float time => (float)(m_InFixed ? m_FixedTime : m_Time);
        public static float deltaTime => m_InFixed ? fixedDeltaTime : m_Delta;
        public static float unscaledDeltaTime => m_UnscaledDelta;
        public static float realtimeSinceStartup => (float)m_Unscaled;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }

        public static float timeScale
        {
            get { return m_TimeScale; }
            set { m_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void Reset()
        {
            m_Time = m_Unscaled = m_FixedTime = 0;
            m_Delta = m_UnscaledDelta = 0f;
            m_InFixed = false;
            m_TimeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
