using System;
using System.Collections;
using UnityEngine;

namespace RENNOTIA.UserInterface
{
	/// <inheritdoc />
	/// <summary>
	/// Utilizes the Unity animation/Mecanim system to drive transitions using two different states specified in an animation set:
	/// a two clip pair, and a two snap container.
	/// Snap: Immediately move to the out/off state, or in/on state. Typically used to initialize/uninitialize the view.
	/// Transition: These animations plays from out-to-in, and in-to-out, and a specified duration to complete.
	/// </summary>
	public class AnimatorBasedTransition : ManagedTransition
	{
		[SerializeField]
		Animator _animator;

		Coroutine _animRoutine;

		/// <inheritdoc />
		public override void SnapIn(Action<ManagedTransition> onComplete = null)
		{
			if (_animRoutine != null)
			{
				StopCoroutine(_animRoutine);
				_animRoutine = null;
			}

			_state = ManagedTransitionState.In;
			_animRoutine = StartCoroutine(ExecuteSnap(true, onComplete));
		}

		/// <inheritdoc />
		public override void SnapOut(Action<ManagedTransition> onComplete = null)
		{
			if (_animRoutine != null)
			{
				StopCoroutine(_animRoutine);
				_animRoutine = null;
			}

			_state = ManagedTransitionState.Out;
			_animRoutine = StartCoroutine(ExecuteSnap(false, onComplete));
		}

		/// <inheritdoc />
		public override void TransitionIn(Action<ManagedTransition> onComplete = null)
		{
			if (_animRoutine != null)
			{
				StopCoroutine(_animRoutine);
				_animRoutine = null;
			}

			_state = ManagedTransitionState.TransitioningIn;
			_animRoutine = StartCoroutine(ExecuteTransition(true, onComplete));
		}

		/// <inheritdoc />
		public override void TransitionOut(Action<ManagedTransition> onComplete = null)
		{
			if (_animRoutine != null)
			{
				StopCoroutine(_animRoutine);
				_animRoutine = null;
			}

			_state = ManagedTransitionState.TransitioningOut;
			_animRoutine = StartCoroutine(ExecuteTransition(false, onComplete));
		}

		/// <summary>
		/// These must match the trigger names in the Animator controller.
		/// </summary>
		readonly string _TRANSITION_IN = "TransitionIn";
		readonly string _TRANSITION_OUT = "TransitionOut";
		readonly string _SNAP_IN = "SnapIn";
		readonly string _SNAP_OUT = "SnapOut";

		IEnumerator ExecuteTransition(bool transitionIn, Action<ManagedTransition> onComplete)
		{
			_animator.enabled = true;
			// All triggers are cleared so a pending trigger from an interrupted call cannot fire
			// after this one.
			_animator.ResetTrigger(_TRANSITION_IN);
			_animator.ResetTrigger(_TRANSITION_OUT);
			_animator.ResetTrigger(_SNAP_IN);
			_animator.ResetTrigger(_SNAP_OUT);

			if (transitionIn)
			{
				_animator.SetTrigger(_TRANSITION_IN);
			}
			else
			{
				_animator.SetTrigger(_TRANSITION_OUT);
			}
				
			// the new state updates in the next frame, so this length is one frame off
			// The 0.1 seconds ensures that the next state is fully initialized
			yield return new WaitForSeconds(_animator.GetCurrentAnimatorStateInfo(0).length + 0.1f);
			// The animator is turned off once done so it stops evaluating while idle.
			_animator.enabled = false;

			// The end state is set before the callback, so a transition or snap it starts keeps its own.
			_state = transitionIn ? ManagedTransitionState.In : ManagedTransitionState.Out;
			if (onComplete != null)
			{
				onComplete.Invoke(this);
			}
		}
		
		IEnumerator ExecuteSnap(bool snapIn, Action<ManagedTransition> onComplete)
		{
			_animator.enabled = true;
			_animator.ResetTrigger(_SNAP_IN);
			_animator.ResetTrigger(_SNAP_OUT);
			_animator.ResetTrigger(_TRANSITION_IN);
			_animator.ResetTrigger(_TRANSITION_OUT);
			
			if (snapIn)
			{
				_animator.SetTrigger(_SNAP_IN);
			}
			else
			{
				_animator.SetTrigger(_SNAP_OUT);
			}
			
			// The length read here is the state from before the trigger, as noted in
			// ExecuteTransition; there is no extra margin.
			yield return new WaitForSeconds(_animator.GetCurrentAnimatorStateInfo(0).length);
			_animator.enabled = false;
			
			// SnapIn and SnapOut already set the end state; the callback may change it.
			if (onComplete != null)
			{
				onComplete.Invoke(this);
			}
		}
	}
}
