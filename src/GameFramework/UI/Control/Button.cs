/*
 * Draws a button's image and caption and turns touches into Pressed and Released events.
 * CheckInput is called with each touch's position, kind and id. A press on the button records that
 * touch's id and marks the button held. Only a release by that same touch fires Released, and the
 * same touch moving off the button drops the hold. Setting Background, Font or Text can only
 * enlarge the width and height that the caption is aligned in.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MelraRel.Android.GameFramework.Input;
using MelraRel.Android.GameFramework.Interface;
using MelraRel.Android.GameFramework.XNA.Graphics;

namespace MelraRel.Android.GameFramework.UI.Control
{
    /// <summary>
    /// A button, as the maker's MyButton: an image (BackgroundOn while it is held) and a caption placed by Alignment.
    /// It is hit inside ClickBounds, or else inside its image at Position less Origin; Pressed comes on a touch down
    /// on it, Released on the touch up over it of a touch that went down on it.
    /// </summary>
    public class Button : Control, IInputable
    {
        private Texture2D background;
        private SpriteFont font;
        private string text;
        private Vector2 textSize;
        private bool selected;
        /// <summary>
        /// -1 means no touch is holding the button. Otherwise it is the id of the touch that
        /// pressed it, which is the only touch whose release counts.
        /// </summary>
        private int touchLocationId = -1;

        public Button()
        {
            Color = Color.Black;
        }

        public event EventHandler<TouchEventArgs> Pressed;

        public event EventHandler<TouchEventArgs> Released;

        public Texture2D Background
        {
            get { return background; }
            set
            {
                background = value;
                if (value != null)
                {
                    // The image's size is passed to InitSize, which keeps the larger of the old
                    // and new size per axis. A 120×40 image followed by a caption measuring 80×20
                    // keeps 120×40.
                    InitSize(value.Width, value.Height);
                }
            }
        }

        /// <summary>The image shown while the button is held.</summary>
        public Texture2D BackgroundOn { get; set; }

        public Vector2 Origin
        {
            get { return origin; }
            set { origin = value; }
        }

        public Rectangle ClickBounds { get; set; }

        public SpriteFont Font
        {
            get { return font; }
            set
            {
                font = value;
                // Font and Text each measure the caption only once both are set, so either order
                // of assignment yields textSize. An empty caption leaves the old size.
                if (value != null && !string.IsNullOrEmpty(text))
                {
                    textSize = value.MeasureString(text);
                    InitSize((int)textSize.X, (int)textSize.Y);
                }
            }
        }

        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                if (font != null && !string.IsNullOrEmpty(value))
                {
                    textSize = font.MeasureString(value);
                    InitSize((int)textSize.X, (int)textSize.Y);
                }
            }
        }

        public Color Color { get; set; }

        public AlignmentType Alignment { get; set; }

        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        protected override void LoadContent()
        {
            if (Font == null)
            {
                // The game's default font is filled in before the base content loads, so a caption
                // set without a font still gets measured through the Font setter.
                Font = (Context as AEGame).DefaultFont;
            }
            base.LoadContent();
        }

        public override void Draw(AESpriteBatch sb, TimeSpan elapsedTime, TimeSpan totalTime)
        {
            float opacity = MathHelper.Clamp(Opacity, 0f, 1f);
            // BackgroundOn replaces the image only while a touch holds the button. Without it, the
            // normal image stays.
            Texture2D image = selected && BackgroundOn != null ? BackgroundOn : background;
            if (image != null)
            {
                sb.Draw(image, Position, null, Color.White * opacity, rotation, origin, scale, SpriteEffects.None, 0f);
            }
            if (!string.IsNullOrEmpty(text) && font != null)
            {
                // The caption's offset within the button's width×height box comes from the
                // alignment and is added to Position.
                Vector2 pos = TextAlignment.Place(Alignment, new Vector2(width, height), textSize);
                sb.DrawString(font, text, Position + pos, Color * opacity, 0f, origin, 1f, SpriteEffects.None, 0f);
            }
        }

        public bool CheckInput(Vector2 position, InputType type, int touchLocationId, out bool cancel)
        {
            bool isIn = false;
            TouchEventArgs touchArgs = new TouchEventArgs(position);
            // An empty ClickBounds means the hit test falls back to Bounds.
            Rectangle rec = ClickBounds != Rectangle.Empty ? ClickBounds : Bounds;
            if (!rec.Contains(position.ToPoint()))
            {
                // Only the touch that is holding the button clears the hold when it strays
                // outside. A release there then fires nothing.
                if (selected && this.touchLocationId == touchLocationId)
                {
                    this.touchLocationId = -1;
                    selected = false;
                }
            }
            else if (Enabled && Visible)
            {
                // Disabled or hidden buttons never reach this point, so they report no hit even
                // under the touch. Moved touches inside only report the hit.
                isIn = true;
                switch (type)
                {
                    case InputType.Pressed:
                        this.touchLocationId = touchLocationId;
                        selected = true;
                        if (Pressed != null)
                        {
                            Pressed(this, touchArgs);
                        }
                        break;
                    case InputType.Released:
                        if (selected && this.touchLocationId == touchLocationId)
                        {
                            this.touchLocationId = -1;
                            selected = false;
                            if (Released != null)
                            {
                                Released(this, touchArgs);
                            }
                        }
                        break;
                }
            }
            // The returned cancel is whatever the Pressed or Released handlers left in the args'
            // Cancel.
            cancel = touchArgs.Cancel;
            return isIn;
        }

        private void InitSize(int width, int height)
        {
            if (this.width < width)
            {
                this.width = width;
            }
            if (this.height < height)
            {
                this.height = height;
            }
        }
    }
}
