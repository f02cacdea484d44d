/*
 * Drives a callout effect through three states. While Attached, it follows the action graph its
 * agent is running. GoToBook detaches the callout and flies it to the book along a randomly bent
 * path. After LerpDuration it switches to bursting, turns on the book's sparkles and plays their
 * sound. After ExplodeLerpDuration it hides the sparkles and destroys itself. Leaving play mode
 * destroys it whatever its state.
 */
using RENNOTIA.BriviRex.Controllers;
using RENNOTIA.BriviRex.Prototype.BRAINz;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.BriviRex.Prototype
{
    public class CalloutFXController : MonoBehaviour
    {
        public enum State
        {
            Attached,
            FloatingBookward,
            BurstingFinally
        }
        public State state = State.Attached;

        public BRAINzVignetteRuntimeGraph syncToThisOnAgent;
        public Agent agent;

        public float LerpDuration = .6f;
        public TrailRenderer trail;
        public AnimationCurve tweenCurve;
        public float curveOffset = 20;
        public float ExplodeLerpDuration = 4.0f;

        private Vector3 StartPos;
        private Vector3 FakeCurve;
        private Vector3 FakeConst;
        private float FloatStartTime;
        private float ExplodeStartTime;

        /// <summary>
        /// Each read gives a new random number in [-1, 1]. Its sign picks which side the flight
        /// path bends toward.
        /// </summary>
        public float flip
        {
            get
            {
                return Random.value*2-1;
            }
        }
        /// <summary>
        /// Each read gives a new random number in [0.5, 1].
        /// </summary>
        public float upRange{
            get
            {
                return Random.value * .5f+.5f;
            }
        }

        void Update()
        {
            if(GameManager.Instance.FSM.State != GameManager.GameMode.PLAY_MODE)
            {
                // Destroy only takes effect at the end of the frame, so the rest of this Update
                // still runs.
                Destroy(gameObject);
            }


            if (state == State.Attached && agent.CurrentActionGraphRuntime != syncToThisOnAgent)
            {
                // If the tracked graph has negative priority, the callout switches to whatever
                // graph the agent runs now and stays alive. Otherwise the change removes the
                // callout.
                if ( syncToThisOnAgent.Priority < 0 ) {
                    syncToThisOnAgent = agent.CurrentActionGraphRuntime;	
                } else {
                    StartCoroutine( SilentlyDieCo() );
                }
            }

            if (state == State.FloatingBookward)
            {
                // The offset shrinks from FakeConst to zero as tweenT goes to 1, so the path bends
                // but still lands on the book. For example, curveOffset 20, flip 0.5 and up 0.75
                // give FakeConst (10, 15, -15), so at tweenT 0.5 the target is the book plus (5,
                // 7.5, -7.5).
                float tweenT = tweenCurve.Evaluate((Time.time - FloatStartTime) / LerpDuration);
                FakeCurve.y = FakeConst.y * (1f-tweenT);
                FakeCurve.x = FakeConst.x * (1f-tweenT);
                FakeCurve.z = FakeConst.z * (1f-tweenT);
                transform.position = Vector3.Lerp(StartPos, BookController.Instance.transform.position+FakeCurve, tweenT);

                // The switch happens on the first frame past LerpDuration, so that frame evaluates
                // the curve slightly beyond 1.
                if (Time.time - FloatStartTime > LerpDuration)
                {
                    state = State.BurstingFinally;
                    ExplodeStartTime = Time.time;
                    GetComponent<Animator>().SetInteger("calloutState", 0);
                    BookController.Instance.FXCalloutSparkles.gameObject.SetActive(true);
                    BookController.Instance.PlayAudio(BookController.AudioType.CALLOUT_SPARKLES);
                }
            }

            if (state == State.BurstingFinally)
            {
                if (Time.time - ExplodeStartTime > ExplodeLerpDuration)
                {
                    BookController.Instance.FXCalloutSparkles.gameObject.SetActive(false);
                    Destroy(gameObject);
                }
            }
        }

        /// <summary>
        /// There is no yield before the work, so all of it runs at once inside StartCoroutine.
        /// </summary>
        IEnumerator SilentlyDieCo() {
            Debug.Log("DELETING AGENT THINGS: " + agent.CurrentActionGraphRuntime + ": " +syncToThisOnAgent );
            GetComponent<Animator>().SetInteger("calloutState", 0);
            transform.SetParent(null);
            Destroy( gameObject );
            yield break;
        }

        /// <summary>
        /// Records the start time and position, then unparents the callout so its former parent no
        /// longer moves it.
        /// </summary>
        public void GoToBook()
        {
            state = State.FloatingBookward;
            FloatStartTime = Time.time;
            StartPos = transform.position;
            transform.SetParent(null);
            GetComponent<Animator>().SetInteger("calloutState", 2);
            FakeCurve = Vector3.zero;
            float up = upRange;
            // Reuses one random magnitude for y and for negative z, so the rise and the backward
            // swing match.
            FakeConst = new Vector3(curveOffset*flip, curveOffset*up, -curveOffset*up);
        }
    }
}
