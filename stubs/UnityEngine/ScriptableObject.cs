// Stand-in for UnityEngine's ScriptableObject and ISerializationCallbackReceiver (not the real engine): data assets created in code.
using System;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public class ScriptableObject : Object
    {
        // A new instance with its serialized fields filled as the engine does, then Awake and OnEnable.
        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("Instance of " + type + " couldn't be created because it is not a ScriptableObject type.");
                return null;
            }
            var instance = (ScriptableObject)CreateBlank(type);
            FillSerializedFields(instance);
            EngineHost.SendMessageNow(instance, "Awake");
            EngineHost.SendMessageNow(instance, "OnEnable");
            return instance;
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }
    }
}
