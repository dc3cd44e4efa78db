// Stand-in for UnityEngine.Time: game time advanced by PlayerLoop.RunFrame, real time from a stopwatch.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch s_clock = Stopwatch.StartNew();
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)s_clock.Elapsed.TotalSeconds;
        static float s_fixedTime;

        /// Takes the next fixed step if fixed time, one fixedDeltaTime further, is still within this frame's time.
        internal static bool NextFixedStep()
        {
            if (s_fixedTime + fixedDeltaTime > time) return false;
            s_fixedTime += fixedDeltaTime;
            return true;
        }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }
}
