/*
 * Animates a three-frame horizontal sheet as a blink: frame 0 is held for a random idle time, then
 * the base Sprite advances frames for a few updates before idling again.
 */
using System;
using Microsoft.Xna.Framework;
using MelraRel.Android.GameFramework.Sprite;
using Microsoft.Xna.Framework.Graphics;
using MelraRel.Android.GameFramework;

namespace MelraRel.PopStar
{
	class WinkSprite:Sprite
	{
		public WinkSprite(Vector2 initPos,Texture2D texture)
		{
			this.Texture=texture;
			this.FrameSize=new Point(Texture.Width/3,Texture.Height);
			CurrentFrame=new Point(0,0);
			SheetSize=new Point(3,1);
			// TimeSpan ticks are 100 ns, so 10,000,000 is one second; a draw of 50 gives 20 ms per
			// frame.
			TimeSpanPerFrame=new TimeSpan(10000000/RandomManager.Current.Next(50,80));
			IsFrameLoop=false;
			Position=initPos;
		}

		bool isBeginWink;
		int waitTime;
		int waitTimeNow;
		int winkTimesFrame;
		int winkTimesFrameNow;

		public override void Update (TimeSpan elapsedTime, TimeSpan totalTime)
		{
			if(isBeginWink)
			{
				base.Update (elapsedTime, totalTime);
				// This counts Update calls, not frames: starting at 0 and checked before
				// incrementing, the blink ends on the fifth call.
				if(winkTimesFrameNow>winkTimesFrame)
				{
					isBeginWink=false;
					waitTime=RandomFactory.ARandomB(3000,10000);
					waitTimeNow=0;
					this.IsFrameLoop=false;
				}
				winkTimesFrameNow++;
			}
			else
			{
				this.CurrentFrame=new Point(0,0);
				waitTimeNow+=elapsedTime.Milliseconds;
				// waitTime starts at 0, so the first blink begins on the first update with nonzero
				// elapsed time.
				if(waitTimeNow>waitTime)
				{
					isBeginWink=true;
					winkTimesFrame=3;
					winkTimesFrameNow=0;
					IsFrameLoop=true;
				}
			}
		}
	}
}
