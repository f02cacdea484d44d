/*
 * Tilts the object like sloshing liquid. Each LateUpdate estimates velocity from the change in
 * position and leans the up axis along each fast horizontal axis. When an axis slows down, a
 * damped sine wobble swings the tilt back and settles it, then eases it to zero. A fill amount of
 * 0 or 1 skips the physics and eases the tilt straight to zero.
 */
using UnityEngine;

namespace RENNOTIA.BriviRex.Prototype.VFX
{
    public class PaintGyro : MonoBehaviour
    {
        private Vector3 _previousPosition;
        private Vector3 _velocity;
        private float _rotationDirX;
        private float _rotationDirZ;
        private Vector3 _previousPos;
        private float _localTimeX;
        private float _localTimeZ;
        private float _initReposDirX;
        private float _initReposDirZ;
        private float xWeight;
        private float zWeight;

        public float fluidDensity = 8f;
        public float fluidWeight = 5f;
        [Range(0f, 1f)] public float fluidAmount = 0.5f;

        void LateUpdate()
        {
            LiquidPhysics();
        }

        void LiquidPhysics()
        {
            if (fluidAmount > 0f && fluidAmount < 1f)
            {
                _velocity = (transform.position - _previousPosition) / Time.deltaTime;
                _previousPosition = transform.position;

                // This is a per-axis speed in units per second. Below it, an axis counts as
                // settling.
                float threshold = 0.7f;
                float localTimeMultiplier = 10f;
                if (Mathf.Abs(_velocity.x) > threshold)
                {
                    // Eases the tilt toward half the speed divided by fluidDensity. It also
                    // restarts the settle clock and clears the swing direction.
                    _rotationDirX = Mathf.Lerp(_rotationDirX, _velocity.x / fluidDensity / 2f, 5f * Time.deltaTime);
                    _initReposDirX = 0f;
                    _localTimeX = Time.time;
                }
                else if (Mathf.Abs(_velocity.z) < threshold)
                {
                    // Wobble runs only if the other axis is also slow. For example, with
                    // fluidWeight 5, 0.4 s after stopping xWeight is 2, so the target is
                    // sin(4)/4.1/2 ≈ -0.092 times the swing direction.
                    xWeight = (Time.time - _localTimeX) * fluidWeight;
                    if (_rotationDirX != 0f && _initReposDirX == 0f)
                        _initReposDirX = _rotationDirX > 0f ? -1 : 1;
                    // The settle clock stays 0 until the axis first goes over the threshold, so
                    // there is no wobble before the first movement.
                    if (_localTimeX > 0f)
                    {
                        // Since xWeight is elapsed time times fluidWeight, this passes after 10
                        // seconds, and the wobble gives way to a plain ease to zero.
                        if (xWeight > fluidWeight * localTimeMultiplier)
                            _rotationDirX = Mathf.Lerp(_rotationDirX, 0f, fluidWeight * Time.deltaTime);
                        else
                            _rotationDirX = Mathf.Lerp(_rotationDirX, Mathf.Sin(xWeight * 2f) / (xWeight * 2f + 0.1f) / 2f * _initReposDirX, fluidWeight * Time.deltaTime);
                    }
                }

                if (Mathf.Abs(_velocity.z) > threshold)
                {
                    _rotationDirZ = Mathf.Lerp(_rotationDirZ, _velocity.z / fluidDensity / 2f, 5f * Time.deltaTime);
                    _initReposDirZ = 0f;
                    _localTimeZ = Time.time;
                }
                else if (Mathf.Abs(_velocity.x) < threshold)
                {
                    zWeight = (Time.time - _localTimeZ) * fluidWeight;
                    if (_rotationDirZ != 0f && _initReposDirZ == 0f)
                        _initReposDirZ = _rotationDirZ > 0f ? -1 : 1;
                    if (_localTimeZ > 0f)
                    {
                        if (zWeight > fluidWeight * localTimeMultiplier)
                            _rotationDirZ = Mathf.Lerp(_rotationDirZ, 0f, fluidWeight * Time.deltaTime);
                        else
                            _rotationDirZ = Mathf.Lerp(_rotationDirZ, Mathf.Sin(zWeight * 2f) / (zWeight * 2f + 0.1f) / 2f * _initReposDirZ, fluidWeight * Time.deltaTime);
                    }
                }
            }
            else
            {
                _rotationDirX = Mathf.MoveTowards(_rotationDirX, 0f, 5f * Time.deltaTime);
                _rotationDirZ = Mathf.MoveTowards(_rotationDirZ, 0f, 5f * Time.deltaTime);
            }

            // The two tilt values act as horizontal slopes against a vertical of 1.
            transform.up = Vector3.Normalize(new Vector3(_rotationDirX, 1f, _rotationDirZ));
        }

    }
}
