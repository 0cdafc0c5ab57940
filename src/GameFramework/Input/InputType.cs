namespace MelraRel.Android.GameFramework.Input
{
    /// <summary>What a touch did this frame.</summary>
    public enum InputType
    {
        Pressed,
        Moved,
        Released,
    }
}
