namespace RENNOTIA.Entities
{
    /// <summary>
    /// Registry of the live EntityReferences, keyed by their Entity.
    /// </summary>
    public interface IEntityTracker
    {
        void Register(EntityReference entityReference);
        void Unregister(EntityReference entityReference);
        EntityReference Find(Entity entity);
    }
}
