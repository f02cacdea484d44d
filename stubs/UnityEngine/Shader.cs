// Stand-in for UnityEngine's Shader (not the real engine): a named handle with stable property ids and a global property/keyword store; nothing is compiled or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> _byName = new Dictionary<string, Shader>();
        private static readonly PropertyStore _globals = new PropertyStore();
        private static readonly HashSet<string> _globalKeywords = new HashSet<string>();

        public static int globalMaximumLOD { get; set; } = int.MaxValue;

        private Shader(string shaderName)
        {
            name = shaderName;
        }

        // Any name finds a shader: the same object for the same name.
        public static Shader Find(string name)
        {
            if (name == null)
                return null;
            if (!_byName.TryGetValue(name, out Shader shader) || shader == null)
                _byName[name] = shader = new Shader(name);
            return shader;
        }

        // A fixed hash of the name, so ids stay the same for the whole run (and across resets).
        public static int PropertyToID(string name) => StableHash(name);

        internal static int StableHash(string text)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in text ?? "")
                    hash = (hash ^ c) * 16777619;
                return (int)hash;
            }
        }

        public static void EnableKeyword(string keyword) => _globalKeywords.Add(keyword);
        public static void DisableKeyword(string keyword) => _globalKeywords.Remove(keyword);

        public static void SetGlobalFloat(int nameID, float value) => _globals.Set(nameID, value);
        public static void SetGlobalColor(int nameID, Color value) => _globals.Set(nameID, value);
        public static void SetGlobalVector(int nameID, Vector4 value) => _globals.Set(nameID, value);
        public static void SetGlobalMatrix(int nameID, Matrix4x4 value) => _globals.Set(nameID, value);
        public static void SetGlobalTexture(int nameID, Texture value) => _globals.Set(nameID, value);

        internal static void ResetGlobals()
        {
            _globals.Clear();
            _globalKeywords.Clear();
            globalMaximumLOD = int.MaxValue;
        }
    }
}
