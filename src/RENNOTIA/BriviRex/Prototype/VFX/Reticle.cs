/*
 * Tracks the pointer reticle through three states and keeps its Animator and the shared
 * TangoReticleUI and PaintButtonUI singletons in step. Each On/Off pair checks rstate first, so
 * repeated or out-of-state calls are ignored and a trigger fires only on a real transition. Focus
 * changes count only in Normal. The hover, held and idle paths pick a reticle mode by whether
 * InputController is in PAINT mode. FXReticlePoof separately replays a detached poof effect at the
 * reticle's position and hides it a second later.
 */
using UnityEngine;
using System.Collections;
using RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI;
using RENNOTIA.BriviRex.Prototype.Pointer;

namespace RENNOTIA.BriviRex.Prototype.VFX
{
    /// <summary>
    /// animates (reticle)
    /// </summary>
    public class Reticle : MonoBehaviour
    {
        public enum ReticleState
        {
            Normal,
            Held,
            Laser
        }

        public Animator ReticleAnimator;
        public GameObject rotateIconC;

        public GameObject nudgeIconC;

        public GameObject LaserReticlePoof;
        /// <summary>
        /// Set once onFocus has fired without a matching offFocus, so repeated focus calls don't
        /// re-fire triggers.
        /// </summary>
        private bool focused = false;

        /// <summary>
        /// The pending hide timer for LaserReticlePoof, kept so a new poof can cancel it.
        /// </summary>
        private Coroutine laserPoofCoroutine;

        public ReticleState rstate = ReticleState.Normal;

        public void OnFocus()
        {
            if (!focused && rstate == ReticleState.Normal)
            {
                ReticleAnimator.SetTrigger("onFocus");
                TangoReticleSetHover();
                focused = true;
            }
        }

        public void OffFocus()
        {
            if (focused && rstate == ReticleState.Normal)
            {
                ReticleAnimator.SetTrigger("offFocus");
                TangoReticleSetIdle();
                focused = false;
            }
        }

        public void OnHeld()
        {
            if (rstate == ReticleState.Normal)
            {
                rstate = ReticleState.Held;

                ReticleAnimator.SetTrigger("onHeld");
                TangoReticleSetHeld();
                // OnRotate is empty, so holding changes only the animator and UI state.
                OnRotate();
            }
        }

        public void OffHeld()
        {
            if (rstate == ReticleState.Held)
            {
                rstate = ReticleState.Normal;

                // The trigger and idle UI update are skipped when the animator is inactive, but
                // rstate and OffRotate still reset.
                if(ReticleAnimator.isActiveAndEnabled)
                {
                    ReticleAnimator.SetTrigger("offHeld");
                    TangoReticleSetIdle();
                }
                OffRotate();
            }
        }

        public void OnLaser()
        {
            // Laser can be entered from Normal or Held; coming from Held leaves rstate at Laser,
            // so a later OffHeld does nothing.
            if (rstate != ReticleState.Laser)
            {
                rstate = ReticleState.Laser;

                ReticleAnimator.SetTrigger("onLaser");
            }
        }

        public void OffLaser()
        {
            if (rstate == ReticleState.Laser)
            {
                rstate = ReticleState.Normal;

                ReticleAnimator.SetTrigger("offLaser");
                // Marking focused means the next OffFocus in Normal fires offFocus and resets the
                // UI to idle, while OnFocus stays blocked until then.
                focused = true;
            }
        }

        public void OnRotate()
        {
        }

        public void OffRotate()
        {
        }

        public void OnNudge()
        {
        }

        public void OffNudge()
        {
        }

        public void FXReticlePoof()
        {
            if (gameObject.activeSelf)
            {
                // Toggling off then on restarts the poof even if it is still playing.
                LaserReticlePoof.SetActive(false);
                LaserReticlePoof.SetActive(true);
                // Stopping the old timer keeps it from hiding this new poof early.
                if (laserPoofCoroutine != null)
                {
                    StopCoroutine(laserPoofCoroutine);
                }

                // Parenting and zeroing localPosition moves the poof onto the reticle; detaching
                // then leaves it at that world point while the reticle moves on.
                LaserReticlePoof.transform.parent = transform;
                LaserReticlePoof.transform.localPosition = Vector3.zero;

                LaserReticlePoof.transform.parent = null;

                laserPoofCoroutine = StartCoroutine(FXReticlePoofCo());
            }
        }

        IEnumerator FXReticlePoofCo()
        {
            // Scaled time, so the one-second hide follows Time.timeScale.
            yield return new WaitForSeconds(1);
            LaserReticlePoof.SetActive(false);
        }

        /// <summary>
        /// Sets reticle to idle states.
        /// </summary>
        public void TangoReticleSetIdle()
        {
            // first check if paint mode then set reticle.
            if (InputController.Instance.CurrentControllerMode == InputController.ControllerMode.PAINT)
            {
                TangoReticleUI.Instance.ReticleState = TangoReticleUI.ReticleMode.PaintIdle;
                // An active PaintOn button is left alone; any other button state drops to
                // PaintIdle.
                if (PaintButtonUI.Instance.PaintButtonState != PaintButtonUI.PaintButtonMode.PaintOn)
                {
                    PaintButtonUI.Instance.PaintButtonState = PaintButtonUI.PaintButtonMode.PaintIdle;

                }

            }
            else
            {
                TangoReticleUI.Instance.ReticleState = TangoReticleUI.ReticleMode.HandIdle;
            }
        }

        /// <summary>
        /// Sets reticle to hover states.
        /// </summary>
        public void TangoReticleSetHover()
        {
            // first check if paint mode then set reticle.
            if (InputController.Instance.CurrentControllerMode == InputController.ControllerMode.PAINT)
            {
                TangoReticleUI.Instance.ReticleState = TangoReticleUI.ReticleMode.PaintHover;
            }
            else
            {
                TangoReticleUI.Instance.ReticleState = TangoReticleUI.ReticleMode.HandHover;
            }
        }

        /// <summary>
        /// Sets reticle to selected states.
        /// </summary>
        public void TangoReticleSetHeld()
        {
            // first check if paint mode then set reticle.
            if (InputController.Instance.CurrentControllerMode == InputController.ControllerMode.PAINT)
            {
                TangoReticleUI.Instance.ReticleState = TangoReticleUI.ReticleMode.PaintOn;
            }
            else
            {
                TangoReticleUI.Instance.ReticleState = TangoReticleUI.ReticleMode.HandFocus;
            }
        }

        public void PaintButtonHover()
        {
            PaintButtonUI.Instance.PaintButtonState = PaintButtonUI.PaintButtonMode.PaintHover;
        }
    }
}
