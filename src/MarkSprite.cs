/*
 * A texture drawn at a set point that fades by a fixed step on each Update call, whatever time has
 * gone by.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MelraRel.Android.GameFramework.XNA.Graphics;

namespace MelraRel.PopStar
{
    /// <summary>
    /// Excellent 字样上扫过的一格亮光, 出现后逐渐变淡
    /// </summary>
    public class MarkSprite
    {
        /// <summary>
        /// 每次更新减少的透明度
        /// </summary>
        const float FADE_STEP = 0.35f;

        Texture2D texture;

        Vector2 position;

        float alpha = 1;

        public MarkSprite(Texture2D texture)
        {
            this.texture = texture;
        }

        public void SetPosition(Vector2 p)
        {
            // Moving the mark does not restore its alpha.
            position = p;
        }

        public void Update(TimeSpan elapsedTime, TimeSpan totalTime)
        {
            // From 1 the alpha goes to 0.65, then 0.3, then −0.05, which is clamped to 0, so the
            // mark is gone after three updates.
            alpha -= FADE_STEP;
            if (alpha < 0)
            {
                alpha = 0;
            }
        }

        public void Draw(AESpriteBatch spriteBatch, TimeSpan elapsedTime, TimeSpan totalTime)
        {
            // White scaled by alpha fades all channels together.
            spriteBatch.Draw(texture, position, Color.White * alpha);
        }
    }
}
