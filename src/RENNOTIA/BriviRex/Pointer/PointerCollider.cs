/*
 * The component tracks bricks inside a trigger sphere and keeps the nearest free connection field
 * among them. OnTriggerEnter adds the brick on the entering collider or its parents when that
 * brick has at least one free connection field; OnTriggerExit removes it. Update drops destroyed
 * bricks, then checks each tracked brick's closest free field and switches the stored field and
 * brick whenever one is nearer than the current field. ClosestBrick exposes the result. Enabling
 * or disabling the component turns the sphere collider on or off with it.
 */
namespace RENNOTIA.BriviRex.Pointer
{
    using System.Collections.Generic;
    using System.Linq;
    using LEGO;
    using UnityEngine;

    [RequireComponent(typeof(SphereCollider))]
    public class PointerCollider : MonoBehaviour
    {
        /// <summary>
        /// Bricks inside the sphere, each listed at most once, that had free fields when they
        /// entered.
        /// </summary>
        private readonly List<BaseBrick> _proximityBricks = new List<BaseBrick>();
        
        private SphereCollider _sphereCollider;

        /// <summary>
        /// The stored field is used only as the distance to beat in Update.
        /// </summary>
        private ConnectionField _closestField;
        public BaseBrick ClosestBrick
        {
            get { return _closestBrick; } 
        }

        private BaseBrick _closestBrick;

        private void Awake()
        {
            _sphereCollider = GetComponent<SphereCollider>();
        }
        
        private void OnTriggerEnter(Collider col)
        {
            BaseBrick hitBrick = col.GetComponentInParent<BaseBrick>();

            if (hitBrick != null)
            {
                // A null or empty set of free fields keeps the brick out of the list;
                // GetFreeConnectionFields is called twice here.
                if (_proximityBricks.Contains(hitBrick) == false && 
                    hitBrick.GetFreeConnectionFields() != null && 
                    hitBrick.GetFreeConnectionFields().Any())
                {
                    _proximityBricks.Add(hitBrick);
                }

                // With a single tracked candidate it is closest at once; Update then picks the
                // nearest field each frame.
                if (_proximityBricks.Count == 1 && _proximityBricks[0] == hitBrick)
                {
                    _closestBrick = hitBrick;
                    _closestField = hitBrick.FieldClosestToPoint(hitBrick.GetFreeConnectionFields(), transform.position);
                }
            }
        }

        private void OnTriggerExit(Collider col)
        {
            BaseBrick hitBrick = col.GetComponentInParent<BaseBrick>();

            if (hitBrick != null && _proximityBricks.Contains(hitBrick))
            {
                _proximityBricks.Remove(hitBrick);
            }

            // An exit from an untracked brick still clears the closest brick when the list is
            // empty; the closest brick leaving clears it too, and Update picks again.
            if (_proximityBricks.Count == 0 || hitBrick == _closestBrick)
            {
                _closestBrick = null;
                _closestField = null;
            }

        }

        private void Update()
        {
            if (_proximityBricks.Count > 0)
            {
                // Unity's == null is true for destroyed objects, so this drops entries whose brick
                // has been destroyed.
                _proximityBricks.RemoveAll(p => p == null);

                for(int i = 0; i < _proximityBricks.Count; i++)
                {
                    ConnectionField potentialCloseField = _proximityBricks[i].FieldClosestToPoint(_proximityBricks[i].GetFreeConnectionFields(), transform.position);

                    if (potentialCloseField != null)
                    {
                        // Squared distances rank the same as real distances without a square root;
                        // for example, fields 2 and 3 units away give 4 and 9.
                        float dist = (potentialCloseField.GetPosition() - transform.position).sqrMagnitude;

                        // Only a strictly nearer field replaces the current one, so the stored
                        // field stays chosen while its brick moves away, until a nearer field
                        // appears or OnTriggerExit clears it.
                        if (_closestField == null || dist < (_closestField.GetPosition() - transform.position).sqrMagnitude)
                        {
                            _closestField = potentialCloseField;

                            if (_closestBrick != _proximityBricks[i].gameObject)
                            {
                                _closestBrick = _proximityBricks[i];
                            }
                        }
                    }
                }
            }
        }

        private void OnEnable()
        {
            if (_sphereCollider != null)
            {
                _sphereCollider.enabled = true;
            }
        }

        private void OnDisable()
        {
            // Turning the collider off stops trigger events while the component is disabled.
            if (_sphereCollider != null)
            {
                _sphereCollider.enabled = false;
            }
        }
    }

}
