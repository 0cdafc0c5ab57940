/*
 * Draws the caged Roundy centred on a given point and makes it breathe: its scale follows a sine
 * of the game's total running time, so it keeps no timing state of its own and all cages pulse in
 * step.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MelraRel.Android.GameFramework.Sprite;

namespace MelraRel.PopStar
{
    /// <summary>
    /// 关卡地图第 50 / 100 关笼子里的 Roundy, 轻轻地一缩一放
    /// </summary>
    public class CageRoundySprite : Sprite
    {
        /// <summary>
        /// 一缩一放的周期 (秒)
        /// </summary>
        const double BREATH_TIME = 1.5;

        /// <summary>
        /// 缩放的幅度
        /// </summary>
        const float BREATH_SCALE = 0.04f;

        /// <param name="position">中心位置</param>
        public CageRoundySprite(Vector2 position, Texture2D texture)
        {
            Texture = texture;
            FrameSize = new Point(texture.Width, texture.Height);
            // The centred origin makes the scaling grow and shrink around the middle of the image.
            Origin = new Vector2(texture.Width / 2f, texture.Height / 2f);
            Position = position;
        }

        /// <summary>
        /// 待机动画 (由地图每帧调用)
        /// </summary>
        public new void Update(TimeSpan elapsedTime, TimeSpan totalTime)
        {
            // Scale swings between 0.96 and 1.04 and first peaks 0.375 s into each 1.5 s cycle.
            Scale = 1f + BREATH_SCALE * (float)Math.Sin(totalTime.TotalSeconds * 2 * Math.PI / BREATH_TIME);
        }
    }
}
