// Stand-in for UnityEngine.Time: a virtual clock that EngineHost advances one frame at a time.
namespace UnityEngine
{
    public static class Time
    {
        internal static double now, unscaledNow, fixedNow, levelLoadAt;
        internal static float frameDelta, unscaledFrameDelta;
        internal static bool inFixedStep;
        static float _timeScale = 1f;

        public static float time => (float)(inFixedStep ? fixedNow : now);
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float unscaledTime => (float)unscaledNow;
        public static float unscaledDeltaTime => unscaledFrameDelta;
        /// <summary>
        /// Virtual unscaled clock here, not real elapsed time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)unscaledNow;
        public static float fixedTime => (float)fixedNow;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        /// <summary>
        /// Unity smooths this over recent frames; here it is the last scaled frame delta.
        /// </summary>
        public static float smoothDeltaTime => frameDelta;
        public static float timeSinceLevelLoad => (float)(now - levelLoadAt);
        public static int frameCount { get; internal set; }
        public static float timeScale
        {
            get => _timeScale;
            set => _timeScale = value < 0f ? 0f : value;
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledFrameDelta = dt;
            unscaledNow += dt;
            frameDelta = Mathf.Min(dt, maximumDeltaTime) * _timeScale;
            now += frameDelta;
        }

        internal static void Reset()
        {
            now = unscaledNow = fixedNow = levelLoadAt = 0;
            frameDelta = unscaledFrameDelta = 0f;
            inFixedStep = false;
            _timeScale = 1f;
            fixedDeltaTime = 0.02f;
            maximumDeltaTime = 1f / 3f;
            frameCount = 0;
        }
    }
}
