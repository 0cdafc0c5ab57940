/*
 * Draws a progress bar as a label: the background texture at the label's position, then the
 * foreground texture cropped horizontally to the fraction given at construction.
 */
using System;
using MelraRel.Android.GameFramework.UI.Control;
using Microsoft.Xna.Framework;
using MelraRel.Android.GameFramework.XNA.Graphics;
using Microsoft.Xna.Framework.Graphics;
using MelraRel.Android.GameFramework;

namespace MelraRel.PopStar
{
	public class ProgressBar:Label
	{
		Texture2D progressBk;
		Texture2D progressFr;
		Vector2 PositionBk;
		Vector2 PositionFr;
		int bkLength;
		int bkHeight;
		float percent;
		public ProgressBar (Texture2D progressBk,Texture2D progressFr,Vector2 PositionBk,Vector2 PositionFr,float percent)
		{
			this.Position=PositionBk;
			this.PositionBk=PositionBk;
			this.PositionFr=PositionFr;
			this.progressBk=progressBk;
			this.progressFr=progressFr;
			// Size comes from the foreground texture, so percent is a fraction of its width, e.g.
			// 0.25 of a 200 px texture shows 50 px.
			this.bkLength=progressFr.Width;
			this.bkHeight=progressFr.Height;
			this.percent=percent;
		}

		public override void Draw (AESpriteBatch spriteBatch, TimeSpan elapsedTime, TimeSpan totalTime)
		{
			base.Draw (spriteBatch, elapsedTime, totalTime);
			spriteBatch.Draw(progressBk,this.PositionForIOS,Color.White);
			// Adding PositionFr minus PositionBk keeps the foreground's offset from the
			// background.
			spriteBatch.Draw(progressFr,this.PositionForIOS+PositionFr-PositionBk,Vector2.Zero.ToRectangle((int)(percent*bkLength),bkHeight),Color.White);
		}
	}
}
