using RENNOTIA.BriviRex.GlobalEvents;
using UnityEngine;

namespace RENNOTIA.BriviRex.Pointer
{
    /// <summary>    
    /// Used to create a Global Event.
    /// </summary>        
    public class PointerInteractableGlobalEvent : GenericGlobalEvent<PointerInteractableUnityEvent, PointerInteractable>
    {
    }
}
