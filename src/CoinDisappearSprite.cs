/*
 * Throws a spent coin out of the coin count. The coin stays hidden while its delay counts down,
 * then moves from its launch speed under 2000 px/s² gravity while its frames play. Update reports
 * true once the coin has left the screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MelraRel.Android.GameFramework.XNA.Graphics;

namespace MelraRel.PopStar
{
    /// <summary>
    /// 花费金币时从画面下方的金币数蹦出、落出画面消失的金币
    /// </summary>
    public class CoinDisappearSprite : CoinSheetSprite
    {
        /// <summary>
        /// 重力加速度 (像素/秒²)
        /// </summary>
        const float GRAVITY = 2000f;

        Vector2 speed;

        float delay;

        /// <param name="speed">蹦出的初速度 (像素/秒)</param>
        /// <param name="delay">蹦出前等待的时间 (毫秒)</param>
        public CoinDisappearSprite(Vector2 speed, int delay, Texture2D texture)
        {
            UseCoinSheet(texture);
            Position = COIN_POSITION;
            this.speed = speed;
            this.delay = delay;
        }

        /// <summary>
        /// 蹦出并落下, 离开画面后返回 true
        /// </summary>
        public new bool Update(TimeSpan elapsedTime, TimeSpan totalTime)
        {
            if (delay > 0)
            {
                // The frame that brings delay to zero or below still returns without moving, so
                // motion starts on the next frame.
                delay -= (float)elapsedTime.TotalMilliseconds;
                return false;
            }
            float t = (float)elapsedTime.TotalSeconds;
            speed.Y += GRAVITY * t;
            Position += speed * t;
            base.Update(elapsedTime, totalTime);
            // Position minus Origin is the frame's top-left corner, so the coin counts as gone
            // once that corner passes below y 800 or right of x 480.
            return Position.Y - Origin.Y > 800 || Position.X - Origin.X > 480;
        }

        public override void Draw(AESpriteBatch sb, TimeSpan elapsedTime, TimeSpan totalTime)
        {
            if (delay <= 0)
            {
                base.Draw(sb, elapsedTime, totalTime);
            }
        }
    }
}
