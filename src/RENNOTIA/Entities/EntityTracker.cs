/*
 * Keeps, per Entity, the list of EntityReferences that registered for it and answers lookups from
 * that map. Register adds a reference once to its entity's list, and Unregister takes it out and
 * drops the entry when the list empties. Find returns the first entry of the list. Other code
 * reaches it through Services as IEntityTracker.
 */
using System.Collections.Generic;
using RENNOTIA.Core;
using UnityEngine;

namespace RENNOTIA.Entities
{
    /// <summary>
    /// The scene's IEntityTracker. It registers itself with Services in Awake, so it must awake
    /// before any EntityReference (put it first in the scene).
    /// </summary>
    public class EntityTracker : MonoBehaviour, IEntityTracker, IService
    {
        /// <summary>
        /// Every live reference per Entity, in registration order; Find returns the oldest.
        /// </summary>
        private readonly Dictionary<Entity, List<EntityReference>> _references = new Dictionary<Entity, List<EntityReference>>();

        private void Awake()
        {
            // Registered under the interface, not the class, so Services.Locate<IEntityTracker>()
            // finds it; a second tracker awaking later replaces this one.
            Services.Register<IEntityTracker>(this);
        }

        public void Register(EntityReference entityReference)
        {
            Entity entity = entityReference.Entity;
            if (entity == null)
            {
                Debug.LogWarning("EntityReference " + entityReference.gameObject.GetNodePath() + " has no Entity and is not tracked.");
                return;
            }

            if (!_references.TryGetValue(entity, out List<EntityReference> list))
            {
                list = new List<EntityReference>();
                _references.Add(entity, list);
            }
            // Keeps a reference from being listed twice; List.Remove takes out only one
            // occurrence, so a duplicate would stay behind after Unregister.
            if (!list.Contains(entityReference))
            {
                list.Add(entityReference);
            }
        }

        public void Unregister(EntityReference entityReference)
        {
            Entity entity = entityReference.Entity;
            if (entity != null && _references.TryGetValue(entity, out List<EntityReference> list))
            {
                list.Remove(entityReference);
                // Dropping empty lists keeps every stored list non-empty, which Find's list[0]
                // relies on.
                if (list.Count == 0)
                {
                    _references.Remove(entity);
                }
            }
        }

        public EntityReference Find(Entity entity)
        {
            if (entity != null && _references.TryGetValue(entity, out List<EntityReference> list))
            {
                return list[0];
            }

            Debug.LogWarning("No EntityReference found for Entity " + (entity != null ? entity.name : "<null>"));
            return null;
        }
    }
}
