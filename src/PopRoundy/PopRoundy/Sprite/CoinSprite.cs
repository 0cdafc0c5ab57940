using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MelraRel.Android.GameFramework.Sprite;
using MelraRel.Android.GameFramework.XNA.Graphics;

namespace MelraRel.PopStar
{
    /// <summary>
    /// 消除得到的金币: 先向上飘出, 再飞向画面下方的金币数
    /// </summary>
    internal class CoinSprite : Sprite
    {
        /// <summary>
        /// 画面下方金币数的位置
        /// </summary>
        static readonly Vector2 COIN_POSITION = new Vector2(40, 672);

        public LineMove Move { get; private set; }

        /// <summary>
        /// 飘出的速度
        /// </summary>
        public float MoveSpeed1
        {
            get { return Move.Speeds[0]; }
            set { Move.Speeds[0] = value; }
        }

        /// <summary>
        /// 飞向金币数的速度
        /// </summary>
        public float MoveSpeed
        {
            get { return Move.Speeds[1]; }
            set { Move.Speeds[1] = value; }
        }

        public CoinSprite(Vector2 before, Vector2 after, Texture2D texture)
        {
            // 金币图是一排正方形的帧
            Texture = texture;
            FrameSize = new Point(texture.Height, texture.Height);
            SheetSize = new Point(texture.Width / texture.Height, 1);
            TimeSpanPerFrame = TimeSpan.FromMilliseconds(60);
            IsFrameLoop = true;
            Origin = new Vector2(texture.Height / 2f, texture.Height / 2f);
            Position = before;
            Move = new LineMove(before, after, COIN_POSITION);
        }

        public override void Update(TimeSpan elapsedTime, TimeSpan totalTime)
        {
            if (Move.IsComplete)
            {
                return;
            }
            Position = Move.Run(elapsedTime).Position;
            base.Update(elapsedTime, totalTime);
        }

        public override void Draw(AESpriteBatch sb, TimeSpan elapsedTime, TimeSpan totalTime)
        {
            if (!Move.IsComplete)
            {
                base.Draw(sb, elapsedTime, totalTime);
            }
        }
    }
}
