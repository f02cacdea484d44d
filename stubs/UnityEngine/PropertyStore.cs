// Stand-in helper (not the real engine): the value store behind Material, MaterialPropertyBlock and Shader globals.
using System.Collections.Generic;

namespace UnityEngine
{
    // Values kept by property id (Shader.PropertyToID), whatever their type. [Serializable] so that
    // Instantiate copies it rather than sharing it.
    [System.Serializable]
    internal sealed class PropertyStore
    {
        private readonly Dictionary<int, object> _values = new Dictionary<int, object>();

        public int Count => _values.Count;

        public void Set(int id, object value) => _values[id] = value;

        public bool Has(int id) => _values.ContainsKey(id);

        public T Get<T>(int id) => _values.TryGetValue(id, out object v) && v is T t ? t : default(T);

        public void Clear() => _values.Clear();

        public void CopyFrom(PropertyStore other)
        {
            foreach (var pair in other._values)
                _values[pair.Key] = pair.Value;
        }
    }
}
