/*
 * Sends touch presses and releases to inputables registered through AddInputable, apart from the
 * layer's other children. The most recently added one is asked first, and dispatch stops at the
 * first whose CheckInput returns true.
 */
using System.Collections.Generic;
using MelraRel.Android.GameFramework.Interface;
using MelraRel.Android.GameFramework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace MelraRel.Android.GameFramework.UI
{
	public class LayerIndependent:Layer
	{
		List<IInputable> inputableChildren = new List<IInputable> ();

		public void AddInputable(IInputable i)
		{
			this.inputableChildren.Add (i);
		}

		public void CheckInputPressed(TouchLocation location)
		{
			bool handled;

            // A snapshot keeps the loop valid if a handler calls AddInputable during dispatch.
            IInputable[] inputableChildren = this.inputableChildren.ToArray();
			for (int i = inputableChildren.Length - 1; i >= 0; --i)
			{
				// The handled flag is never read; only the return value ends dispatch.
				if (inputableChildren[i].CheckInput(location.Position, InputType.Pressed, location.Id, out handled))
				{
					return;
				}
			}
        }

		public void CheckInputReleased(TouchLocation location)
		{
			bool handled;

            IInputable[] inputableChildren = this.inputableChildren.ToArray();
			for (int i = inputableChildren.Length - 1; i >= 0; --i)
			{
				if (inputableChildren[i].CheckInput(location.Position, InputType.Released, location.Id, out handled))
				{
					return;
				}
			}
        }

    }
}
