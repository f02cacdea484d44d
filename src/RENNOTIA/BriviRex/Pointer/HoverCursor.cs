using UnityEngine;

namespace RENNOTIA.BriviRex.Pointer
{
    /// <summary>
    /// Marks a cursor object under a PointerInteractable: the interactable shows it while hovered
    /// and moves it onto the hit point. It has no behaviour of its own, by design.
    /// </summary>
    public class HoverCursor : MonoBehaviour
    {
    }
}
