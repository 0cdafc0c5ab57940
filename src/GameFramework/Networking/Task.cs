using System;

namespace MelraRel.Android.GameFramework.Networking
{
    /// <summary>
    /// A request to a game service: Error tells, once it has finished, whether it failed.
    /// </summary>
    public class Task
    {
        /// <summary>
        /// Why the request failed, or null when the service took it.
        /// </summary>
        public Exception Error { get; internal set; }

        /// <summary>
        /// The caller's own callback for the request's result.
        /// </summary>
        public Action<GameServiceResult> Completed { get; set; }
    }
}
