/*
 * Shows a total-score label that stays hidden for keepTime milliseconds, then rises toward targetY
 * while slowing and shrinking; once past it, the label shrinks to 0.8 scale and fades out. The
 * constructor nudges the start point so the text stays within a 480-pixel width, and moves it down
 * 62 pixels if it starts above y 170. Update returns the current alpha, and Draw renders nothing
 * until the delay has passed.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using MelraRel.Android.GameFramework.XNA.Graphics;
using MelraRel.Android.GameFramework.XNA;

namespace MelraRel.PopStar
{
    public class ScoreTotalSprite
    {
        //总计时
        float keepTime;

        // 每帧计时
        float keepTimeNow;

        // 横纵坐标
        Vector2 Position;

        float posY;

        Vector2 Origin;

        Color c;

        float targetY;

        String score;

        float Scale = 1;

        SpriteFont font;

        int frame;

        // 高度
        float textHeight;

        // 到达预定位置，正在消失状态
        bool isOnPosition;

        // 飘动速率
        float vy;

        // 透明度
        float alpha = 1;

        public ScoreTotalSprite(String score, Vector2 position, float targetY, float keepTime, SpriteFont font, Color c)
        {

            Vector2 textSize = font.MeasureString(score);
            float textWidth = textSize.X;
            textHeight = textSize.Y;
            float tempX = position.X;
            float tempY = position.Y;
            // 不超出屏幕的右侧
            if (tempX + textWidth > 480)
            {
                // For example, a width of 100 at x 420 gives 520, which exceeds 480, so x becomes
                // 425 and, with the centered origin, the right edge sits at 475.
                tempX = 480 - textWidth / 2 - 5;
            }
            // 不覆盖上方文字
            if (tempY < 170)
            {
                tempY += 62;
            }
            this.font = font;
            this.score = score;
            this.c = c;

            Origin = textSize / 2;
            // 不超出屏幕的左侧
            if (position.X - Origin.X < 0)
            {
                // The left check uses the original x; when it fires it replaces any right-edge
                // adjustment and puts the left edge 5 pixels from 0.
                Position = new Vector2(Origin.X + 5, tempY);
            }
            else
            {
                Position = new Vector2(tempX, tempY);
            }
            this.targetY = targetY;
            // Rising speed in pixels per millisecond; negative Y is up.
            vy = -0.85f;
            Scale = 1;

            this.keepTime = keepTime;
        }

        public float Update(TimeSpan elapsedTime)
        {
            keepTimeNow += elapsedTime.Milliseconds;
            if (keepTimeNow > keepTime)
            {
                if (isOnPosition)
                {
                    // Once in place, the label shrinks to 0.8, then alpha falls by 0.1 per frame
                    // with no floor, reaching about 0 after ten frames and going negative after
                    // that.
                    if (Scale < 0.8f)
                    {
                        alpha -= 0.1f;
                    }
                    else
                    {
                        Scale -= 0.005f;
                    }
                }
                else
                {
                    // While still below targetY, the label rises by vy per ms and vy climbs by
                    // 0.08 per frame until it is at least -0.1, after which it is held at -0.1.
                    // The label therefore keeps moving until it passes targetY, and its scale
                    // drops by 0.005 per frame throughout.
                    if (Position.Y >= targetY)
                    {
                        Position = Position + new Vector2(0, vy) * elapsedTime.Milliseconds;
                        posY = Position.Y;
                        if (vy >= -0.1f)
                        {
                            vy = -0.1f;
                            Scale -= 0.005f;
                        }
                        else
                        {
                            Scale -= 0.005f;
                            vy += 0.08f;
                        }
                    }
                    else
                    {
                        isOnPosition = true;
                        Scale -= 0.005f;
                    }
                }
            }
            return alpha;
        }

        public void Draw(AESpriteBatch spriteBatch, TimeSpan elapsedTime, TimeSpan totalTime)
        {
            if (keepTimeNow > keepTime)
            {
                // Subtracting 2 from the origin's X moves the text 2 scaled pixels to the right.
                spriteBatch.DrawString(font, score, Position,
                    c * alpha, 0f, Origin - new Vector2(2, 0), Scale, SpriteEffects.None, 0);
            }
        }
    }
}
