using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MelraRel.Android.GameFramework.XNA.Graphics;

namespace MelraRel.Android.GameFramework.UI.Control
{
    /// <summary>
    /// An image drawn at its position; it takes no input.
    /// </summary>
    public class Background : Control
    {
        public Texture2D Image { get; set; }

        public override void Draw(AESpriteBatch sb, TimeSpan elapsedTime, TimeSpan totalTime)
        {
            if (Image != null)
            {
                sb.Draw(Image, Position, Color.White * MathHelper.Clamp(Opacity, 0f, 1f));
            }
        }
    }
}
