using System;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MelraRel.Android.GameFramework.XNA.Graphics.Graphic2D
{
    public static class Line
    {
        private static readonly ConditionalWeakTable<GraphicsDevice, Texture2D> pixels = new ConditionalWeakTable<GraphicsDevice, Texture2D>();

        /// <summary>
        /// Draws a straight line of a colour and a thickness from one point to another, in a batch already begun.
        /// </summary>
        public static void DrawLine(this AESpriteBatch sb, BrushType brush, Color color, int thickness, Vector2 from, Vector2 to)
        {
            Texture2D pixel = pixels.GetValue(sb.GraphicsDevice, device => Color.White.ToTexture2D(device, 1, 1));
            Vector2 line = to - from;
            float angle = (float)Math.Atan2(line.Y, line.X);
            sb.Draw(pixel, from, null, color, angle, new Vector2(0f, 0.5f), new Vector2(line.Length(), thickness), SpriteEffects.None, 0f);
        }
    }
}
