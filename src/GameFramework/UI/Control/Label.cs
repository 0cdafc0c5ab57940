using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MelraRel.Android.GameFramework.XNA.Graphics;

namespace MelraRel.Android.GameFramework.UI.Control
{
    /// <summary>
    /// A text and/or an image. The image is drawn at Position about Origin; the text is placed by Alignment in a box
    /// of Width × Height (grown to fit the image and the text), everything scaled by Scale.
    /// </summary>
    public class Label : Control
    {
        public Label()
        {
            Color = Color.Black;
        }

        public Texture2D Background { get; set; }

        public SpriteFont Font { get; set; }

        public string Text { get; set; }

        public Color Color { get; set; }

        public AlignmentType Alignment { get; set; }

        public Vector2 Origin
        {
            get { return origin; }
            set { origin = value; }
        }

        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        public float Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        /// <summary>The top-left corner the label is drawn from, in its layer's coordinates.</summary>
        public Vector2 PositionForIOS
        {
            // E.g. Position (100, 50), Origin (20, 10) and Scale 2 give (60, 30).
            get { return Position - origin * scale; }
        }

        protected override void LoadContent()
        {
            if (Font == null)
            {
                // A Label with no Font takes the game's default when it is loaded.
                Font = (Context as AEGame).DefaultFont;
            }
            base.LoadContent();
        }

        public override void Draw(AESpriteBatch sb, TimeSpan elapsedTime, TimeSpan totalTime)
        {
            float opacity = MathHelper.Clamp(Opacity, 0f, 1f);
            // Width × Height is only the least box; it grows to the scaled image and text, and
            // Alignment places the text in the larger of them.
            Vector2 box = new Vector2(width, height) * scale;
            if (Background != null)
            {
                sb.Draw(Background, Position, null, Color.White * opacity, rotation, origin, scale, SpriteEffects.None, 0f);
                box = Vector2.Max(box, new Vector2(Background.Width, Background.Height) * scale);
            }
            if (!string.IsNullOrEmpty(Text) && Font != null)
            {
                // Measured scaled, to compare with the box in the same units.
                Vector2 textSize = Font.MeasureString(Text) * scale;
                box = Vector2.Max(box, textSize);
                Vector2 pos = TextAlignment.Place(Alignment, box, textSize);
                // The text shares the image's rotation, origin and scale, but the Alignment offset
                // is added unrotated.
                sb.DrawString(Font, Text, Position + pos, Color * opacity, rotation, origin, scale, SpriteEffects.None, 0f);
            }
        }
    }
}
