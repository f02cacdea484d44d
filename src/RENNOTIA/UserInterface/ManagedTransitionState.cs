namespace RENNOTIA.UserInterface
{
    /// <summary>
    /// State of one ManagedTransition; NotSet is the default until the first snap or transition.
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
