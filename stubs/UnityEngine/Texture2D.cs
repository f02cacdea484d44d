// Stand-in for UnityEngine's Texture2D (not the real engine): a pixel array that can be written, read and filled from the active RenderTexture; nothing is uploaded.
namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        public TextureFormat format { get; private set; }

        // How often Apply was called (the upload point of the real engine).
        public int appliedCount { get; private set; }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Resize(width, height);
            format = textureFormat;
        }

        public void Apply() => appliedCount++;

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
                Pixels[y * width + x] = color;
        }

        public Color GetPixel(int x, int y)
        {
            // Clamped, as for a clamp-wrapped texture.
            x = System.Math.Max(0, System.Math.Min(width - 1, x));
            y = System.Math.Max(0, System.Math.Min(height - 1, y));
            return width == 0 || height == 0 ? default(Color) : Pixels[y * width + x];
        }

        // The block is blockWidth x blockHeight, row by row from the bottom; it must lie inside the texture.
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (x < 0 || y < 0 || x + blockWidth > width || y + blockHeight > height || colors.Length < blockWidth * blockHeight)
                throw new System.ArgumentException("SetPixels: the block does not fit the texture or the colour array is too small.");
            Color[] pixels = Pixels;
            for (int row = 0; row < blockHeight; row++)
                System.Array.Copy(colors, row * blockWidth, pixels, (y + row) * width + x, blockWidth);
        }

        // Copies the source rectangle of the active RenderTexture (the screen, all black, when none is
        // active) to (destX, destY); parts outside either picture are skipped.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            int sx = (int)source.x, sy = (int)source.y;
            for (int row = 0; row < (int)source.height; row++)
            {
                for (int col = 0; col < (int)source.width; col++)
                {
                    int tx = destX + col, ty = destY + row;
                    if (tx < 0 || ty < 0 || tx >= width || ty >= height)
                        continue;
                    Color c = new Color(0f, 0f, 0f, 1f);
                    if (from != null)
                    {
                        int fx = sx + col, fy = sy + row;
                        if (fx < 0 || fy < 0 || fx >= from.width || fy >= from.height)
                            continue;
                        c = from.Pixels[fy * from.width + fx];
                    }
                    Pixels[ty * width + tx] = c;
                }
            }
        }
    }
}
