// Stand-in for UnityEngine.Events (not the real engine): UnityAction delegates and UnityEvents holding run-time listeners.
// Invoke calls the listeners in the order they were added; adding or removing during an Invoke takes effect on the next one.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> _listeners = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            if (call == null)
                throw new ArgumentNullException(nameof(call));
            _listeners.Add(call);
        }

        // Removes every registration of the same target and method.
        protected void RemoveCall(Delegate call) { _listeners.RemoveAll(d => d.Equals(call)); }

        protected Delegate[] Calls() { return _listeners.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }

        public void Invoke()
        {
            foreach (Delegate d in Calls())
                ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Calls())
                ((UnityAction<T0>)d)(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate d in Calls())
                ((UnityAction<T0, T1>)d)(arg0, arg1);
        }
    }
}
