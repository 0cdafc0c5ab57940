/*
 * Event data holding the ScreenState a screen has changed to, fixed when constructed.
 */
using System;

namespace MelraRel.Android.GameFramework.UI
{
    public class ScreenStateChangedEventArgs : EventArgs
    {
        public ScreenStateChangedEventArgs(ScreenState currentState)
        {
            CurrentState = currentState;
        }

        public ScreenState CurrentState { get; private set; }
    }
}
