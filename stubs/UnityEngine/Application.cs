// Stand-in for UnityEngine's Application and RuntimePlatform (not the real engine): the game is always playing, on Android.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11
    }

    public sealed class Application
    {
        public static bool isPlaying
        {
            get { return true; }
        }

        internal const RuntimePlatform DefaultPlatform = RuntimePlatform.Android;
        internal static RuntimePlatform s_platform = DefaultPlatform;

        public static RuntimePlatform platform
        {
            get { return s_platform; }
        }
    }
}
