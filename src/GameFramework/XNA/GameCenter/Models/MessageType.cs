namespace MelraRel.Android.GameFramework.XNA.GameCenter.Models
{
    /// <summary>
    /// Kinds of game center messages; Radio is a broadcast to every player.
    /// </summary>
    public enum MessageType
    {
        Radio
    }
}
