// Stand-in for UnityEngine's Animator and AnimatorStateInfo (not the real engine): no animation runs; parameters, triggers and played states are recorded for the caller and the host to read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        [NonSerialized] private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        [NonSerialized] private readonly List<string> _pendingTriggers = new List<string>();
        [NonSerialized] private readonly List<string> _triggerLog = new List<string>();
        [NonSerialized] private readonly List<int> _playedStates = new List<int>();

        // The length in seconds reported for the current state (the host may change it).
        public float stateLength = 1f;

        // Set while the animator's object is active and it is enabled.
        public bool isInitialized => isActiveAndEnabled;

        // Triggers set and not reset since (a trigger stays set until ResetTrigger: no state machine consumes it).
        public IList<string> setTriggers => _pendingTriggers.AsReadOnly();

        // Every SetTrigger call, in order.
        public IList<string> triggerLog => _triggerLog.AsReadOnly();

        // Every Play call's state hash, in order.
        public IList<int> playedStates => _playedStates.AsReadOnly();

        public static int StringToHash(string name) => Shader.StableHash(name);

        public void SetTrigger(string name)
        {
            _triggerLog.Add(name);
            if (!_pendingTriggers.Contains(name))
                _pendingTriggers.Add(name);
        }

        public void ResetTrigger(string name) => _pendingTriggers.Remove(name);

        public bool IsTriggerSet(string name) => _pendingTriggers.Contains(name);

        public void SetBool(string name, bool value) => _parameters[name] = value;
        public void SetInteger(string name, int value) => _parameters[name] = value;

        public bool GetBool(string name) => _parameters.TryGetValue(name, out object v) && v is bool b && b;
        public int GetInteger(string name) => _parameters.TryGetValue(name, out object v) && v is int i ? i : 0;

        public void Play(int stateNameHash) => _playedStates.Add(stateNameHash);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            int hash = _playedStates.Count > 0 ? _playedStates[_playedStates.Count - 1] : 0;
            return new AnimatorStateInfo(hash, stateLength);
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly int _hash;
        private readonly float _length;

        internal AnimatorStateInfo(int hash, float length)
        {
            _hash = hash;
            _length = length;
        }

        public float length => _length;
        public int shortNameHash => _hash;
    }
}
