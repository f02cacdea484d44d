using UnityEngine;

namespace RENNOTIA
{
    public static class UtilsMath
    {
        /// <summary>
        /// The curve's value at t; t itself when the curve is unassigned (null or without keys).
        /// </summary>
        public static float EvaluateCurve(float t, AnimationCurve curve)
        {
            if (curve == null || curve.length == 0)
            {
                return t;
            }
            return curve.Evaluate(t);
        }
    }
}
