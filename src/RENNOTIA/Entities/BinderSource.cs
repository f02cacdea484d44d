/*
 * Describes where a binding runs: an optional executing GameObject, an optional parent source, and
 * the nearest EntityReference on that object or one of its ancestors.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace RENNOTIA.Entities
{
    public class BinderSource : IBinderSource
    {
        /// <summary>
        /// Shared instance with no GameObject, no parent and no EntityReference.
        /// </summary>
        public static readonly BinderSource Empty = new BinderSource(null);
    
        public BinderSource([CanBeNull] GameObject executor, [CanBeNull] IBinderSource parent = null)
        {
            this.Parent = parent;
            this.GameObject = executor;
            if (GameObject == null)
            {
                return;
            }

            // Checks the object itself and then each ancestor, stopping at the first
            // EntityReference; if none is found, the property is left null.
            for (var t = GameObject.transform; t; t = t.parent)
            {
                this.EntityReference = t.GetComponent<EntityReference>();

                if (this.EntityReference)
                {
                    break;
                }
            }
        }

        public IBinderSource Parent { get; private set; }
        public GameObject GameObject { get; private set; }
        public EntityReference EntityReference { get; private set; }
    }
}
