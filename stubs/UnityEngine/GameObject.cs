// Stand-in for UnityEngine's GameObject (not the real engine): components, activation with the Awake/OnEnable/OnDisable messages, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> _components = new List<Component>();
        [NonSerialized] internal bool _activeSelf = true;
        [NonSerialized] internal bool _constructing;
        [NonSerialized] internal int _sceneHandle;
        [NonSerialized] private Transform _transform;

        /// <summary>
        /// Any int is kept here, while Unity only accepts layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is kept as the tag, while Unity throws when the tag is not defined in the Tag
        /// Manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false, false)
        {
        }

        internal GameObject(string name, bool rectTransform, bool constructing)
        {
            base.name = name;
            _constructing = constructing;
            _sceneHandle = EngineHost.CurrentSceneHandle;
            _transform = rectTransform ? new RectTransform() : new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            EngineHost.Register(this);
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t._parent)
                {
                    if (!t._gameObject._activeSelf)
                    {
                        return false;
                    }
                }
                return !_destroyed;
            }
        }

        internal int RootSceneHandle
        {
            get
            {
                Transform root = _transform;
                while (root._parent != null)
                {
                    root = root._parent;
                }
                return root._gameObject._sceneHandle;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value || _destroyed)
            {
                return;
            }
            _activeSelf = value;
            RefreshActivation(!value);
        }

        // Brings every component of this object and its children in line with the activation state:
        // Awake once when first active, OnEnable/OnDisable on changes, coroutines stopped on deactivation.
        internal void RefreshActivation(bool childrenFirst)
        {
            var objects = new List<GameObject>();
            CollectTree(_transform, objects);
            if (childrenFirst)
            {
                objects.Reverse();
            }
            foreach (GameObject go in objects)
            {
                foreach (Component c in go._components.ToArray())
                {
                    c.SyncState();
                }
            }
        }

        private static void CollectTree(Transform t, List<GameObject> into)
        {
            into.Add(t._gameObject);
            foreach (Transform child in t._children.ToArray())
            {
                CollectTree(child, into);
            }
        }

        #region Components

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (_destroyed)
            {
                throw new InvalidOperationException("AddComponent on a destroyed GameObject.");
            }
            if (componentType == typeof(Transform))
            {
                return _transform;
            }
            if (componentType == typeof(RectTransform))
            {
                if (!(_transform is RectTransform))
                {
                    ReplaceTransform(new RectTransform());
                }
                return _transform;
            }
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                throw new ArgumentException("Cannot add component of type " + componentType.Name);
            }
            // Components the type requires come first, as in the engine.
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type type in new[] { required.m_Type0, required.m_Type1, required.m_Type2 })
                {
                    if (type != null && GetComponent(type) == null)
                    {
                        AddComponent(type);
                    }
                }
            }
            // Nothing checks DisallowMultipleComponent here, while Unity refuses a second instance
            // of a type marked with it.
            var c = (Component)CreateBlank(componentType);
            c._gameObject = this;
            FillSerializedFields(c);
            _components.Add(c);
            EngineHost.Register(c);
            if (!_constructing)
            {
                c.SyncState();
            }
            return c;
        }

        private void ReplaceTransform(Transform replacement)
        {
            Transform old = _transform;
            replacement._gameObject = this;
            replacement._localPosition = old._localPosition;
            replacement._localRotation = old._localRotation;
            replacement._localScale = old._localScale;
            replacement._parent = old._parent;
            if (old._parent != null)
            {
                old._parent._children[old._parent._children.IndexOf(old)] = replacement;
            }
            replacement._children.AddRange(old._children);
            foreach (Transform child in old._children)
            {
                child._parent = replacement;
            }
            old._children.Clear();
            old._destroyed = true;
            _components[_components.IndexOf(old)] = replacement;
            _transform = replacement;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (c is T t && !c._destroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (type.IsInstanceOfType(c) && !c._destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            CollectOwn(result);
            return result.ToArray();
        }

        private void CollectOwn<T>(List<T> into)
        {
            foreach (Component c in _components)
            {
                if (c is T t && !c._destroyed)
                {
                    into.Add(t);
                }
            }
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            CollectInChildren(_transform, includeInactive, result);
            return result.ToArray();
        }

        private static void CollectInChildren<T>(Transform t, bool includeInactive, List<T> into)
        {
            GameObject go = t._gameObject;
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            go.CollectOwn(into);
            foreach (Transform child in t._children)
            {
                CollectInChildren(child, includeInactive, into);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t._parent)
            {
                if (!t._gameObject.activeInHierarchy)
                {
                    continue;
                }
                T found = t._gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        #endregion

        /// <summary>
        /// The name is compared whole, while Unity also reads a name containing '/' as a path down
        /// the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineHost.AllGameObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
