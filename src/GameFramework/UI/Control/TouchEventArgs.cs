using System;
using Microsoft.Xna.Framework;

namespace MelraRel.Android.GameFramework.UI.Control
{
    /// <summary>
    /// A touch on a control or a screen. A handler sets Cancel to take the touch: it goes no further.
    /// </summary>
    public class TouchEventArgs : EventArgs
    {
        public TouchEventArgs(Vector2 position)
        {
            Position = position;
        }

        /// <summary>The touch point in the screen's 480×800 coordinates.</summary>
        public Vector2 Position { get; private set; }

        public bool Cancel { get; set; }
    }
}
