/*
 * Runs the same wobble cycle as ButtonC, with the loop count taken from Config.Vector2l: a 2000 ms
 * swing, then rest at zero angle until holdTime passes RandomFactory.ARandomB(3000,6000).
 */
using System;
using MelraRel.Android.GameFramework.UI.Control;
using Microsoft.Xna.Framework.Graphics;
using MelraRel.Android.GameFramework.XNA.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework;

namespace MelraRel.PopStar
{
	public class ButtonL:Button
	{
		private float rotateAngle=0;
		int holdTime=0;
		int nextWaitTime=5000;
		public override void Draw (AESpriteBatch spriteBatch, TimeSpan elapsedTime, TimeSpan totalTime)
		{
			rotateAngle=0;
			holdTime+=elapsedTime.Milliseconds;
			if(holdTime>2000)
			{
				rotateAngle=0;
				if(holdTime>nextWaitTime)
				{
					nextWaitTime=RandomFactory.ARandomB(3000,6000);
					holdTime=0;
				}
			}
			else
			{
				for(int i=0;i<Config.Vector2l.Count;i++)
				{
					Vector2 curValue=Maths.Bernstein(i,Config.Vector2l.Count-1,holdTime/2000f)*Config.Vector2g[i];
					// The weighted Y values are summed and divided by 30 to give the rotation
					// passed to Draw.
					rotateAngle+=(curValue.Y/30f);
				}
			}
			spriteBatch.Draw(this.Background,this.Position,null,Color.White,rotateAngle,origin,1,SpriteEffects.None,0);
		}
	}
}
