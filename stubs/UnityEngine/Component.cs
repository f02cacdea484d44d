// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (not the real engine): lookups on the owner, enabled state, coroutines and Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Component, this one has no tag, CompareTag, GetComponents, SendMessage or
    /// BroadcastMessage.
    /// </summary>
    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;
        [NonSerialized] internal bool _awoken;
        [NonSerialized] internal bool _enabledSent;

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return _gameObject == null ? null : _gameObject.transform; }
        }

        public override string name
        {
            get { return _gameObject == null ? base.name : _gameObject.name; }
            set
            {
                if (_gameObject == null)
                {
                    base.name = value;
                }
                else
                {
                    _gameObject.name = value;
                }
            }
        }

        // Whether the component itself is switched on (Behaviour.enabled); plain components always are.
        internal virtual bool EnabledSelf
        {
            get { return true; }
        }

        // Sends Awake (once, when first active) and OnEnable/OnDisable when the enabled-and-active state changes.
        internal void SyncState()
        {
            if (_destroyed || _gameObject == null || _gameObject._constructing)
            {
                return;
            }
            bool active = _gameObject.activeInHierarchy;
            if (active && !_awoken)
            {
                _awoken = true;
                if (this is MonoBehaviour)
                {
                    EngineHost.SendMessageNow(this, "Awake");
                }
                if (_destroyed)
                {
                    return;
                }
                active = _gameObject.activeInHierarchy;
            }
            bool shouldBeEnabled = active && _awoken && EnabledSelf;
            if (shouldBeEnabled != _enabledSent)
            {
                _enabledSent = shouldBeEnabled;
                if (this is MonoBehaviour)
                {
                    EngineHost.SendMessageNow(this, shouldBeEnabled ? "OnEnable" : "OnDisable");
                }
            }
            if (!active && this is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
            }
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return _gameObject.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return _gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return _gameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return _gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return _gameObject.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                SyncState();
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && _gameObject != null && _gameObject.activeInHierarchy; }
        }

        internal override bool EnabledSelf
        {
            get { return _enabled; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool _started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (_destroyed || !_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            EngineHost.StartCoroutine(co);
            return co;
        }

        /// <summary>
        /// Only the Coroutine form exists here, while Unity can also stop a routine by its
        /// IEnumerator or by method name and can start one by name.
        /// </summary>
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine._owner == this)
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            EngineHost.StopCoroutines(this);
        }

        /// <summary>
        /// Only one-shot Invoke exists here, with no InvokeRepeating, CancelInvoke or IsInvoking as
        /// in Unity, so a pending call is not cancelled short of destroying the behaviour or
        /// resetting the host.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            EngineHost.AddInvoke(this, methodName, time);
        }
    }
}
