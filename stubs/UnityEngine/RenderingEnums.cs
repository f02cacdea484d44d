// Stand-in for UnityEngine's rendering enums (not the real engine): CameraClearFlags, DepthTextureMode, FilterMode, RenderTextureFormat, RenderTextureReadWrite, TextureFormat.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2
    }

    [Flags]
    public enum DepthTextureMode
    {
        None = 0
    }

    public enum FilterMode
    {
        Bilinear = 1
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Default = 7
    }

    public enum RenderTextureReadWrite
    {
        Default = 0,
        Linear = 1
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }
}
