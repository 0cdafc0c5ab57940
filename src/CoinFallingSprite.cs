/*
 * Drops an animated coin from a given point, starting with a downward speed from
 * RandomFactory.ARandomB(100, 300) that grows under 600 px/s² gravity.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MelraRel.PopStar
{
    /// <summary>
    /// Oh My God 时从画面上方落下的金币
    /// </summary>
    public class CoinFallingSprite : CoinSheetSprite
    {
        /// <summary>
        /// 重力加速度 (像素/秒²)
        /// </summary>
        const float GRAVITY = 600f;

        float speed;

        public CoinFallingSprite(Vector2 position, Texture2D texture)
        {
            UseCoinSheet(texture);
            Position = position;
            speed = RandomFactory.ARandomB(100f, 300f);
        }

        /// <summary>
        /// 下落, 落出画面后返回 true
        /// </summary>
        public new bool Update(TimeSpan elapsedTime, TimeSpan totalTime)
        {
            float t = (float)elapsedTime.TotalSeconds;
            // For example, a coin starting at 200 px/s falls at 800 px/s after one second.
            speed += GRAVITY * t;
            Position += new Vector2(0, speed * t);
            base.Update(elapsedTime, totalTime);
            return Position.Y - Origin.Y > 800;
        }
    }
}
