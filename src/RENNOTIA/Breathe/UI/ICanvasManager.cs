using RENNOTIA.Entities;

namespace RENNOTIA.Breathe.UI
{
    /// <summary>
    /// The canvas stack as a service (CanvasManager registers itself in Start): canvases are
    /// addressed by their Entity.
    /// </summary>
    public interface ICanvasManager
    {
        void ShowOnTop(Entity mCanvasEntity);
        void Dismiss(Entity mCanvasEntity);
    }
}
