using System;

namespace MelraRel.Android.GameFramework.XNA.GameCenter.Models
{
    /// <summary>
    /// Args of GameCenterManager.LoginSucceed: the player has signed in.
    /// </summary>
    public class PlayerEventArgs : EventArgs
    {
    }
}
