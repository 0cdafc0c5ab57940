namespace MelraRel.Android.GameFramework.UI
{
    public enum ScreenState
    {
        /// <summary>The screen is on top again and takes the input.</summary>
        Active,
    }
}
