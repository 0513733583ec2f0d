// Stand-in for UnityEngine.Time (Unity can't be had here): a fixed step of 1/60 s a frame, advanced by the frame loop.
namespace UnityEngine
{
    public sealed class Time
    {
        const float Step = 1f / 60f;

        public static float deltaTime { get { return Step; } }
        public static float time { get { return frameCount > 1 ? (frameCount - 1) * Step : 0f; } }
        public static float timeSinceLevelLoad { get { return time; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        // At the start of each frame: the first frame is frame 1 at time 0.
        internal static void Advance() { frameCount++; }

        internal static void Reset()
        {
            frameCount = 0;
            fixedDeltaTime = 0.02f;
        }
    }
}
