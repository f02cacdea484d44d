/*
 * Keeps a stack of ManagedCanvas objects and decides which of them are drawn, which are
 * transitioning and which has focus. Index 0 is the bottom of the stack and the last element is
 * the top. Start scans the active scene, keys each canvas by the Entity on its EntityReference and
 * snaps it out; callers then address canvases by Entity or pass them directly to ShowOnTop,
 * ShowOnBottom and Dismiss. At most one canvas is watched at a time, through _transitioningCanvas,
 * and its OnActive or OnDeactive event calls PostTransition to finish the step.
 * AdjustCanvasOcclusion runs after each change to restamp sorting orders and to snap canvases in
 * or out depending on whether an opaque canvas lies above them.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using RENNOTIA.Core;
using RENNOTIA.Entities;
using RENNOTIA.UserInterface;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RENNOTIA.Breathe.UI
{
    /// <summary>
    /// Manages ManagedCanvases. Conditionally sets callable states for each ManagedCanvas, hides ones that aren't in use.
    /// </summary>
    public class CanvasManager : MonoBehaviour, ICanvasManager, IService
    {
        private static readonly Notify _log = NotifyManager.GetInstance<CanvasManager>();

        /// <summary>
        /// The one canvas whose finishing transition the manager is waiting on. While this is set,
        /// PostTransition is subscribed to its OnActive or OnDeactive. Every path that replaces it
        /// removes both listeners first, so a canvas that is no longer watched cannot call
        /// PostTransition later.
        /// </summary>
        private ManagedCanvas _transitioningCanvas;

        /// <summary>
        /// Maps each Entity to its canvas and is filled once in Start. The first canvas found for
        /// an Entity wins and later duplicates are skipped.
        /// </summary>
        [SerializeField, Tooltip("Raised when a ManagedCanvas becomes top"), UsedImplicitly]
        private readonly Dictionary<Entity, ManagedCanvas> _mCanvases = new Dictionary<Entity, ManagedCanvas>();
        /// <summary>
        /// Reverse lookup that PostTransition and Top use to find a canvas's Entity. A canvas
        /// passed in directly is expected to be one registered in Start, since the indexer is used
        /// without a check.
        /// </summary>
        private readonly Dictionary<ManagedCanvas, Entity> _mEntities = new Dictionary<ManagedCanvas, Entity>();

        /// <summary>
        /// Holds the canvases that are shown or being shown, in draw order. Index i becomes the
        /// canvas's SortingOrder, so the last element is drawn in front and holds focus. A canvas
        /// appears at most once, because every insert first removes its earlier entries.
        /// </summary>
        private readonly List<ManagedCanvas> _couldBeVisible = new List<ManagedCanvas>();

        /// <summary>
        /// Searches from each scene root with includeInactive set to true, so disabled canvases are
        /// found too. Registration as ICanvasManager happens after the scan, so once the service is
        /// reachable every valid canvas is already keyed and hidden.
        /// </summary>
        public void Start()
        {
            Scene scene = SceneManager.GetActiveScene();
            GameObject[] rootObjects = scene.GetRootGameObjects();
            foreach (GameObject rootObject in rootObjects)
            {
                ManagedCanvas[] canvases = rootObject.GetComponentsInChildren<ManagedCanvas>(true);
                foreach (ManagedCanvas canvas in canvases)
                {
                    EntityReference entityRef = canvas.GetComponent<EntityReference>();
                    if (entityRef == null || entityRef.Entity == null)
                    {
                        _log.Error("ManagedCanvas {0} lacks a EntityReference component which establishes how to address this ManagedCanvas.",
                            canvas.gameObject.GetNodePath());
                        continue;
                    }

                    // Example: if two canvases both reference Entity X, the one reached first in
                    // root and hierarchy order is kept, and the second is logged and left
                    // unregistered.
                    if (_mCanvases.TryGetValue(entityRef.Entity, out ManagedCanvas designatedCanvas))
                    {
                        _log.Error("ManagedCanvas {0} shares the Entity key {1} with {2}. Entity keys must be unique.",
                            canvas.gameObject.GetNodePath(), entityRef.Entity.name,
                            designatedCanvas.gameObject.GetNodePath());
                        continue;
                    }

                    _mCanvases.Add(entityRef.Entity, canvas);
                    _mEntities.Add(canvas, entityRef.Entity);
                    // Every registered canvas starts hidden, whatever its state in the scene;
                    // nothing is on the stack yet.
                    canvas.SnapOut();
                }
            }

            Services.Register<ICanvasManager>(this);
        }

        /// <summary>
        /// Empties the stack without animation. The watched transition is detached, the old top
        /// loses focus once, and each stacked canvas is snapped out from top to bottom, so no
        /// PostTransition call or later focus event follows.
        /// </summary>
        private void OnGameStateClear()
        {
            if (_transitioningCanvas)
            {
                _transitioningCanvas.OnActive.RemoveListener(PostTransition);
                _transitioningCanvas.OnDeactive.RemoveListener(PostTransition);
                _transitioningCanvas = null;
            }

            ManagedCanvas oldFocus = _couldBeVisible.Count > 0 ? _couldBeVisible[_couldBeVisible.Count - 1] : null;
            if (oldFocus) oldFocus.StopBeingTop();

            for (int i = _couldBeVisible.Count - 1; i >= 0; i--)
            {
                _couldBeVisible[i].SnapOut();
            }

            _couldBeVisible.Clear();
        }

        /// <summary>
        /// Moves a canvas to the top, gives it focus and starts its transition in. An empty stack
        /// goes through ShowOnBottom instead, so the first canvas shown is snapped in by the
        /// occlusion pass rather than animated.
        /// </summary>
        public void ShowOnTop(ManagedCanvas mCanvas)
        {
            if (_couldBeVisible.Count == 0)
            {
                ShowOnBottom(mCanvas);
                return;
            }

            // Check for old focus
            ManagedCanvas oldFocus = _couldBeVisible.Count > 0 ? _couldBeVisible[_couldBeVisible.Count - 1] : null;
            
            // Bail if this canvas is already top
            if (oldFocus && oldFocus == mCanvas) return;

            // Any transition still being watched is abandoned here; that canvas keeps animating
            // but no longer triggers PostTransition.
            if (_transitioningCanvas)
            {
                _transitioningCanvas.OnActive.RemoveListener(PostTransition);
                _transitioningCanvas.OnDeactive.RemoveListener(PostTransition);
                _transitioningCanvas = null;
            }

            if (oldFocus) oldFocus.StopBeingTop();

            // Remove old instances of this canvasView and then insert new instance
            _couldBeVisible.RemoveAll(c => c == mCanvas);
            _couldBeVisible.Add(mCanvas);

            // Snap out transitions that are not displayed
            AdjustCanvasOcclusion(mCanvas);

            // The occlusion pass skipped mCanvas, so the canvases below it were snapped in as if
            // it were absent and stay drawn while it fades in. They are only snapped out beneath
            // it once PostTransition reruns the pass with no canvas skipped.
            switch (mCanvas.Visibility)
            {
                case ManagedCanvasVisibility.Out:
                case ManagedCanvasVisibility.InToOut:
                    _transitioningCanvas = mCanvas;
                    // The listener is added before TransitionIn because a canvas with no
                    // transitions raises OnActive inside that call, and PostTransition must still
                    // receive it.
                    mCanvas.OnActive.AddListener(PostTransition);
                    mCanvas.TransitionIn();
                    mCanvas.StartBeingTop();
                    break;

                // The canvas is already on its way in, so only its completion is awaited.
                case ManagedCanvasVisibility.OutToIn:
                    _transitioningCanvas = mCanvas;
                    mCanvas.OnActive.AddListener(PostTransition);
                    mCanvas.StartBeingTop();
                    break;

                // The canvas is already fully in, so no transition is watched and it only gains
                // focus.
                case ManagedCanvasVisibility.In:
                    if (!oldFocus || mCanvas != oldFocus)
                        mCanvas.StartBeingTop();
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The Entity overloads resolve through _mCanvases and only log an error when the Entity
        /// was never registered; in that case the IsShown and IsTop overloads return false.
        /// </summary>
        public void ShowOnTop(Entity mCanvasEntity)
        {
            if (_mCanvases.TryGetValue(mCanvasEntity, out ManagedCanvas mCanvas))
            {
                ShowOnTop(mCanvas);
            }
            else
            {
                _log.Error("Unable to find a ManagedCanvas for Entity {0}", mCanvasEntity.name);
            }
        }

        /// <summary>
        /// Brings ManagedCanvas to the bottom of the pile.
        /// </summary>
        /// <param name="mCanvas"></param>
        public void ShowOnBottom(ManagedCanvas mCanvas)
        {
            // Check for old focus
            ManagedCanvas oldFocus = _couldBeVisible.Count > 0 ? _couldBeVisible[_couldBeVisible.Count - 1] : null;

            // Remove old instances of this canvasView and then insert new instance
            _couldBeVisible.RemoveAll(c => c == mCanvas);
            // Inserting at 0 shifts every other canvas up by one, and the occlusion pass below
            // restamps SortingOrder from the new indices. Example: with stack [A, B],
            // ShowOnBottom(B) gives [B, A], so A becomes the top and gains focus while B loses it.
            _couldBeVisible.Insert(0, mCanvas);

            // Focus moves only when the top changes: on an empty stack, or when the top was moved down.
            ManagedCanvas newFocus = _couldBeVisible[_couldBeVisible.Count - 1];
            if (newFocus != oldFocus)
            {
                if (oldFocus) oldFocus.StopBeingTop();
                newFocus.StartBeingTop();
            }

            if (_transitioningCanvas && !_couldBeVisible.Contains(_transitioningCanvas))
                _transitioningCanvas.SortingOrder = _couldBeVisible.Count;
            
            // Unlike ShowOnTop, this pass skips no canvas. A canvas placed under an opaque visible
            // canvas is therefore snapped out at once, and one left uncovered is snapped in
            // without animation.
            AdjustCanvasOcclusion();

            if (_transitioningCanvas)
                return;
        }

        public void ShowOnBottom(Entity mCanvasEntity)
        {
            if (_mCanvases.TryGetValue(mCanvasEntity, out ManagedCanvas mCanvas))
            {
                ShowOnBottom(mCanvas);
            }
            else
            {
                _log.Error("Unable to find a ManagedCanvas for Entity {0}", mCanvasEntity.name);
            }
        }

        /// <summary>
        /// Removes a canvas from the stack. A covered canvas is snapped out at once, while a
        /// visible one transitions out with PostTransition watching it, and focus passes to the new
        /// top. The occlusion pass runs while mCanvas is still stacked but skipped, so it reports
        /// whether something opaque covers it. When it is not covered, the same pass snaps in the
        /// canvases below so they show through its exit.
        /// </summary>
        public void Dismiss(ManagedCanvas mCanvas)
        {
            if (!_couldBeVisible.Contains(mCanvas)) return;

            // Check for old focus
            ManagedCanvas oldFocus = _couldBeVisible.Count > 0 ? _couldBeVisible[_couldBeVisible.Count - 1] : null;

            // Adjust the occlusion of the canvases
            bool canvasOccluded = AdjustCanvasOcclusion(mCanvas);

            // Remove all instances of this canvasView
            _couldBeVisible.RemoveAll(c => c == mCanvas);

            // Process mCanvas that cannot be seen
            if (canvasOccluded)
            {
                // Nothing lets the canvas show, so it is hidden without animation and focus is
                // left alone; a covered canvas cannot be the top, because the pass starts at the
                // top uncovered.
                if (mCanvas.Visibility != ManagedCanvasVisibility.Out)
                    mCanvas.SnapOut();
                return;
            }

            if (_transitioningCanvas)
            {
                _transitioningCanvas.OnActive.RemoveListener(PostTransition);
                _transitioningCanvas.OnDeactive.RemoveListener(PostTransition);
                _transitioningCanvas = null;
            }

            // Get the new focus
            ManagedCanvas newFocus = _couldBeVisible.Count > 0 ? _couldBeVisible[_couldBeVisible.Count - 1] : null;

            // Focus goes to the new top as soon as the removal starts, not when the transition
            // ends.
            switch (mCanvas.Visibility)
            {
                case ManagedCanvasVisibility.OutToIn:
                case ManagedCanvasVisibility.In:
                    _transitioningCanvas = mCanvas;
                    mCanvas.OnDeactive.AddListener(PostTransition);
                    mCanvas.TransitionOut();

                    if (newFocus && newFocus != oldFocus)
                        newFocus.StartBeingTop();
                    if (newFocus != oldFocus) oldFocus.StopBeingTop();
                    break;

                // The canvas is already on its way out, so only its completion is awaited.
                case ManagedCanvasVisibility.InToOut:
                    _transitioningCanvas = mCanvas;
                    mCanvas.OnDeactive.AddListener(PostTransition);

                    if (newFocus && newFocus != oldFocus)
                        newFocus.StartBeingTop();
                    if (newFocus != oldFocus) oldFocus.StopBeingTop();
                    break;

                // The canvas is already hidden, so only focus may move.
                case ManagedCanvasVisibility.Out:
                    if (newFocus && newFocus != oldFocus)
                        newFocus.StartBeingTop();
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void Dismiss(Entity mCanvasEntity)
        {
            if (_mCanvases.TryGetValue(mCanvasEntity, out ManagedCanvas mCanvas))
            {
                Dismiss(mCanvas);
            }
            else
            {
                _log.Error("Unable to find a ManagedCanvas for Entity {0}", mCanvasEntity.name);
            }
        }

        /// <summary>
        /// Runs when the watched canvas raises OnActive or OnDeactive. It stops watching that
        /// canvas and then checks the current top. A top that is still fading in becomes the new
        /// watched canvas. A top in any other unexpected state is logged and transitioned in. Once
        /// nothing is in flight, the occlusion pass runs with no canvas skipped, so everything
        /// under an opaque top is snapped out.
        /// </summary>
        private void PostTransition()
        {
            if (!_transitioningCanvas)
            {
                _log.Error("Unexpected PostTransition without a transitioningCanvas");
                return;
            }

            // The Entity is read before the field is cleared, for use in the error message below.
            Entity transitionEntity = _mEntities[_transitioningCanvas];

            // Remove events and discard canvas, we'll find a new one to transition, if necessary
            _transitioningCanvas.OnActive.RemoveListener(PostTransition);
            _transitioningCanvas.OnDeactive.RemoveListener(PostTransition);
            _transitioningCanvas = null;

            // Bail if there are no more canvases to transition
            if (_couldBeVisible.Count < 1) return;

            // Start transitioning the new top canvas in, if it is not already.
            ManagedCanvas top = _couldBeVisible[_couldBeVisible.Count - 1];
            Entity topEntity = _mEntities[top];
            switch (top.Visibility)
            {
                case ManagedCanvasVisibility.OutToIn:
                    _transitioningCanvas = top;
                    top.OnActive.AddListener(PostTransition);
                    break;

                case ManagedCanvasVisibility.In:
                    break;
                
                case ManagedCanvasVisibility.Unknown:
                case ManagedCanvasVisibility.Out:
                case ManagedCanvasVisibility.InToOut:
                    _log.Error("Unexpected ManagedCanvasVisibility.{0} following transition of {1}. Current top {2}.",
                               top.Visibility, transitionEntity.name, topEntity.name);

                    _transitioningCanvas = top;
                    top.OnActive.AddListener(PostTransition);
                    top.TransitionIn();
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
            // While a new canvas is being watched, the final occlusion pass waits for that
            // canvas's own PostTransition call.
            if (_transitioningCanvas) return;

            // No canvases in transition, double check that all canvases are assigned their proper state
            AdjustCanvasOcclusion();
            if (top.Visibility != ManagedCanvasVisibility.In)
            {
                _log.Error("After PostTransition canvas {0} is set to visibility {1}!", top, top.Visibility);
            }
        }

        /// <summary>
        /// Assigns ManagedCanvasVisibility for transitionable canvases
        /// </summary>
        /// <param name="manipulatingCanvas">Assign this canvas ManagedCanvas.SnapOut() if covered</param>
        /// <returns>Returns true if the manipulated canvas will not be seen</returns>
        private bool AdjustCanvasOcclusion(ManagedCanvas manipulatingCanvas = null)
        {
            // Walks the stack from top to bottom and gives each canvas its index as SortingOrder.
            // Until an opaque canvas that is in, or is snapped in here, has been passed, hidden or
            // leaving canvases are snapped in; every fully-in canvas below that point is snapped
            // out. Example: for [A opaque In, B Out, C opaque In], C gets order 2 and covers the
            // rest, B is left out, and A is snapped out.
            bool occludedByTopCanvas = false;
            bool manipulatingCanvasOccluded = false;
            for (int i = _couldBeVisible.Count - 1; i >= 0; i--)
            {
                ManagedCanvas canvas = _couldBeVisible[i];
                canvas.SortingOrder = i;

                // The canvas being shown or dismissed is left untouched and does not count as
                // cover; the pass only records whether something above it covers it.
                if (manipulatingCanvas == canvas)
                {
                    manipulatingCanvasOccluded = occludedByTopCanvas;
                    continue;
                }

                switch (canvas.Visibility)
                {
                    case ManagedCanvasVisibility.Unknown:
                    case ManagedCanvasVisibility.Out:
                        if (!occludedByTopCanvas) { canvas.SnapIn(); occludedByTopCanvas = !canvas.Transparent; }
                        break;

                    // An uncovered canvas that is fading out is snapped back in and can then cover
                    // the canvases below it.
                    case ManagedCanvasVisibility.InToOut:
                        if (!occludedByTopCanvas) { canvas.SnapIn(); occludedByTopCanvas = !canvas.Transparent; }
                        break;

                    // An uncovered canvas that is fading in is left to finish and never counts as
                    // cover while in flight.
                    case ManagedCanvasVisibility.OutToIn:
                        if (occludedByTopCanvas) canvas.SnapOut();
                        break;

                    case ManagedCanvasVisibility.In:
                        if (occludedByTopCanvas) canvas.SnapOut();
                        else occludedByTopCanvas = !canvas.Transparent;
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            return manipulatingCanvasOccluded;
        }

        /// <summary>
        /// Returns true for any canvas on the stack, including ones still fading in and covered
        /// ones that have been snapped out.
        /// </summary>
        public bool IsShown(ManagedCanvas mCanvas)
        {
            return _couldBeVisible.Contains(mCanvas);
        }

        public bool IsShown(Entity mCanvasEntity)
        {
            if (_mCanvases.TryGetValue(mCanvasEntity, out ManagedCanvas mCanvas))
            {
                return IsShown(mCanvas);
            }
            _log.Error("Unable to find a ManagedCanvas for Entity {0}", mCanvasEntity.name);
            return false;
        }

        /// <summary>
        /// Determine if the given ManagedCanvas is the top visible canvas.
        /// </summary>
        /// <param name="mCanvas"></param>
        /// <returns></returns>
        public bool IsTop(ManagedCanvas mCanvas)
        {
            // Iterate from back to front, ignore until we see a fully visible canvas
            for(int i = _couldBeVisible.Count-1; i >= 0; i--)
            {
                // The first fully-in canvas from the top decides the result. A canvas fading in
                // above it is passed over, so a newly shown canvas only counts as top once its
                // transition has finished.
                ManagedCanvas mTop = _couldBeVisible[i];
                if (mTop.Visibility == ManagedCanvasVisibility.In)
                    return mTop == mCanvas;
            }
            return false;
        }

        /// <summary>
        /// Determine if the given ManagedCanvas is the top visible canvas.
        /// </summary>
        /// <param name="mCanvasEntity"></param>
        /// <returns></returns>
        public bool IsTop(Entity mCanvasEntity)
        {
            if (_mCanvases.TryGetValue(mCanvasEntity, out ManagedCanvas mCanvas))
            {
                return IsTop(mCanvas);
            }
            _log.Error("Unable to find a ManagedCanvas for Entity {0}", mCanvasEntity.name);
            return false;
        }

        /// <summary>
        /// Uses the same search as IsTop and returns the Entity of the highest fully-in canvas, or
        /// null when no canvas is in.
        /// </summary>
        public Entity Top {
            get {
                for(int i = _couldBeVisible.Count - 1; i >= 0; i--)
                {
                    ManagedCanvas mTop = _couldBeVisible[i];
                    if (mTop.Visibility == ManagedCanvasVisibility.In)
                        return _mEntities[mTop];
                }
                return null;
            }
        }

        /// <summary>
        /// Calls Dismiss for every registered Entity; those that are not on the stack return at
        /// once.
        /// </summary>
        public void DismissAll()
        {
            foreach (KeyValuePair<Entity, ManagedCanvas> kvp in _mCanvases)
            {
                Dismiss(kvp.Key);
            }
        }


        /*
         * Serialization for pausing, etc.
         */

        public List<ManagedCanvas> GetSnapshot()
        {
            // Returns a copy in bottom-to-top order, so later stack changes do not alter it.
            return new List<ManagedCanvas>(_couldBeVisible);
        }
        public void LoadSnapshot(List<ManagedCanvas> snapshot)
        {
            // Clearing first snaps everything out. Replaying the list bottom to top through
            // ShowOnTop then snaps in the first canvas and transitions in each of the rest,
            // leaving the last one as top and focus.
            OnGameStateClear();
            for (int i = 0; i < snapshot.Count; i++)
            {
                ShowOnTop(snapshot[i]);
            }
        }
    }
}
