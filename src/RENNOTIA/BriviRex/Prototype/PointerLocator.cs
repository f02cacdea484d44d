/*
 * Each frame this casts a ray forward from the transform against RaycastMask, up to
 * MaxRaycastDistance, and moves LocatorVisual to the hit point; on a miss the visual stays where
 * it was. Awake sets the static Instance, so the last one to wake wins, and creates an empty
 * GameObject when no visual is assigned.
 */
using UnityEngine;

namespace RENNOTIA.BriviRex.Prototype
{
    public class PointerLocator : MonoBehaviour
    {
        public static PointerLocator Instance;
        public GameObject LocatorVisual;
        public LayerMask RaycastMask;
        public float MaxRaycastDistance = 250f;

        private void Awake()
        {
            Instance = this;
            if (LocatorVisual == null) LocatorVisual = new GameObject("invisible pointer transform");
        }

        protected virtual void Update()
        {
            RaycastHit hit;
            Vector3 forwardDir = transform.forward;

            if (Physics.Raycast(transform.position, forwardDir, out hit, MaxRaycastDistance, RaycastMask.value))
            {
                if (hit.collider && hit.collider.gameObject)
                {
                    LocatorVisual.transform.position = hit.point;
                }
            }
        }
    }
}
