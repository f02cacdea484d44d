// Stand-in for UnityEngine's RenderTexture (not the real engine): a texture cameras "render" into (only clears reach it) and ReadPixels reads from.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        // The target ReadPixels and GL.Clear use; null is the screen.
        public static RenderTexture active { get; set; }

        public int depth { get; set; }

        public RenderTextureFormat format { get; set; }

        public RenderTextureReadWrite readWrite { get; set; }

        public bool useMipMap { get; set; }

        // The colour of the last clear (GL.Clear or a camera render), if any.
        public Color? lastClearColor { get; private set; }

        public RenderTexture(int width, int height, int depth)
            : this(width, height, depth, RenderTextureFormat.Default, RenderTextureReadWrite.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            Resize(width, height);
            this.depth = depth;
            this.format = format;
            this.readWrite = readWrite;
        }

        internal void Clear(Color color)
        {
            Fill(color);
            lastClearColor = color;
        }
    }
}
