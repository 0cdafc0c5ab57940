namespace MelraRel.Android.GameFramework
{
    /// <summary>
    /// How a leaderboard shows its scores (Leaderboard.FormatScore); Number shows a whole number.
    /// </summary>
    public enum ScoreFormat
    {
        /// <summary>
        /// First member, so it is the value of default(ScoreFormat).
        /// </summary>
        Number,
        Int32,
        Integer,
        Single,
        Double,
        ClockFormat
    }
}
