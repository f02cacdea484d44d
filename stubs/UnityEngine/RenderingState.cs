// Stand-in helper (not the real engine): puts the rendering, AR and pathfinding stand-ins' statics back to their start values (called by EngineHost.Reset).
namespace UnityEngine
{
    internal static class RenderingState
    {
        internal static void Reset()
        {
            Screen.SetResolution(1920, 1080, true);
            RenderTexture.active = null;
            SystemInfo.supportsRenderTextures = true;
            Shader.ResetGlobals();
            Gizmos.color = new Color(1f, 1f, 1f, 1f);
            QualitySettings.antiAliasing = 0;
            QualitySettings.lodBias = 1f;
            QualitySettings.masterTextureLimit = 0;
            Graphics.blitCount = 0;
            Graphics.lastBlitMaterial = null;
            GoogleARCore.Session.HostPlanes.Clear();
            AstarPath.active = null;
        }
    }
}
