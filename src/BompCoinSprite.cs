/*
 * Shows a "- N" text beside the coin count after a bomb. Update adds up frame time, and once the
 * delay has passed it moves the text up and lowers its alpha, returning that alpha. Draw shows the
 * text only in that phase and while alpha is above zero.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MelraRel.Android.GameFramework.XNA.Graphics;

namespace MelraRel.PopStar
{
    /// <summary>
    /// 使用炸弹后在金币数旁飘起的 "- N"
    /// </summary>
    public class BompCoinSprite
    {
        /// <summary>
        /// 飘起的速度 (像素/毫秒)
        /// </summary>
        const float RISE_SPEED = 0.05f;

        /// <summary>
        /// 消失的时间 (毫秒)
        /// </summary>
        const float FADE_TIME = 800f;

        String text;

        Vector2 Position;

        float delay;

        float keepTimeNow;

        SpriteFont font;

        float alpha = 1;

        Color c = new Color(255, 160, 36);

        public BompCoinSprite(String text, Vector2 position, float delay, SpriteFont font)
        {
            this.text = text;
            this.Position = position;
            this.delay = delay;
            this.font = font;
        }

        /// <summary>
        /// 等炸弹动画结束后飘起并变淡, 返回透明度
        /// </summary>
        public float Update(TimeSpan elapsedTime)
        {
            // Adds each frame's millisecond component; the delay from the constructor is compared
            // against this running total.
            keepTimeNow += elapsedTime.Milliseconds;
            if (keepTimeNow > delay)
            {
                // For example, a 16 ms frame lifts the text 0.8 px and lowers alpha by 0.02, so
                // the text fades out over 800 ms while rising 40 px.
                Position = Position + new Vector2(0, -RISE_SPEED) * elapsedTime.Milliseconds;
                // Alpha keeps dropping below zero if Update goes on being called; Draw's alpha > 0
                // test hides the text then.
                alpha -= elapsedTime.Milliseconds / FADE_TIME;
            }
            return alpha;
        }

        public void Draw(AESpriteBatch spriteBatch, TimeSpan elapsedTime, TimeSpan totalTime)
        {
            if (keepTimeNow > delay && alpha > 0)
            {
                // Multiplying the colour by alpha scales all four channels, which fades the orange
                // text.
                spriteBatch.DrawString(font, text, Position, c * alpha);
            }
        }
    }
}
