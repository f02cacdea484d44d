// Stand-in for UnityEngine's Object (not the real engine): identity, the destroyed-equals-null rule, Destroy, Instantiate, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextId;

        [NonSerialized] internal int _instanceId = ++s_nextId;
        [NonSerialized] internal bool _destroyed;
        [NonSerialized] internal bool _destroyQueued;
        [NonSerialized] private string _name = "";

        // Every object made so far (weakly), so EngineHost.Reset can make all of them equal null.
        internal static readonly List<WeakReference<Object>> s_all = new List<WeakReference<Object>>();

        public Object()
        {
            s_all.Add(new WeakReference<Object>(this));
        }

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return _instanceId;
        }

        public override string ToString()
        {
            return _destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o._destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        // Destroy happens at the end of the current frame (EngineHost.Frame); until then the object still exists.
        public static void Destroy(Object obj)
        {
            if (IsNull(obj) || obj._destroyQueued)
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
                return;
            }
            obj._destroyQueued = true;
            EngineHost.QueueDestroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
                return;
            }
            EngineHost.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go))
            {
                return;
            }
            Transform root = go.transform;
            while (root.parent != null)
            {
                root = root.parent;
            }
            root.gameObject._sceneHandle = SceneManagement.SceneManager.DontDestroyHandle;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in EngineHost.AllGameObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T found)
                {
                    return found;
                }
                foreach (Component c in go._components)
                {
                    if (c is T t && !c._destroyed)
                    {
                        return t;
                    }
                }
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, true, position, rotation);
        }

        #region Cloning

        private static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                // An asset (ScriptableObject, material, ...): a field copy of it.
                (original as ISerializationCallbackReceiver)?.OnBeforeSerialize();
                var assetMap = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                Object copy = (Object)CreateBlank(original.GetType());
                assetMap[original] = copy;
                CopyFields(original, copy, original.GetType(), assetMap);
                copy.name = original.name + "(Clone)";
                if (copy is ISerializationCallbackReceiver receiver)
                {
                    receiver.OnAfterDeserialize();
                }
                if (copy is ScriptableObject)
                {
                    EngineHost.SendMessageNow(copy, "Awake");
                    EngineHost.SendMessageNow(copy, "OnEnable");
                }
                return copy;
            }

            // First pass: the new GameObjects and components, mapped from the originals.
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var order = new List<GameObject>();
            GameObject rootCopy = CloneTree(sourceGo.transform, map, order);
            rootCopy.name = sourceGo.name + "(Clone)";

            // Second pass: field values, with references into the copied tree remapped.
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component source && !(pair.Key is Transform))
                {
                    (source as ISerializationCallbackReceiver)?.OnBeforeSerialize();
                    CopyFields(source, pair.Value, source.GetType(), map);
                }
            }

            Transform t = rootCopy.transform;
            if (placed)
            {
                t._localPosition = position;
                t._localRotation = rotation;
            }
            else
            {
                t._localPosition = sourceGo.transform.position;
                t._localRotation = sourceGo.transform.rotation;
            }
            if (parent != null)
            {
                if (placed)
                {
                    t.SetParentQuiet(parent, true);
                }
                else
                {
                    t._localPosition = sourceGo.transform.localPosition;
                    t._localRotation = sourceGo.transform.localRotation;
                    t.SetParentQuiet(parent, false);
                }
            }

            foreach (GameObject go in order)
            {
                foreach (Component c in go._components)
                {
                    if (c is ISerializationCallbackReceiver receiver)
                    {
                        receiver.OnAfterDeserialize();
                    }
                }
            }
            foreach (GameObject go in order)
            {
                go._constructing = false;
            }
            // The copy wakes like any new object (if it is active).
            rootCopy.RefreshActivation(false);
            return (Object)map[original];
        }

        private static GameObject CloneTree(Transform source, Dictionary<object, object> map, List<GameObject> order)
        {
            GameObject src = source.gameObject;
            var copy = new GameObject(src.name, source is RectTransform, true);
            order.Add(copy);
            copy._activeSelf = src._activeSelf;
            copy.layer = src.layer;
            copy.tag = src.tag;
            map[src] = copy;
            Transform ct = copy.transform;
            ct._localPosition = source._localPosition;
            ct._localRotation = source._localRotation;
            ct._localScale = source._localScale;
            if (source is RectTransform rs)
            {
                ((RectTransform)ct).CopyFrom(rs);
            }
            map[source] = ct;
            foreach (Component c in src._components)
            {
                if (c is Transform || c._destroyed)
                {
                    continue;
                }
                var cc = (Component)CreateBlank(c.GetType());
                cc._gameObject = copy;
                copy._components.Add(cc);
                if (c is Behaviour b)
                {
                    ((Behaviour)cc)._enabled = b._enabled;
                }
                map[c] = cc;
                EngineHost.Register(cc);
            }
            foreach (Transform child in source._children)
            {
                GameObject childCopy = CloneTree(child, map, order);
                childCopy.transform._parent = ct;
                ct._children.Add(childCopy.transform);
            }
            return copy;
        }

        // A new instance with its field initializers run (as the engine does before it writes the copied values).
        internal static object CreateBlank(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        private static void CopyFields(object source, object target, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour))
                {
                    break;
                }
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly && !engineType || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    if (!engineType && !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    {
                        continue;
                    }
                    if (!engineType && !IsSerializable(f.FieldType))
                    {
                        continue;
                    }
                    f.SetValue(target, CopyValue(f.GetValue(source), map));
                }
            }
        }

        // Fills null serialized fields as the engine's serializer leaves them: "" for strings, empty arrays and lists,
        // new instances of plain [Serializable] classes (such as UnityEvent); object references stay null.
        internal static void FillSerializedFields(object target)
        {
            Fill(target, target.GetType(), 0);
        }

        private static void Fill(object target, Type type, int depth)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (f.IsNotSerialized || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        || typeof(Object).IsAssignableFrom(ft) || !IsSerializable(ft) || f.GetValue(target) != null)
                    {
                        continue;
                    }
                    if (ft == typeof(string))
                    {
                        f.SetValue(target, "");
                    }
                    else if (ft.IsArray)
                    {
                        f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        f.SetValue(target, Activator.CreateInstance(ft));
                    }
                    else if (ft.IsClass && depth < 7)
                    {
                        object value = CreateBlank(ft);
                        Fill(value, ft, depth + 1);
                        f.SetValue(target, value);
                    }
                }
            }
        }

        private static bool IsSerializable(Type type)
        {
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(type.GetGenericArguments()[0]);
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.Assembly == typeof(object).Assembly || type.IsInterface || type.IsAbstract)
            {
                return false;
            }
            return type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false);
        }

        // Copies a field value: engine objects are remapped into the copied tree (or shared), containers and
        // plain serializable classes are copied, the rest is shared.
        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value is Delegate)
            {
                return value is Delegate ? null : value;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum)
            {
                return value;
            }
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out object mapped) ? mapped : obj;
            }
            if (map.TryGetValue(value, out object done))
            {
                return done;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                map[value] = list;
                foreach (object item in (IList)value)
                {
                    if (!(item is Delegate))
                    {
                        list.Add(CopyValue(item, map));
                    }
                }
                return list;
            }
            if (type.IsValueType)
            {
                if (type.Assembly == typeof(Object).Assembly && type.Namespace == "UnityEngine" && !HasReferenceFields(type))
                {
                    return value;
                }
                object boxed = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                CopyAllFields(value, boxed, type, map);
                return boxed;
            }
            if (type.Assembly == typeof(object).Assembly && type.IsGenericType && value is IEnumerable)
            {
                // An engine part's own dictionary or set: a copy of its entries.
                try
                {
                    return map[value] = Activator.CreateInstance(type, value);
                }
                catch (MissingMethodException)
                {
                    return value;
                }
            }
            if (type.Assembly != typeof(object).Assembly && type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = CreateBlank(type);
                map[value] = copy;
                CopyAllFields(value, copy, type, map);
                return copy;
            }
            return value;
        }

        private static bool HasReferenceFields(Type type)
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum)
                {
                    return true;
                }
            }
            return false;
        }

        private static void CopyAllFields(object source, object target, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsNotSerialized)
                    {
                        f.SetValue(target, CopyValue(f.GetValue(source), map));
                    }
                }
            }
        }

        #endregion
    }
}
