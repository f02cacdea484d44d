using UnityEngine;

namespace RENNOTIA.Entities
{
    /// <summary>
    /// Labels its GameObject with Tag assets, for EntityReference and LazyEntityReference lookups.
    /// </summary>
    public class TagReference : MonoBehaviour
    {
        [SerializeField] private Tag[] _tags = new Tag[0];

        public Tag[] Tags => _tags;
    }
}
