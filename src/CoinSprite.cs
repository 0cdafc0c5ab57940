/*
 * Moves a coin earned by a clear along a LineMove from its start point, through a second point, to
 * the coin count. Each Update takes the coin's position from the move and plays its frames. Once
 * the move is complete, the coin neither moves nor is drawn.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MelraRel.Android.GameFramework.XNA.Graphics;

namespace MelraRel.PopStar
{
    /// <summary>
    /// 消除得到的金币: 先向上飘出, 再飞向画面下方的金币数
    /// </summary>
    internal class CoinSprite : CoinSheetSprite
    {
        /// <summary>
        /// Created in the constructor, so both speed properties can be set right after
        /// construction.
        /// </summary>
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
            UseCoinSheet(texture);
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
            // Hiding the coin on completion makes it vanish when it reaches the coin count.
            if (!Move.IsComplete)
            {
                base.Draw(sb, elapsedTime, totalTime);
            }
        }
    }
}
