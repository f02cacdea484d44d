/*
 * Leaves a trail behind a moving object by recycling its child transforms as a fixed pool. Every
 * Period seconds Update hands the next child, round-robin, to a coroutine that pins it at a random
 * point near the emitter and shrinks it to nothing over Lifetime, optionally turning it. OnDisable
 * stops every running particle and drops the pool, so it is rebuilt on the next enable.
 */
using System.Collections;
using UnityEngine;

namespace RENNOTIA.BriviRex.VFX
{
    public class TrailFX : MonoBehaviour
    {
        public float PositionOffset = 1f;
        public bool RandomRotation;
        public float Lifetime;
        public float Period;
        private Transform[] pool;
        private float timer;
        /// <summary>
        /// Index of the next child to launch; with 10 children and Period 0.1 each child is reused
        /// every second.
        /// </summary>
        private int counter;

        void Start()
        {
            if (pool == null)
            {
                pool = new Transform[transform.childCount];
                for (var i = 0; i < pool.Length; i++)
                {
                    pool[i] = transform.GetChild(i);
                    pool[i].gameObject.SetActive(false);
                }
            }
            else
            {
                for (var i = 0; i < pool.Length; i++)
                    pool[i].gameObject.SetActive(false);
            }
        }
        
        void OnEnable()
        {
            // Rebuilding and hiding here also clears children left visible when OnDisable stopped
            // their coroutines mid-life.
            if (pool == null)
            {
                pool = new Transform[transform.childCount];
                for (var i = 0; i < pool.Length; i++)
                {
                    pool[i] = transform.GetChild(i);
                    pool[i].gameObject.SetActive(false);
                }
            }
            else
            {
                for (var i = 0; i < pool.Length; i++)
                    pool[i].gameObject.SetActive(false);
            }
        }

        void OnDisable()
        {
            StopAllCoroutines();
            pool = null;
        }
        
        void Update()
        {
            timer += Time.deltaTime;
            
            // At most one particle starts per frame; the time left over counts towards the next.
            if (timer >= Period)
            {
                // Subtracting instead of zeroing keeps the average rate: Period 0.1 with 0.04 s
                // frames reaches 0.12, spawns once and carries 0.02 over.
                timer -= Period;
                StartCoroutine(StartParticle(pool[counter]));
                counter = (counter + 1) % pool.Length;
            }
        }

        IEnumerator StartParticle(Transform part)
        {
            var part_lifetime = Lifetime;
            // Fixed in world space at launch, inside a cube of half-width PositionOffset around
            // the emitter.
            var staypos = new Vector3(
                transform.position.x + Random.Range(-PositionOffset, PositionOffset),
                transform.position.y + Random.Range(-PositionOffset, PositionOffset),
                transform.position.z + Random.Range(-PositionOffset, PositionOffset));

            Vector3 startRot = new Vector3();
            Vector3 endRot = new Vector3();
            if (RandomRotation)
            {
                // Integer Random.Range overloads: whole degrees 0..359 for the start, and -30..29
                // offsets from the child's current angles for the end.
                startRot = new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
                endRot = new Vector3(part.eulerAngles.x + Random.Range(-30, 30), part.eulerAngles.y + Random.Range(-30, 30), part.eulerAngles.z + Random.Range(-30, 30));
            }

            part.gameObject.SetActive(true);
            while (part_lifetime > 0f)
            {
                part_lifetime -= Time.deltaTime;
                // ratio falls from near 1 to 0, so with Lifetime 2 the particle is at scale 0.75
                // after 0.5 s, and Lerp turns it from startRot toward endRot.
                var ratio = part_lifetime / Lifetime;
                part.localScale = new Vector3(ratio, ratio, ratio);
                // Reasserting the world position each frame holds the particle still while the
                // emitter moves.
                part.position = staypos;
                if(RandomRotation)
                    part.eulerAngles = Vector3.Lerp(endRot, startRot, ratio);

                yield return null;
            }

            part.gameObject.SetActive(false);
            part.localPosition = Vector3.zero;
        }
    }
}
