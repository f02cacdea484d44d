namespace RENNOTIA.UserInterface
{
    /// <summary>
    /// State of one ManagedTransition; NotSet is the default and follows a completed transition
    /// that had a callback.
    /// </summary>
    public enum ManagedTransitionState
    {
        NotSet,
        In,
        Out,
        TransitioningIn,
        TransitioningOut
    }
}
