namespace MelraRel.Android.GameFramework.UI.Control
{
    /// <summary>
    /// Where a text sits in its box. Middle is Center and CenterTop is TopCenter under the callers' other names;
    /// CenterX centres across and keeps the top.
    /// </summary>
    public enum AlignmentType
    {
        Center,
        Left,
        Right,
        Top,
        TopCenter,
        TopRight,
        Bottom,
        BottomCenter,
        BottomRight,
        Middle,
        CenterTop,
        CenterX,
    }
}
