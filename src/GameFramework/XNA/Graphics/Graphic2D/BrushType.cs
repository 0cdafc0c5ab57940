namespace MelraRel.Android.GameFramework.XNA.Graphics.Graphic2D
{
    /// <summary>
    /// The brush of a line. The callers draw the same plain line under all of these names.
    /// </summary>
    public enum BrushType
    {
        Solid,
        Normal,
        BackInOut,
        Smooth,
        Paint,
    }
}
