using System;
using System.Globalization;
using UnityEngine;

namespace RENNOTIA.Dynamics
{
    /// <summary>
    /// A serializable variant value: the value type is chosen in the inspector and the value is
    /// stored as invariant text.
    /// </summary>
    [Serializable]
    public class DynamicValue
    {
        [SerializeField, DynamicType] private string _typeName;
        [SerializeField] private string _text;

        public Type ValueType => string.IsNullOrEmpty(_typeName) ? null : Type.GetType(_typeName);

        public object Value => ValueType == null ? null : Convert.ChangeType(_text, ValueType, CultureInfo.InvariantCulture);
    }
}
