using System;
using UnityEngine;

namespace RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI
{
    /// <summary>
    /// A UI element with one look per state: Looks holds one object per TMode value, in order;
    /// the look of the current state is shown and the others hidden.
    /// </summary>
    public abstract class StateLooks<TMode> : MonoBehaviour where TMode : struct, Enum
    {
        public GameObject[] Looks = new GameObject[0];

        private TMode _state;

        protected TMode State
        {
            get { return _state; }
            set
            {
                _state = value;
                ShowLook();
            }
        }

        protected virtual void Awake()
        {
            ShowLook();
        }

        private void ShowLook()
        {
            int index = Convert.ToInt32(_state);
            for (int i = 0; i < Looks.Length; i++)
            {
                if (Looks[i] != null)
                {
                    Looks[i].SetActive(i == index);
                }
            }
        }
    }
}
