/*
 * Gives coin sprites a shared setup for a horizontal strip of square frames, plus the on-screen
 * spot of the coin count, which CoinDisappearSprite starts from and CoinSprite flies to.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MelraRel.Android.GameFramework.Sprite;

namespace MelraRel.PopStar
{
    /// <summary>
    /// 金币精灵的共同部分: 金币图是一排正方形的帧
    /// </summary>
    public abstract class CoinSheetSprite : Sprite
    {
        /// <summary>
        /// 画面下方金币数的位置
        /// </summary>
        protected static readonly Vector2 COIN_POSITION = new Vector2(40, 672);

        /// <summary>
        /// 以一排正方形帧循环播放金币图, 以帧的中心为原点
        /// </summary>
        protected void UseCoinSheet(Texture2D texture)
        {
            Texture = texture;
            FrameSize = new Point(texture.Height, texture.Height);
            // The frame count is width divided by height, rounded down; for example, a 360×40
            // strip has 9 frames and loops every 540 ms at 60 ms a frame.
            SheetSize = new Point(texture.Width / texture.Height, 1);
            TimeSpanPerFrame = TimeSpan.FromMilliseconds(60);
            IsFrameLoop = true;
            Origin = new Vector2(texture.Height / 2f, texture.Height / 2f);
        }
    }
}
