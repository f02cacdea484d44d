using UnityEngine;

namespace RENNOTIA.Core
{
    public static class SgMath
    {
        /// <summary>
        /// Exponential approach of current toward target: the remaining distance shrinks by the
        /// factor exp(-speed * deltaTime), so the result does not depend on the frame rate.
        /// </summary>
        public static Vector3 GetSmoothApproach(Vector3 current, Vector3 target, float speed, float deltaTime)
        {
            return Vector3.Lerp(current, target, ApproachFactor(speed, deltaTime));
        }

        public static Quaternion GetSmoothApproach(Quaternion current, Quaternion target, float speed, float deltaTime)
        {
            return Quaternion.Slerp(current, target, ApproachFactor(speed, deltaTime));
        }

        private static float ApproachFactor(float speed, float deltaTime)
        {
            return 1f - Mathf.Exp(-speed * deltaTime);
        }
    }
}
