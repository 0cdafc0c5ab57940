using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MelraRel.Android.GameFramework.Sprite;
using MelraRel.Android.GameFramework.XNA.Graphics;

namespace MelraRel.PopStar
{
    /// <summary>
    /// 花费金币时从画面下方的金币数蹦出、落出画面消失的金币
    /// </summary>
    public class CoinDisappearSprite : Sprite
    {
        /// <summary>
        /// 画面下方金币数的位置
        /// </summary>
        static readonly Vector2 COIN_POSITION = new Vector2(40, 672);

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
            // 金币图是一排正方形的帧
            Texture = texture;
            FrameSize = new Point(texture.Height, texture.Height);
            SheetSize = new Point(texture.Width / texture.Height, 1);
            TimeSpanPerFrame = TimeSpan.FromMilliseconds(60);
            IsFrameLoop = true;
            Origin = new Vector2(texture.Height / 2f, texture.Height / 2f);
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
                delay -= (float)elapsedTime.TotalMilliseconds;
                return false;
            }
            float t = (float)elapsedTime.TotalSeconds;
            speed.Y += GRAVITY * t;
            Position += speed * t;
            base.Update(elapsedTime, totalTime);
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
