namespace RENNOTIA.Core
{
    /// <summary>
    /// Marks objects that register themselves in Services. Empty by design.
    /// </summary>
    public interface IService
    {
    }
}
