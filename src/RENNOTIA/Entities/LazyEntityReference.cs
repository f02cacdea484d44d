using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace RENNOTIA.Entities
{
    /// <summary>
    /// Finds tagged children like EntityReference.Get, but without an Entity or the tracker: each
    /// tag is searched for on first request (inactive children included) and the answer cached.
    /// </summary>
    public class LazyEntityReference : MonoBehaviour
    {
        private readonly Dictionary<Tag, TagReference> _found = new Dictionary<Tag, TagReference>();

        [CanBeNull]
        public TagReference Get(Tag tag)
        {
            if (tag == null)
            {
                return null;
            }

            // A cached reference that has since been destroyed is looked up again.
            if (_found.TryGetValue(tag, out TagReference cached) && cached != null)
            {
                return cached;
            }

            foreach (TagReference tagReference in GetComponentsInChildren<TagReference>(true))
            {
                if (System.Array.IndexOf(tagReference.Tags, tag) >= 0)
                {
                    _found[tag] = tagReference;
                    return tagReference;
                }
            }
            return null;
        }
    }
}
