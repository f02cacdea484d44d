/*
 * Animates a float modifier along a curve, writing and applying one value per frame.
 */
using System.Collections;
using UnityEngine;

namespace RENNOTIA.GFX.Materials.Animation
{
	public class MaterialFloatAnimator : MaterialPropertyAnimator<float, MaterialFloatPropertyModifier>
	{
		protected override IEnumerator AnimateRoutine(float from, float to, float duration, AnimationCurve curve)
		{
			float t = 0.0f;
			while (t < duration)
			{
				float p = Mathf.Clamp01(t / duration);
				modifier.value = Mathf.Lerp(from, to, curve.Evaluate(p));
				modifier.Apply();

				t += Time.deltaTime;
				yield return null;
			}
			// Writes the curve's value at 1 after the loop, so the end value is reached even when
			// frame steps overshoot duration or duration is zero.
			modifier.value = Mathf.Lerp(from, to, curve.Evaluate(1f));
			modifier.Apply();
		}
	}
}
