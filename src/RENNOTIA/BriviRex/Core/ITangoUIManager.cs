using UI.Tango;

namespace RENNOTIA.BriviRex.Core
{
    /// <summary>
    /// Service (Services.Locate) giving access to the Tango/AR UI.
    /// </summary>
    public interface ITangoUIManager
    {
        TangoHotBarUI HotBar { get; }
    }
}
