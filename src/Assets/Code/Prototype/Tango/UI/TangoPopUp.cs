/*
 * Popup that closes itself via Enter(false): Confirm first invokes ConfirmCB when one is set,
 * while Cancel only closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI;

namespace Assets.Code.Prototype.Tango.UI
{
    public class TangoPopup : SubBarUI
    {
        public Action ConfirmCB;

        public void Cancel()
        {
            Enter(false);
        }
        public void Confirm()
        {
            if (ConfirmCB != null)
            {
                ConfirmCB();
            }
            Enter(false);
        }
    }
}
