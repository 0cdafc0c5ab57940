/*
 * Two helpers for the screens: one makes a texture filled with a single colour, the other makes a
 * rectangle at a vector's position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MelraRel.Android.GameFramework
{
    public static class Extensions
    {
        /// <summary>A texture of the given size filled with this colour.</summary>
        public static Texture2D ToTexture2D(this Color color, GraphicsDevice device, int width, int height)
        {
            Texture2D texture = new Texture2D(device, width, height);
            // One colour per pixel, row by row, so a 480×800 texture takes 384,000 entries.
            Color[] data = new Color[width * height];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = color;
            }
            texture.SetData(data);
            return texture;
        }

        public static Rectangle ToRectangle(this Vector2 position, int width, int height)
        {
            // The casts drop the fraction toward zero, so (10.7, -2.3) gives (10, -2).
            return new Rectangle((int)position.X, (int)position.Y, width, height);
        }
    }
}
