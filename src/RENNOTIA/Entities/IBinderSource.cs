using UnityEngine;

namespace RENNOTIA.Entities
{
    /// <summary>
    /// Context of a binding: the parent context, the executing GameObject and the nearest
    /// EntityReference above it.
    /// </summary>
    public interface IBinderSource
    {
        IBinderSource Parent { get; }
        GameObject GameObject { get; }
        EntityReference EntityReference { get; }
    }
}
