namespace CustomControls.Core
{
    /// <summary>
    /// Implicit values follow declaration order, so LOAD_PAGE, IN, FADE and TOP are the defaults of
    /// unset fields.
    /// </summary>
    public enum AnimationEvent
    {
        LOAD_PAGE,
        CLICK,
        WITH_LAST_ANIMATION,
        AFTER_LAST_ANIMATION
    }

    public enum AnimationActionType
    {
        IN,
        OUT
    }

    public enum AnimationStyle
    {
        FADE,
        FLIP,
        SLIDE,
        BOUNCE,
        FALL,
        FLY,
        POP
    }

    public enum AnimationPath
    {
        TOP,
        BOTTOM,
        LEFT,
        RIGHT,
        LEFT_UPPER,
        LEFT_DOWN,
        RIGHT_UPPER,
        RIGHT_DOWN
    }

    /// <summary>
    /// Index of a group in AnimationManager.AllCollections: the load group first, then the clicks.
    /// </summary>
    public enum painterAttribute
    {
        OnLoaded = 0,
        OnClick = 1
    }
}
