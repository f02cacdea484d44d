// Stand-in for UnityEngine's Material (not the real engine): a shader plus property values (by name or id) and keywords; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private const string MainColor = "_Color";

        private readonly PropertyStore _properties = new PropertyStore();
        private readonly HashSet<string> _keywords = new HashSet<string>();

        public Shader shader { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        // A copy of the source: shader, name, values and keywords.
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public Color color
        {
            get { return GetColor(MainColor); }
            set { SetColor(MainColor, value); }
        }

        public void CopyPropertiesFromMaterial(Material source)
        {
            _properties.CopyFrom(source._properties);
            _keywords.Clear();
            _keywords.UnionWith(source._keywords);
        }

        /// <summary>
        /// True only for properties set on this material, while Unity checks whether the shader
        /// declares the property.
        /// </summary>
        public bool HasProperty(int nameID) => _properties.Has(nameID);
        public bool HasProperty(string name) => HasProperty(Shader.PropertyToID(name));

        public void EnableKeyword(string keyword) => _keywords.Add(keyword);
        public void DisableKeyword(string keyword) => _keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => _keywords.Contains(keyword);

        public void SetFloat(int nameID, float value) => _properties.Set(nameID, value);
        public void SetColor(int nameID, Color value) => _properties.Set(nameID, value);
        public void SetVector(int nameID, Vector4 value) => _properties.Set(nameID, value);
        public void SetMatrix(int nameID, Matrix4x4 matrix) => _properties.Set(nameID, matrix);
        public void SetTexture(int nameID, Texture value) => _properties.Set(nameID, value);

        public float GetFloat(int nameID) => _properties.Get<float>(nameID);
        public Color GetColor(int nameID) => _properties.Get<Color>(nameID);
        public Vector4 GetVector(int nameID) => _properties.Get<Vector4>(nameID);
        public Matrix4x4 GetMatrix(int nameID) => _properties.Get<Matrix4x4>(nameID);
        public Texture GetTexture(int nameID) => _properties.Get<Texture>(nameID);

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);

        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Vector4 GetVector(string name) => GetVector(Shader.PropertyToID(name));
        public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));
    }
}
