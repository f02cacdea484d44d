/*
 * Controls a book's hover and click effects. Awake hides the effect and handle and disables both
 * page colliders. Hovering toggles the effect until a full click locks it on. Four seconds later
 * TurnOffExtras clears the triggers, hides the effect, enables the pages and handle, and shows the
 * glow.
 */
using System.Collections;
using UnityEngine;

namespace RENNOTIA.BriviRex.Prototype.VFX
{
    public class BookModel : MonoBehaviour
    {
        public GameObject Book;
        public GameObject PageFlip;
        public GameObject FrontCoverDetails;
        public GameObject BackCoverDetails;
        public GameObject BookHandle;

        [SerializeField]
        private Animator _glowAnim;

        public GameObject FX;
        public Animator FXAnimator;

        public Collider LeftPage;
        public Collider RightPage;

        /// <summary>
        /// While this is true, hover changes are ignored.
        /// </summary>
        private bool FullClickLock;

        void Awake()
        {
            FX.SetActive(false);
            FullClickLock = false;
            LeftPage.enabled = false;
            RightPage.enabled = false;
            BookHandle.SetActive(false);
        }

        public void OnHoverChange(bool hovered)
        {
            if (!FullClickLock)
            {
                FX.SetActive(hovered);
                if (hovered)
                    FXAnimator.SetTrigger("Hover");
            }
        }

        public void OnFullClick()
        {
            FX.SetActive(true);
            FXAnimator.ResetTrigger("Hover");
            FXAnimator.SetTrigger("OnClick");
            FullClickLock = true;
            StartCoroutine(TurnOffExtras(4f));
        }

        public IEnumerator TurnOffExtras(float Seconds)
        {
            yield return new WaitForSeconds(Seconds);
            FullClickLock = false;
            FXAnimator.ResetTrigger("Hover");
            FXAnimator.ResetTrigger("OnClick");
            FX.SetActive(false);
            LeftPage.enabled = true;
            RightPage.enabled = true;
            BookHandle.SetActive(true);
            // The glow is set only on an initialized animator, since SetBool on an uninitialized
            // one has no effect.
            if (_glowAnim.isInitialized)
            {
                _glowAnim.SetBool("show", true);
            }
        }
    }
}
