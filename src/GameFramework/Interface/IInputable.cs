using Microsoft.Xna.Framework;
using MelraRel.Android.GameFramework.Input;

namespace MelraRel.Android.GameFramework.Interface
{
    /// <summary>
    /// Something a touch can hit. CheckInput returns true when the touch is on it; cancel tells that a handler
    /// took the touch.
    /// </summary>
    public interface IInputable
    {
        bool CheckInput(Vector2 position, InputType type, int touchLocationId, out bool cancel);
    }
}
