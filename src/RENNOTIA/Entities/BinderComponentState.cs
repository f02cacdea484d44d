/*
 * Pairs a component with a flag saying whether it was added, so disposal destroys only components
 * flagged as added.
 */
using System;
using UnityEngine;

namespace RENNOTIA.Entities
{
    [Serializable]
    public struct BinderComponentState
    {
        [SerializeField]
        private Component _component;
        [SerializeField]
        private bool _added;

        public BinderComponentState(Component component, bool added)
        {
            _component = component;
            _added = added;
        }

        /// <summary>
        /// A component stored with added set to false is left in place; Destroy removes a flagged
        /// one at the end of the frame.
        /// </summary>
        public void Dispose()
        {
            if (_added)
            {
                UnityEngine.Object.Destroy(_component);
            }
        }
    }
}
