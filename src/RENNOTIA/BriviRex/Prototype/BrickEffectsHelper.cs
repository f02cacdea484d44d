/*
 * Plays feedback effects for bricks. Start builds a small pool of placement-effect animators as
 * children of this object. PlaceBrick shakes the brick, puts the two pooled effects on opposite
 * corners of the brick's lower face, picking the pair by the pointer's viewing direction, then
 * orients and plays them. BrickExplode shows one reusable explosion object and hides it again
 * after a delay. PlaceBrick indexes the pool, so it needs Start to have run first.
 */
using RENNOTIA.BriviRex.VFX;
using System.Collections;
using System.Collections.Generic;
using LEGO;
using RENNOTIA.BriviRex.Prototype.Pointer;
using UnityEngine;

namespace RENNOTIA.BriviRex.Prototype
{
    public class BrickEffectsHelper : MonoBehaviour
    {
        public TransformShake blockShaker;

        public Animator fx_placeBlockPrefab;
        public GameObject fx_brickExplode;
        private Animator[] _fxPlaceBlocks;
        private Transform[] _fxPlaceBlockTransforms;
        /// <summary>
        /// PlaceBrick positions exactly indices 0 and 1, so a different count needs matching
        /// changes there.
        /// </summary>
        private readonly int NUM_PLACEMENT_FX = 2;
        private readonly int PLACE_ANIM = Animator.StringToHash("place_place");

        void Start ()
        {
            // Keeps the pool from being built twice.
            if (_fxPlaceBlocks == null)
            {
                _fxPlaceBlocks = new Animator[NUM_PLACEMENT_FX];
                _fxPlaceBlockTransforms = new Transform[NUM_PLACEMENT_FX];
                for (int i = 0; i < NUM_PLACEMENT_FX; i++)
                {
                    Animator temp = Instantiate(fx_placeBlockPrefab);
                    _fxPlaceBlocks[i] = temp;
                    _fxPlaceBlockTransforms[i] = temp.transform;
                    // Passing false keeps the instance's transform values relative to this object
                    // instead of preserving its world placement.
                    _fxPlaceBlockTransforms[i].SetParent(transform, false);
                }
            }
        }

        public void PlaceBrick(BaseBrick brick)
        {
            if (blockShaker != null)
            {
                blockShaker.Shake(brick.transform);
            }

            Transform brickTransform = brick.transform;
            Vector3 center = brick.Center;
            // The pointer-to-centre vector. Its flattened form chooses the corners, and its
            // reverse becomes the effects' up direction.
            Vector3 relativeCameraPos =  center - InputController.Instance.Pointer.transform.position;
            Vector3 cam = relativeCameraPos;
            cam.y = 0f;
            cam.Normalize();
            // Negating y picks the lower face. The second vector also flips x, giving the other
            // diagonal. Both are taken into world space by the brick's rotation and scale.
            Vector3 worldExtentsTopRight = brickTransform.TransformVector(Vector3.Scale(brick.bounds.extents, new Vector3(1f, -1f, 1f)));
            Vector3 worldExtentsBottRight = brickTransform.TransformVector(Vector3.Scale(brick.bounds.extents, new Vector3(-1f, -1f, 1f)));
            float dotTopRight = Vector3.Dot(cam, Vector3.Scale(new Vector3(1f, 0f, 1f), worldExtentsTopRight).normalized);
            float dotBottRight = Vector3.Dot(cam, Vector3.Scale(new Vector3(1f, 0f, 1f), worldExtentsBottRight).normalized);
            Vector3 extentsToUse = new Vector3(1f, -1f, 1f);
            // Uses the diagonal whose horizontal direction is closer to perpendicular to the view.
            // For example, with dotTopRight 0.9 and dotBottRight 0.1, x flips, and the effects go
            // to local corners (-x,-y,+z) and (+x,-y,-z).
            if (Mathf.Abs(dotBottRight) < Mathf.Abs(dotTopRight))
            {
                extentsToUse.x *= -1;
            }
            _fxPlaceBlockTransforms[0].position = center + brickTransform.TransformVector(Vector3.Scale(brick.bounds.extents, extentsToUse));
            _fxPlaceBlockTransforms[1].position = center + brickTransform.TransformVector(Vector3.Scale(brick.bounds.extents, Vector3.Scale(extentsToUse, new Vector3(-1, 1, -1))));

            for (int i = 0; i < NUM_PLACEMENT_FX; i++)
            {
                // Each effect faces the brick centre, with its up pointing back toward the
                // pointer.
                Vector3 blockForward = (center - _fxPlaceBlockTransforms[i].position).normalized;
                Vector3 up = -relativeCameraPos.normalized;
                _fxPlaceBlockTransforms[i].rotation = Quaternion.LookRotation(blockForward, up);
                // If the effect's right axis points downward, a 180-degree roll about its own
                // forward axis flips it upright.
                if (Vector3.Dot(_fxPlaceBlockTransforms[i].right, Vector3.up) < 0f)
                {
                    _fxPlaceBlockTransforms[i].localRotation *= Quaternion.Euler(Vector3.forward * 180f);
                }
                _fxPlaceBlocks[i].Play(PLACE_ANIM);
            }
        }

        public void BrickExplode()
        {
            fx_brickExplode.SetActive(true);
            StopAllCoroutines();
            StartCoroutine(ResetFXBrickExplode());
        }

        private IEnumerator ResetFXBrickExplode()
        {
            // The same effect object is reused; a new explosion stops the earlier timer, so each
            // shows for the full 1.5 seconds.
            yield return new WaitForSeconds(1.5f);
            fx_brickExplode.SetActive(false);
        }
    }
}
