// Stand-in for UnityEngine's MaterialPropertyBlock (not the real engine): per-renderer property overrides kept by id.
namespace UnityEngine
{
    public sealed class MaterialPropertyBlock
    {
        private readonly PropertyStore _properties = new PropertyStore();

        public bool isEmpty => _properties.Count == 0;

        public void Clear() => _properties.Clear();

        internal void CopyFrom(MaterialPropertyBlock source)
        {
            _properties.Clear();
            if (source != null)
                _properties.CopyFrom(source._properties);
        }

        public void SetFloat(int nameID, float value) => _properties.Set(nameID, value);
        public void SetColor(int nameID, Color value) => _properties.Set(nameID, value);
        public void SetVector(int nameID, Vector4 value) => _properties.Set(nameID, value);
        public void SetMatrix(int nameID, Matrix4x4 value) => _properties.Set(nameID, value);
        public void SetTexture(int nameID, Texture value) => _properties.Set(nameID, value);

        public float GetFloat(int nameID) => _properties.Get<float>(nameID);
        public Color GetColor(int nameID) => _properties.Get<Color>(nameID);
    }
}
