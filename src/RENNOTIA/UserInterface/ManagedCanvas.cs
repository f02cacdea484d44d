/*
 * Wraps a Canvas and a set of ManagedTransition components and tracks whether they are out, coming
 * in, in or going out. Snap methods jump to the end state at once. Transition methods start every
 * transition together and mark the canvas in or out only when the last one reports completion.
 * Unity events are raised on each change, as well as the focus events raised through StartBeingTop
 * and StopBeingTop.
 */
using System;
using System.Collections.Generic;
using RENNOTIA.Core;
using UnityEngine;
using UnityEngine.Events;

namespace RENNOTIA.UserInterface
{
    public class ManagedCanvas : MonoBehaviour
    {
        [SerializeField] private Canvas _canvas;
        [SerializeField, Tooltip("Should this canvas require the CanvasManager to draw the canvas underneath it? If this is a fullscreen canvas, leave this false.")] private bool _transparent;

        [SerializeField] private ManagedTransition[] _transitions;
        
        public UnityEvent OnActivate;
        public UnityEvent OnActive;
        public UnityEvent OnBecomingTop;
        public UnityEvent OnLosingTop;
        public UnityEvent OnDeactivate;
        /// <summary>
        /// OnActivate and OnDeactivate fire when a move in or out begins, and OnActive and
        /// OnDeactive fire when it has finished. For snaps, and for canvases with no transitions,
        /// all of them fire within the same call.
        /// </summary>
        public UnityEvent OnDeactive;

        private ManagedCanvasVisibility _visibility;

        /// <summary>
        /// Holds the transitions of the current run that have not yet called back; the run ends
        /// when this list becomes empty.
        /// </summary>
        private readonly List<ManagedTransition> _inTransition = new List<ManagedTransition>();

        public Canvas Canvas {
            get { return _canvas; }
        }

        public bool Transparent {
            get { return _transparent; }
        }

        public int SortingOrder
        {
            get { return _canvas.sortingOrder; }
            set { _canvas.sortingOrder = value; }
        }

        public ManagedCanvasVisibility Visibility {
            get { return _visibility; }
        }

        /// <summary>
        /// Fails at load, so a missing Canvas reference shows up at once instead of on the first
        /// show or hide.
        /// </summary>
        public void Awake()
        {
            if (_canvas == null) {
                throw new Exception("ManagedCanvas doesn't have its canvas field set. Path to GameObject: " + gameObject.GetNodePath());
            }
        }

        /// <summary>
        /// Returns early only when already in, so a canvas partway through either direction is
        /// forced straight to in. OutToIn is set while the snaps run, so OnActivate handlers see
        /// it.
        /// </summary>
        public void SnapIn()
        {
            if (_visibility == ManagedCanvasVisibility.In) {
                return;
            }

            _visibility = ManagedCanvasVisibility.OutToIn;
            OnActivate.Invoke();

            // Drop any in-flight transitions and snap all transitions in
            _inTransition.Clear();
            for (int i = 0; i < _transitions.Length; i++) {
                _transitions[i].SnapIn();
            }

            // We are done
            AdjustCanvases(true);
            _visibility = ManagedCanvasVisibility.In;
            OnActive.Invoke();
        }

        /// <summary>
        /// Toggles the Canvas and RectMask2D components on this object and on every child, inactive
        /// ones included. This shows or hides the whole tree without deactivating any GameObject.
        /// </summary>
        private void AdjustCanvases(bool enable) {
            // Enable canvas component
            _canvas.enabled = enable;
            
            // Enable all child canvases
            Canvas[] canvases = GetComponentsInChildren<Canvas>(true);
            for (int i=0; i<canvases.Length; i++)
            {
                canvases[i].enabled = enable;
            }
            
            // Enable all RectMask2Ds
            UnityEngine.UI.RectMask2D[] masks = GetComponentsInChildren<UnityEngine.UI.RectMask2D>(true);
            for (int i=0; i<masks.Length; i++)
            {
                masks[i].enabled = enable;
            }
        }

        public void SnapOut()
        {
            if (_visibility == ManagedCanvasVisibility.Out) {
                return;
            }

            _visibility = ManagedCanvasVisibility.InToOut;
            OnDeactivate.Invoke();
            
            _inTransition.Clear();
            for (int i = 0; i < _transitions.Length; i++) {
                _transitions[i].SnapOut();
            }

            // We are done
            AdjustCanvases(false);
            _visibility = ManagedCanvasVisibility.Out;
            OnDeactive.Invoke();
        }

        public void TransitionIn()
        {
            if (_visibility == ManagedCanvasVisibility.In) {
                return;
            }

            // Canvases are enabled before the transitions start, so the content is drawn while it
            // animates in; TransitionOut disables them only after the last transition has
            // finished.
            AdjustCanvases(true);
            _visibility = ManagedCanvasVisibility.OutToIn;
            OnActivate.Invoke();

            _inTransition.Clear();
            if (_transitions.Length < 1) {
                _visibility = ManagedCanvasVisibility.In;
                OnActive.Invoke();
                return;
            }

            // All transitions are listed before any of them starts, because a transition may call
            // back inside its own TransitionIn, as CurveScaleAnimation does with a zero duration.
            // Filling the list first stops that early callback from emptying it and ending the run
            // too soon.
            for (int i = 0; i < _transitions.Length; i++) {
                _inTransition.Add(_transitions[i]);
            }

            for (int i = 0; i < _transitions.Length; i++) {
                _transitions[i].TransitionIn((ManagedTransition transition) => {
                    _inTransition.Remove(transition);

                    // If there are still transitions in-flight, then we're not done yet
                    if (_inTransition.Count > 0) {
                        return;
                    }

                    // All in-transitions have completed, we are done
                    _visibility = ManagedCanvasVisibility.In;
                    OnActive.Invoke();
                });
            }
        }

        public void TransitionOut()
        {
            if (_visibility == ManagedCanvasVisibility.Out) {
                return;
            }

            _visibility = ManagedCanvasVisibility.InToOut;
            OnDeactivate.Invoke();

            _inTransition.Clear();
            if (_transitions.Length < 1) {
                AdjustCanvases(false);
                _visibility = ManagedCanvasVisibility.Out;
                OnDeactive.Invoke();
                return;
            }

            for (int i = 0; i < _transitions.Length; i++) {
                _inTransition.Add(_transitions[i]);
            }

            for (int i = 0; i < _transitions.Length; i++) {
                _transitions[i].TransitionOut(delegate(ManagedTransition transition) {
                    _inTransition.Remove(transition);

                    // If there are still transitions in-flight, then we're not done yet
                    if (_inTransition.Count > 0) {
                        return;
                    }

                    // All in-transitions have completed, we are done
                    AdjustCanvases(false);
                    _visibility = ManagedCanvasVisibility.Out;
                    OnDeactive.Invoke();
                });
            }
        }

        /// <summary>
        /// These methods only raise events, since the canvas keeps no focus state of its own;
        /// CanvasManager pairs the calls as the top of its stack changes.
        /// </summary>
        public void StartBeingTop() {
            OnBecomingTop.Invoke();
        }

        public void StopBeingTop() {
            OnLosingTop.Invoke();
        }

    }
}
