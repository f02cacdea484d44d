using System.Collections;
using JetBrains.Annotations;
using UnityEngine;

namespace RENNOTIA.GFX.Materials.Animation
{
	/// <summary>
	/// An abstract Component that provides the structure for animating numeric Material Properties.
	/// </summary>
	public abstract class MaterialPropertyAnimator<T1, T2> : MonoBehaviour
		where T2 : MaterialPropertyModifier<T1>
	{
		[SerializeField]
		private T1 startValue;
		[SerializeField]
		private T1 endValue;
		[SerializeField]
		private float duration;
		[SerializeField]
		private AnimationCurve curve;

		protected T2 modifier;

		protected abstract IEnumerator AnimateRoutine(T1 from, T1 to, float duration, AnimationCurve curve);

		#region Unity Methods
		private void Awake()
		{
			// Every value is written through this T2 modifier, so it must exist before Animate or
			// UpdateValue is called.
			modifier = Assert.GetComponent<T2>(this, Assert.Pragma.Error);
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Begins updating the MaterialProperty from <see cref="startValue"/> to <see cref="endValue"/> via the <see cref="curve"/>.
		/// </summary>
		public virtual void Animate()
		{
			Animate(startValue, endValue, duration, curve);
		}

		/// <summary>
		/// Begins updating the MaterialProperty from <paramref name="from"/> to <paramref name="to"/> over the defined <paramref name="duration"/>, via the given or default curve.
		/// </summary>
		/// <param name="animCurve">The AnimationCurve method used to animate the Material Property.</param>
		public virtual void Animate(T1 from, T1 to, float duration, [CanBeNull] AnimationCurve animCurve = null)
		{
			// Stopping all coroutines keeps at most one animation running on this component.
			StopAllCoroutines();
			StartCoroutine(
				AnimateRoutine(from, to, duration, animCurve ?? curve)
			);
		}

		/// <summary>
		/// Update the MaterialProperty, overriding the current Animation.
		/// </summary>
		public virtual void UpdateValue(T1 value)
		{
			// Writes and applies at once, after stopping a running animation coroutine.
			StopAllCoroutines();
			modifier.value = value;
			modifier.Apply();
		}
		#endregion
	}
}
