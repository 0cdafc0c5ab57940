using System.Collections.Generic;
using Microsoft.Xna.Framework.Input.Touch;

namespace MelraRel.Android.GameFramework.Input
{
    /// <summary>
    /// This frame's input for the screen on top: the touches (in back-buffer coordinates) and the gestures the
    /// screen enabled.
    /// </summary>
    public class InputState
    {
        public InputState(TouchCollection touchState, List<GestureSample> gestures)
        {
            TouchState = touchState;
            Gestures = gestures;
        }

        public TouchCollection TouchState { get; private set; }

        public List<GestureSample> Gestures { get; private set; }
    }
}
