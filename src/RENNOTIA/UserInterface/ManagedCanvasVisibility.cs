namespace RENNOTIA.UserInterface
{
    /// <summary>
    /// Visibility of a ManagedCanvas: Out → OutToIn → In and In → InToOut → Out. Unknown, the
    /// default, is treated like Out.
    /// </summary>
    public enum ManagedCanvasVisibility
    {
        Unknown,
        Out,
        OutToIn,
        In,
        InToOut
    }
}
