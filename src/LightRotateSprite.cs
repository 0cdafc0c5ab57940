/*
 * A sprite that spins its whole texture in place on a fixed point: Update adds the turn for the
 * time gone by to rotation, and Draw passes that angle with the texture centre as origin.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MelraRel.Android.GameFramework.Sprite;
using MelraRel.Android.GameFramework.XNA.Graphics;

namespace MelraRel.PopStar
{
    /// <summary>
    /// 成就勋章后面旋转的光芒
    /// </summary>
    public class LightRotateSprite : Sprite
    {
        /// <summary>
        /// 勋章的中心
        /// </summary>
        static readonly Vector2 MEDAL_CENTER = new Vector2(240, 246);

        /// <summary>
        /// 旋转速度 (弧度/秒)
        /// </summary>
        const float ROTATE_SPEED = 1f;

        float rotation;

        public LightRotateSprite(Texture2D texture)
        {
            Texture = texture;
            FrameSize = new Point(texture.Width, texture.Height);
            // With the origin at the centre, the texture turns about MEDAL_CENTER rather than
            // about its corner.
            Origin = new Vector2(texture.Width / 2f, texture.Height / 2f);
            Position = MEDAL_CENTER;
        }

        public override void Update(TimeSpan elapsedTime, TimeSpan totalTime)
        {
            // At 1 radian a second a full turn takes about 6.3 s; the angle keeps growing and is
            // not wrapped.
            rotation += ROTATE_SPEED * (float)elapsedTime.TotalSeconds;
        }

        public override void Draw(AESpriteBatch sb, TimeSpan elapsedTime, TimeSpan totalTime)
        {
            sb.Draw(Texture, Position, null, Color.White, rotation, Origin, Scale, SpriteEffects.None, 0f);
        }
    }
}
