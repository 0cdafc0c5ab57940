namespace MelraRel.Android.GameFramework
{
    /// <summary>
    /// Which scores of a leaderboard are the best: the lowest (Ascending) or the highest (Descending).
    /// </summary>
    public enum Order
    {
        Ascending,
        Descending
    }
}
