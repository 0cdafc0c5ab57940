/*
 * Drops a menu-background coin from a given point with a starting downward speed from
 * RandomFactory.ARandomB(60, 200) that grows under 400 px/s² gravity; Update returns true once the
 * coin's top edge is below y 800.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MelraRel.PopStar
{
    /// <summary>
    /// 主菜单背景里落下的金币 (kind 0: 单张金币图, 1: 一排帧的金币动画), 由所在的层绘制并播放帧
    /// </summary>
    public class CoinFallingWSprite : CoinSheetSprite
    {
        /// <summary>
        /// 重力加速度 (像素/秒²)
        /// </summary>
        const float GRAVITY = 400f;

        float speed;

        public CoinFallingWSprite(Vector2 position, Texture2D texture, int kind)
        {
            // Any kind other than 1 is drawn as one whole-texture frame centred on its position.
            if (kind == 1)
            {
                UseCoinSheet(texture);
            }
            else
            {
                Texture = texture;
                FrameSize = new Point(texture.Width, texture.Height);
                Origin = new Vector2(texture.Width / 2f, texture.Height / 2f);
            }
            Position = position;
            speed = RandomFactory.ARandomB(60f, 200f);
        }

        /// <summary>
        /// 下落, 落出画面后返回 true
        /// </summary>
        public new bool Update(TimeSpan elapsedTime, TimeSpan totalTime)
        {
            // base.Update is not called, so this method only moves the coin.
            float t = (float)elapsedTime.TotalSeconds;
            speed += GRAVITY * t;
            Position += new Vector2(0, speed * t);
            return Position.Y - Origin.Y > 800;
        }
    }
}
