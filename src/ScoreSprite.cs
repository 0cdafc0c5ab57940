/*
 * Moves a score label from a cleared tile toward Config.scorePosition, slowing and fading as it
 * closes in. Update returns the remaining distance. The constructor fixes four velocities along
 * one direction, and Update picks one by distance band each frame. Draw renders the text centered,
 * with the alpha and scale that Update derived.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using MelraRel.Android.GameFramework.XNA.Graphics;
using MelraRel.Android.GameFramework.XNA;
using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.Sprite;

namespace MelraRel.PopStar
{
    /// <summary>
    /// 分数累加特效
    /// </summary>
    public class ScoreSprite
    {
        /// <summary>
        /// 在轨迹中的真实位置
        /// </summary>
        private Vector2 Position;

        /// <summary>
        /// 字体居中的轴心
        /// </summary>
        private Vector2 Origin;

        /// <summary>
        /// 飞行的速度
        /// 假设数字所在的最远上方点为：Config.scorePosition
        ///  (Config.scorePosition - position) 是向量差
        ///  1000f也是向量,是以秒为单位的,等号左右消掉,当前方程做分子,故为1000f
        ///  4f为了使C#除法中的分子为浮点数
        /// </summary>
        private Vector2 vSpeed;

        private Vector2 vSpeedHalf;

        private Vector2 vSpeedThird;

        private Vector2 vSpeedQ;

        private String score;

        SpriteFont font;

        bool isten;

        float alpha = 1;

        private float scale;

        /// <summary>
        /// 从此处开始渐变
        /// </summary>
        float oriDistance;

        Color c;

        public ScoreSprite(String score, Vector2 position, SpriteFont font, Color c)
        {
            this.score = score;
            this.font = font;
            this.c = c;

            Origin = font.MeasureString(score) / 2;
            Position = position;
            // Velocity per millisecond that covers the whole starting gap in 250 ms; for example,
            // a 500-pixel gap gives 2 pixels per ms. The slower bands use half of it, or fixed
            // speeds of 0.2 and 0.08 pixels per ms in the same direction.
            vSpeed = (Config.scorePosition - position) / 1000f * 4;
            Vector2 direction = vSpeed;
            direction.Normalize();
            vSpeedHalf = vSpeed / 2f;
            vSpeedThird = 0.2f * direction;
            vSpeedQ =  0.08f * direction;
            alpha = 1;
            scale = 1;

            // 适可而止,不写差异公式了
            oriDistance = (Position - Config.scorePosition).Length();

        }

        public void isTen()
        {
            isten = true;
        }

        public float Update(TimeSpan elapsedTime)
        {
            float distance = (Position - Config.scorePosition).Length();
            // At 200 pixels or more the label moves at full speed and alpha keeps its last value.
            // Inside 200, alpha becomes distance/200; for example, 100 pixels gives 0.5.
            if (distance < 80)
            {
                Position = Position + vSpeedQ * (float)elapsedTime.TotalMilliseconds;
                alpha = 1 - (200 - distance) / 200f;
            }
            else if (distance < 150)
            {
                Position = Position + vSpeedThird * (float)elapsedTime.TotalMilliseconds;
                alpha = 1 - (200 - distance) / 200f;
            }
            else if (distance < 200)
            {
                Position = Position + vSpeedHalf * (float)elapsedTime.TotalMilliseconds;
                alpha = 1 - (200 - distance) / 200f;
            }
            else
            {
                Position = Position + vSpeed * (float)elapsedTime.TotalMilliseconds;
            }
            // 超过了修正
            if (Position.Y < Config.scorePosition.Y)
            {
                distance = 0;
            }
            // Scale never drops below 0.5 and alpha never below 0.3, so near the target the label
            // keeps at least that size and opacity.
            scale = alpha < .5f ? .5f : alpha;
            alpha = alpha < .3f ? .3f : alpha;

            return distance;
        }

        public void Draw(AESpriteBatch spriteBatch, TimeSpan elapsedTime, TimeSpan totalTime)
        {
            spriteBatch.DrawString(font, score, Position,
                    c * alpha, 0, Origin, scale, SpriteEffects.None, 0);
        }

    }
}
