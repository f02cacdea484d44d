// Stand-in for UnityEngine's QualitySettings (not the real engine): the values are only kept.
namespace UnityEngine
{
    public sealed class QualitySettings
    {
        public static int antiAliasing { get; set; }
        public static float lodBias { get; set; } = 1f;
        public static int masterTextureLimit { get; set; }
    }
}
