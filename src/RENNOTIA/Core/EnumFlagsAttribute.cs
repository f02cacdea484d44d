using UnityEngine;

namespace RENNOTIA.Core
{
    /// <summary>
    /// Editor marker: the inspector draws the [Flags] enum field as a multi-select mask. No run-time
    /// effect.
    /// </summary>
    public class EnumFlagsAttribute : PropertyAttribute
    {
    }
}
