// Plain stand-in (not the game's own code): the data of the customizable character's heads and
// bodies. Nothing in the code reads it; Preloader only holds a reference.
using UnityEngine;

namespace RENNOTIA.BriviRex.Prototype
{
    public class HeadBodyData : ScriptableObject
    {
    }
}
