// Stand-in for UnityEngine's Resources and TextAsset (not the real engine): assets the host registers by path, and
// text files shipped in a Resources folder beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class TextAsset : Object
    {
        private readonly byte[] _bytes;

        internal TextAsset(byte[] bytes)
        {
            _bytes = bytes;
        }

        /// <summary>
        /// Only text is offered here; Unity's TextAsset also has a bytes property.
        /// </summary>
        public string text
        {
            get
            {
                int skip = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(_bytes, skip, _bytes.Length - skip);
            }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public sealed class Resources
    {
        private static readonly Dictionary<string, Object> s_registry = new Dictionary<string, Object>();

        // A registered asset of that type, otherwise a file Resources/<path>.<any extension> as a TextAsset, kept as that
        // path's one asset from then on; null if neither.
        public static T Load<T>(string path) where T : Object
        {
            if (s_registry.TryGetValue(Normalize(path), out Object asset))
            {
                return asset as T;
            }
            // Files on disk only ever come back as a TextAsset here, whatever their extension.
            // Unity imports each file in a Resources folder as its own asset type, such as a
            // texture or a prefab.
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)))
            {
                TextAsset text = LoadText(path);
                if (text != null)
                {
                    Register(path, text);
                }
                return text as T;
            }
            return null;
        }

        private static TextAsset LoadText(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", Normalize(path));
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            if (File.Exists(full))
            {
                return ReadText(full, Path.GetFileNameWithoutExtension(full));
            }
            string fileName = Path.GetFileName(full);
            foreach (string file in Directory.GetFiles(dir, fileName + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(file) == fileName && !file.EndsWith(".meta", StringComparison.Ordinal))
                {
                    return ReadText(file, fileName);
                }
            }
            return null;
        }

        private static TextAsset ReadText(string file, string name)
        {
            var asset = new TextAsset(File.ReadAllBytes(file));
            asset.name = name;
            return asset;
        }

        private static string Normalize(string path)
        {
            return path.Replace('\\', '/').Trim('/');
        }

        internal static void Register(string path, Object asset)
        {
            s_registry[Normalize(path)] = asset;
        }

        internal static void Reset()
        {
            s_registry.Clear();
        }
    }
}
