using UnityEngine;

namespace RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI
{
    /// <summary>
    /// One challenge hint page of the challenges bar, found by chapter and page index. Its look
    /// follows Unlocked and BricksClaimed through the animator's "Unlocked" and "BricksClaimed" bools;
    /// the animator is refreshed on enable and whenever NeedAnimatorStateUpdate is set.
    /// </summary>
    public class Hint : MonoBehaviour
    {
        [SerializeField] private int _chapter;
        [SerializeField] private int _pageIndex;
        [SerializeField] private Animator _animator;

        public int Chapter { get { return _chapter; } }
        public int PageIndex { get { return _pageIndex; } }
        public bool Unlocked { get; set; }
        public bool BricksClaimed { get; set; }
        public bool NeedAnimatorStateUpdate { get; set; }

        private void OnEnable()
        {
            NeedAnimatorStateUpdate = true;
        }

        private void Update()
        {
            if (!NeedAnimatorStateUpdate)
            {
                return;
            }
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
            }
            if (_animator != null)
            {
                _animator.SetBool("Unlocked", Unlocked);
                _animator.SetBool("BricksClaimed", BricksClaimed);
            }
            NeedAnimatorStateUpdate = false;
        }
    }
}
