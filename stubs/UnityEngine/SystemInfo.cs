// Stand-in for UnityEngine's SystemInfo (not the real engine): device capabilities, settable by the host.
namespace UnityEngine
{
    public sealed class SystemInfo
    {
        public static bool supportsRenderTextures { get; set; } = true;
    }
}
