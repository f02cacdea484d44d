/*
 * Serializable holder for a single target GameObject, which Target exposes as read-only.
 */
using System;
using UnityEngine;

namespace RENNOTIA.Entities
{
    [Serializable]
    public struct BinderState
    {
        [SerializeField]
        private GameObject _target;


        public BinderState(GameObject target)
        {
            _target = target;
        }

        public GameObject Target => _target;
    }
}
