// Stand-in for UnityEngine's ImageConversion (not the real engine): LoadImage takes the picture size from PNG bytes; the pixels are not decoded.
namespace UnityEngine
{
    public static class ImageConversion
    {
        private static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        // Reads width and height from the PNG header (IHDR) and resizes the texture to them; false (and
        // the texture unchanged) for anything that is not a PNG.
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            if (data == null || data.Length < 24)
                return false;
            for (int i = 0; i < PngSignature.Length; i++)
            {
                if (data[i] != PngSignature[i])
                    return false;
            }
            if (data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R')
                return false;
            int width = ReadBigEndian(data, 16);
            int height = ReadBigEndian(data, 20);
            if (width <= 0 || height <= 0)
                return false;
            tex.Resize(width, height);
            return true;
        }

        private static int ReadBigEndian(byte[] data, int offset)
        {
            return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
        }
    }
}
