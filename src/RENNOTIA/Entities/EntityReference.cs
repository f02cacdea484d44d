/*
 * Links a GameObject to an Entity asset and indexes the TagReference components in its hierarchy
 * by tag. Awake registers it with the IEntityTracker found through Services, and OnDestroy
 * unregisters it. The index is built from all child TagReferences, inactive ones included, on
 * first use and is then cached. Tag references added or removed after that are not seen. Lookups
 * return the first match, all matches, or null when a tag is absent.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using RENNOTIA.Core;
using UnityEngine;

namespace RENNOTIA.Entities
{
    public class EntityReference : MonoBehaviour
    {
        [SerializeField]
        private Entity _entity;
 
        public Entity Entity => _entity;

        private Dictionary<Tag, List<TagReference>> _tagToRefs;

        private Dictionary<Tag, List<TagReference>> TagToRefs
        {
            get
            {
                if (_tagToRefs != null) return _tagToRefs;

                TagReference[] allTagRefs = GetComponentsInChildren<TagReference>(includeInactive: true);
                _tagToRefs = new Dictionary<Tag, List<TagReference>>(allTagRefs.Length);
                for (var i = 0; i < allTagRefs.Length; i++)
                {
                    // If a TagReference lists the same tag twice, it is added to that tag's list
                    // twice.
                    for (var index = 0; index < allTagRefs[i].Tags.Length; index++)
                    {
                        Tag tag = allTagRefs[i].Tags[index];
                        if (!_tagToRefs.TryGetValue(tag, out var list))
                        {
                            _tagToRefs.Add(tag, new List<TagReference>() { allTagRefs[i] });
                            continue;
                        }

                        list.Add(allTagRefs[i]);
                    }
                }

                return _tagToRefs;
            }
        }

        private TagMatcher _tagMatcher;

        /// <summary>
        /// Built once from the tags in the index, and later index changes are not picked up.
        /// </summary>
        public TagMatcher TagMatcher => _tagMatcher ?? (_tagMatcher = new TagMatcher(TagToRefs.Keys.ToArray(), null, null));

        private void Awake()
        {
            Services.Locate<IEntityTracker>().Register(this);
        }

        private void OnDestroy()
        {
            Services.Locate<IEntityTracker>().Unregister(this);
        }

        public bool HasTag(Tag searchTag) => TagToRefs.ContainsKey(searchTag);

        [CanBeNull]
        public TagReference Get(Tag searchTag)
        {
            if (TagToRefs.TryGetValue(searchTag, out List<TagReference> result) && result.Count > 0)
                return result[0];

            return null;
        }

        [CanBeNull] public List<TagReference> GetAll(Tag searchTag) => TagToRefs.TryGetValue(searchTag, out var result) ? result : null;
    }
}
