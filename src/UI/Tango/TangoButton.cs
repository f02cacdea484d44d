using UnityEngine.UI;

namespace UI.Tango
{
    /// <summary>
    /// Button of the Tango UI; the challenges bar turns its interactable state on and off.
    /// </summary>
    public class TangoButton : Button
    {
    }
}
