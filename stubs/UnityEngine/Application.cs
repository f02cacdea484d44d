// Stand-in for UnityEngine's Application and RuntimePlatform (not the real engine): the game is always playing, on Android unless the host picks another platform.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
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
