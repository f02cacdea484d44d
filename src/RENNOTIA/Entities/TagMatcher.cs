using System.Collections.Generic;

namespace RENNOTIA.Entities
{
    /// <summary>
    /// A condition on a set of tags: every tag of the first set, at least one of the second (when
    /// given) and none of the third. A null set places no condition.
    /// </summary>
    public class TagMatcher
    {
        private readonly Tag[] _all;
        private readonly Tag[] _any;
        private readonly Tag[] _none;

        public TagMatcher(Tag[] all, Tag[] any, Tag[] none)
        {
            _all = all ?? new Tag[0];
            _any = any ?? new Tag[0];
            _none = none ?? new Tag[0];
        }

        public bool Matches(ICollection<Tag> tags)
        {
            foreach (Tag tag in _all)
            {
                if (!tags.Contains(tag)) return false;
            }
            foreach (Tag tag in _none)
            {
                if (tags.Contains(tag)) return false;
            }
            if (_any.Length == 0) return true;
            foreach (Tag tag in _any)
            {
                if (tags.Contains(tag)) return true;
            }
            return false;
        }
    }
}
