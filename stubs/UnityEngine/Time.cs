// Stand-in for UnityEngine.Time: the frame clock, advanced by Engine.Frame on real time.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();

        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// Mirrors time here; Unity steps fixedTime by fixedDeltaTime.
        /// </summary>
        public static float fixedTime => time;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        internal static void Advance()
        {
            float now = realtimeSinceStartup;
            unscaledDeltaTime = now - unscaledTime;
            unscaledTime = now;
            deltaTime = unscaledDeltaTime * timeScale;
            time += deltaTime;
            frameCount++;
        }
    }
}
