// Stand-in for UnityEngine's Time (not the real engine): the clock the host advances frame by frame.
namespace UnityEngine
{
    public sealed class Time
    {
        internal static double s_time;
        internal static float s_deltaTime;
        internal static int s_frameCount;

        public static float time
        {
            get { return (float)s_time; }
        }

        public static float deltaTime
        {
            get { return s_deltaTime; }
        }

        internal static void Advance(float deltaTime)
        {
            s_frameCount++;
            s_deltaTime = deltaTime;
            s_time += deltaTime;
        }

        internal static void Reset()
        {
            s_time = 0;
            s_deltaTime = 0f;
            s_frameCount = 0;
        }
    }
}
