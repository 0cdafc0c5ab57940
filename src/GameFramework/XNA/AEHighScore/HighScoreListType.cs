namespace MelraRel.Android.GameFramework.XNA.AEHighScore
{
    /// <summary>
    /// The list a HighScoreScreen shows first: the board of the game's first mode (Score) or of its second (Level).
    /// </summary>
    public enum HighScoreListType
    {
        Score,
        Level
    }
}
