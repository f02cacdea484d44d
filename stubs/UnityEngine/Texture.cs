// Stand-in for UnityEngine's Texture (not the real engine): a size and a plain pixel array, bottom row first.
namespace UnityEngine
{
    public class Texture : Object
    {
        private int _width;
        private int _height;
        // Allocated on first use; row y starts at y * width.
        private Color[] _pixels;

        public virtual int width
        {
            get { return _width; }
            set { Resize(value, _height); }
        }

        public virtual int height
        {
            get { return _height; }
            set { Resize(_width, value); }
        }

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        // Drops the pixels when the size changes.
        internal void Resize(int newWidth, int newHeight)
        {
            if (newWidth != _width || newHeight != _height)
                _pixels = null;
            _width = newWidth;
            _height = newHeight;
        }

        internal Color[] Pixels
        {
            get { return _pixels ?? (_pixels = new Color[_width * _height]); }
        }

        internal void Fill(Color color)
        {
            Color[] pixels = Pixels;
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = color;
        }
    }
}
