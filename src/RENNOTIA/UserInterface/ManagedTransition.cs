using UnityEngine;

namespace RENNOTIA.UserInterface
{
    /// <summary>
    /// Base type for one animated piece of a ManagedCanvas. Implementations must invoke onComplete
    /// once the in or out pose is reached, since ManagedCanvas waits on every one.
    /// </summary>
    public abstract class ManagedTransition : MonoBehaviour
    {
        /// <summary>
        /// Returns the current transition state of this ManagedTransition
        /// </summary>
        public ManagedTransitionState State {
            get { return _state; }
        }

        /// <summary>
        /// Holds the current transition state of this transition.
        /// </summary>
        protected ManagedTransitionState _state;

        /// <summary>
        /// Immediately sets this transition sequence in the 'in' position (fully within view).
        /// </summary>
        public abstract void SnapIn(System.Action<ManagedTransition> onComplete = null);

        /// <summary>
        /// Immediately sets this transition sequence in the 'out' position (fully out of view).
        /// </summary>
        public abstract void SnapOut(System.Action<ManagedTransition> onComplete = null);

        /// <summary>
        /// Initiate the transition sequence transitioning us into view.
        /// </summary>
        public abstract void TransitionIn(System.Action<ManagedTransition> onComplete = null);

        /// <summary>
        /// Initiate the transition sequence transitioning us out of view.
        /// </summary>
        public abstract void TransitionOut(System.Action<ManagedTransition> onComplete = null);
    }
}
