using UnityEngine;
using RENNOTIA.Core;
using UI.Tango;

namespace RENNOTIA.BriviRex.Core
{
    /// <summary>
    /// The Tango UI service; registers itself in Awake, so it must come before its users.
    /// </summary>
    public class TangoUIManager : MonoBehaviour, ITangoUIManager, IService
    {
        [SerializeField] private TangoHotBarUI _hotBar;

        public TangoHotBarUI HotBar { get { return _hotBar; } }

        private void Awake()
        {
            if (_hotBar == null)
            {
                _hotBar = GetComponentInChildren<TangoHotBarUI>(true);
            }
            Services.Register<ITangoUIManager>(this);
        }
    }
}
