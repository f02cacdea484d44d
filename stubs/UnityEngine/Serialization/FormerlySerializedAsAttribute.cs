// Stand-in for UnityEngine.Serialization.FormerlySerializedAsAttribute (not the real engine): the old name a field was saved under.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        private readonly string _oldName;

        public FormerlySerializedAsAttribute(string oldName) { _oldName = oldName; }

        public string oldName { get { return _oldName; } }
    }
}
