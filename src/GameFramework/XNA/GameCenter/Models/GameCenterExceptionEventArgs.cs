using System;

namespace MelraRel.Android.GameFramework.XNA.GameCenter.Models
{
    /// <summary>
    /// Args of GameCenterManager.ErrorHandler: what went wrong with the game center.
    /// </summary>
    public class GameCenterExceptionEventArgs : EventArgs
    {
        public GameCenterExceptionEventArgs(Exception error)
        {
            Error = error;
        }

        public Exception Error { get; private set; }
    }
}
