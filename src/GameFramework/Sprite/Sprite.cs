using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MelraRel.Android.GameFramework.UI;
using MelraRel.Android.GameFramework.XNA.Graphics;

namespace MelraRel.Android.GameFramework.Sprite
{
    /// <summary>
    /// A sprite-sheet animation: Texture holds SheetSize.X × SheetSize.Y cells of FrameSize pixels each.
    /// Update moves CurrentFrame one cell on, row by row, every TimeSpanPerFrame; after the last cell it goes back
    /// to the first when IsFrameLoop, else it stays on the last. Draw draws the current cell at Position,
    /// turned about Origin and scaled by Scale.
    /// </summary>
    public class Sprite : Element
    {
        private TimeSpan timeSinceLastFrame;

        public Sprite()
        {
            SheetSize = new Point(1, 1);
            Scale = 1f;
        }

        public Texture2D Texture { get; set; }

        /// <summary>The pixel size of one cell.</summary>
        public Point FrameSize { get; set; }

        /// <summary>The cell shown: column X, row Y.</summary>
        public Point CurrentFrame { get; set; }

        /// <summary>Columns × rows of the sheet.</summary>
        public Point SheetSize { get; set; }

        public TimeSpan TimeSpanPerFrame { get; set; }

        public bool IsFrameLoop { get; set; }

        /// <summary>The point of the cell that sits at Position.</summary>
        public Vector2 Origin { get; set; }

        public float Scale { get; set; }

        public override void Update(TimeSpan elapsedTime, TimeSpan totalTime)
        {
            timeSinceLastFrame += elapsedTime;
            if (timeSinceLastFrame < TimeSpanPerFrame)
            {
                return;
            }
            timeSinceLastFrame -= TimeSpanPerFrame;

            Point frame = CurrentFrame;
            frame.X++;
            if (frame.X >= SheetSize.X)
            {
                frame.X = 0;
                frame.Y++;
                if (frame.Y >= SheetSize.Y)
                {
                    frame = IsFrameLoop ? Point.Zero : new Point(SheetSize.X - 1, SheetSize.Y - 1);
                }
            }
            CurrentFrame = frame;
        }

        public override void Draw(AESpriteBatch sb, TimeSpan elapsedTime, TimeSpan totalTime)
        {
            Rectangle source = new Rectangle(CurrentFrame.X * FrameSize.X, CurrentFrame.Y * FrameSize.Y, FrameSize.X, FrameSize.Y);
            sb.Draw(Texture, Position, source, Color.White, 0f, Origin, Scale, SpriteEffects.None, 0f);
        }
    }
}
