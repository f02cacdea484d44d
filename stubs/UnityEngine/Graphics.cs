// Stand-in for UnityEngine's Graphics and GL (not the real engine): no shader runs; a blit copies the pixels as they are (and is counted), a clear fills the target.
namespace UnityEngine
{
    public sealed class Graphics
    {
        // How many blits were asked for, and the material of the last one.
        public static int blitCount { get; internal set; }
        public static Material lastBlitMaterial { get; internal set; }

        // The material's pass is not run: dest (null = the screen, which keeps nothing) gets the source's
        // pixels, scaled to its size by taking the nearest one.
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
            blitCount++;
            lastBlitMaterial = mat;
            if (dest == null || source == null || source.width == 0 || source.height == 0)
                return;
            Color[] from = source.Pixels, to = dest.Pixels;
            for (int y = 0; y < dest.height; y++)
            {
                for (int x = 0; x < dest.width; x++)
                    to[y * dest.width + x] = from[y * source.height / dest.height * source.width + x * source.width / dest.width];
            }
        }
    }

    public sealed class GL
    {
        // Fills the active RenderTexture with the colour (the screen keeps nothing).
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f)
        {
            if (clearColor && RenderTexture.active != null)
                RenderTexture.active.Clear(backgroundColor);
        }
    }
}
