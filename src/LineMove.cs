/*
 * Moves a point along a polyline of Vector2s over time. Each call to Run advances a parameter t by
 * elapsed seconds times the current segment's speed, and returns the linear interpolation
 * (Maths.AgoB) between that segment's start and end points. When t passes 1, the mover holds at
 * the joint for about 0.1 s, then moves on to the next segment until the last one is finished and
 * IsComplete is set. LineMoveStep follows the same path, but also pauses at the final point and
 * plays a "walk" sound each time it advances.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MelraRel.Android.GameFramework;

namespace MelraRel.PopStar
{
    internal class LineMove : MoveObj, IDisposable
    {
        public bool IsStatic { get; set; }

        public bool IsComplete { get; set; }

        public float Speed { get; set; }

        public float t { get; set; }

        public SpriteEffects Effects { get; set; }

        public List<Vector2> Vector2s = new List<Vector2>();

		public List<float> Speeds = new List<float>();

        MoveResult mr;

        /// <summary>
        /// 折线构造函数
        /// </summary>
        /// <param name="vector2s"></param>
        public LineMove(params Vector2[] vector2s)
        {
            foreach (var v2 in vector2s)
            {
                Vector2s.Add(v2);
            }
            for (int i = 0; i < vector2s.Length; i++) {
				// The default speed of 0.1 means t gains 0.1 per second, so each segment takes
				// about ten seconds.
				Speeds.Add (.1f);
			}
        }

        /// <summary>
        /// 连续折线构造函数
        /// </summary>
        /// <param name="vector2s"></param>
        /// <param name="speed"></param>
        public LineMove(List<Vector2> vector2s, float speed)
        {
			// The caller's list is kept, not copied, so later changes to it alter the path.
			Vector2s = vector2s;

			for (int i = 0; i < vector2s.Count; i++) {
				Speeds.Add (speed);
			}
        }


		/// <summary>
		/// 设置速度 与传递进的点的顺序相关
		/// </summary>
		/// <param name="fl">Fl.</param>
		public void SetSpeed(params float[] fl){
			// Entry i sets the speed of the segment starting at point i; passing more values than
			// there are points throws.
			for (int i = 0; i < fl.Length; i++) {
				Speeds [i] = fl [i];
			}
		}


		public int step = 0;
		public bool isStep2 =false;
        public MoveResult Run(TimeSpan elapsedTime)
        {
            if (IsStatic || IsComplete) return mr;
			// Example at speed 0.5 and a 1/60 s frame: t gains about 0.0083 per frame, so the
			// segment takes two seconds.
			t += (float)(elapsedTime.TotalSeconds * Speeds[step]); //需要播放新动画，偏移百分比
            mr = new MoveResult();

            if (t > 1f)
            {
                // With N points the last segment index is N-2, so finishing it completes the path
                // with no pause at the end point.
                if (step >= Vector2s.Count - 2)
                {
                    IsComplete = true;
                    t = 1f;
                    changeStepTime = 0f;
                }
                else
                {
                    changeStepTime += (float)elapsedTime.TotalSeconds;
                    // Until 0.1 s has passed, the point is held at the segment's end with t
                    // clamped to 1.
                    if (changeStepTime > .1f)
                    {
                        t = 0f;
                        step++;
                        changeStepTime = 0f;
                        isStep2 = true;
                    }
                    else
                    {
                        t = 1f;
						isPausedAtPoint = true;
                        
                    }
                }
            }
            mr.Position = Maths.AgoB(Vector2s[step], Vector2s[step + 1], t);

            return mr;
        }
		public bool isPausedAtPoint = false;
		float changeStepTime = 0f;
        public void Dispose()
        {
        }
    }

	internal class LineMoveStep : MoveObj, IDisposable
	{
		public bool IsStatic { get; set; }

		public bool IsComplete { get; set; }

		public float Speed { get; set; }

		public float t { get; set; }

		public SpriteEffects Effects { get; set; }

		public List<Vector2> Vector2s = new List<Vector2>();

		public List<float> Speeds = new List<float>();

		MoveResult mr;

		/// <summary>
		/// 折线构造函数
		/// </summary>
		/// <param name="vector2s"></param>
		public LineMoveStep(params Vector2[] vector2s)
		{
			foreach (var v2 in vector2s)
			{
				Vector2s.Add(v2);
			}
			for (int i = 0; i < vector2s.Length; i++) {
				Speeds.Add (.1f);
			}
		}

		/// <summary>
		/// 连续折线构造函数
		/// </summary>
		/// <param name="vector2s"></param>
		/// <param name="speed"></param>
		public LineMoveStep(List<Vector2> vector2s, float speed)
		{
			Vector2s = vector2s;

			for (int i = 0; i < vector2s.Count; i++) {
				Speeds.Add (speed);
			}
		}


		/// <summary>
		/// 设置速度 与传递进的点的顺序相关
		/// </summary>
		/// <param name="fl">Fl.</param>
		public void SetSpeed(params float[] fl){
			for (int i = 0; i < fl.Length; i++) {
				Speeds [i] = fl [i];
			}
		}


		public int step = 0;

		public MoveResult Run(TimeSpan elapsedTime)
		{
			if (IsStatic || IsComplete) return mr;
			// Milliseconds is only the sub-second part of the span, so a frame of a second or more
			// loses its whole seconds here.
			t += elapsedTime.Milliseconds/1000f * Speeds[step]; //需要播放新动画，偏移百分比
			mr = new MoveResult();

			if (t > 1f)
			{
				changeStepTime += (float)elapsedTime.TotalSeconds;
				if (changeStepTime > .1f)
				{
					t = 0f;
					step++;
					changeStepTime = 0f;
					AudioManager.Current.PlaySoundEffect("walk");
				}
				else
				{
					t = 1f;

				}
				// This is checked after the pause, so the mover also rests 0.1 s at the final
				// point before reporting completion there.
				if (step >= Vector2s.Count - 1)
				{
					IsComplete = true;
					t = 1f;
					changeStepTime = 0f;
					mr.Position = Vector2s[step];
				}
				else
				{
					mr.Position = Maths.AgoB(Vector2s[step], Vector2s[step + 1], t);
				}
			}
			else
			{
				mr.Position = Maths.AgoB(Vector2s[step], Vector2s[step + 1], t);
			}

			return mr;
		}
		float changeStepTime = 0f;
		public void Dispose()
		{
		}
	}
}
