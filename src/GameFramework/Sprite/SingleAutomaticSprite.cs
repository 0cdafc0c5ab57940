namespace MelraRel.Android.GameFramework.Sprite
{
    /// <summary>
    /// A sprite that plays its one sheet by itself once it is on a layer (the splash logo): a Sprite as it is.
    /// </summary>
    public class SingleAutomaticSprite : Sprite
    {
    }
}
