using System;

namespace MelraRel.Android.GameFramework.Networking
{
    /// <summary>
    /// The answer of a game service: Error is null on success.
    /// </summary>
    public class GameServiceResult
    {
        public Exception Error { get; set; }
    }
}
