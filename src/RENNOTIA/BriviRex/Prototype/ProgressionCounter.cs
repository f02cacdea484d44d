/*
 * A MonoBehaviour that shows a brick-progress label through a TMP_Text and drives two animator
 * effects, glow and poof. The text property reads and writes the label directly. Effects are shown
 * by activating their GameObjects and are hidden through the CloseAnimator coroutine, which waits
 * and then deactivates them.
 */
using TMPro;
using UnityEngine;

namespace RENNOTIA.BriviRex.Prototype {

    public class ProgressionCounter : MonoBehaviour {

        public TMP_Text textMeshPro;
        public Animator glow;
        public Animator poof;
        public int TotalAvailableBricks;
        public int ClaimedBricksCount;

        public string text {
            get {
                return textMeshPro.text;
            }
            set {
                textMeshPro.text = value;
            }
        }

        public void UpdateProgressionTotal() {
            // Sets both counts to zero in one chained assignment.
            TotalAvailableBricks = ClaimedBricksCount = 0;
        }

        public void SetActive(bool active) {
            gameObject.SetActive(active);
        }

        public void SetGlow(bool active) {
            if (glow == null) {
                return;
            }

            if (active) {
                if (!glow.gameObject.activeSelf) {
                    glow.gameObject.SetActive(true);
                }

                // The show parameter is set only if the animator is already initialized.
                if (glow.isInitialized) {
                    glow.SetBool("show", true);
                }
            }
            else if (glow.isInitialized && glow.gameObject.activeSelf) {
                glow.SetBool("show", false);
                // show is cleared before the 0.15 s wait, so the animator can react before
                // CloseAnimator disables the object.
                StartCoroutine(CloseAnimator(glow, 0.15f));
            }
        }

        public void SetPoof(bool active) {
            if (active && !poof.gameObject.activeSelf) {
                poof.gameObject.SetActive(true);
            }
            else if (poof.isInitialized && poof.gameObject.activeSelf) {
                // Poof is disabled after a 1.5 s wait, and unlike glow no parameter is cleared
                // first.
                StartCoroutine(CloseAnimator(poof, 1.5f));
            }
        }

        /// <summary>
        /// Waits only when the animator is initialized; otherwise it deactivates the GameObject on
        /// the coroutine's first step.
        /// </summary>
        System.Collections.IEnumerator CloseAnimator(Animator anim, float waitTime) {
            if (anim.isInitialized) {
                yield return new WaitForSeconds(waitTime);
            }

            anim.gameObject.SetActive(false);
        }
    }

}
