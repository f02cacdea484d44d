/*
 * Empty component whose only effect is requiring a RectTransform on its GameObject.
 */
using UnityEngine;
using UI.Tango;

namespace RENNOTIA.BriviRex.Assets.Code.Prototype.Tango.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ButtonRotator : MonoBehaviour
    {
    }
}
