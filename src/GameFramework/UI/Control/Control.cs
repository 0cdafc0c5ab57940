using System;
using Microsoft.Xna.Framework;
using MelraRel.Android.GameFramework.UI;

namespace MelraRel.Android.GameFramework.UI.Control
{
    /// <summary>
    /// The base of the controls a layer shows: a size, a scale, a turn and an origin about which they are drawn.
    /// </summary>
    public class Control : Element
    {
        protected int width;
        protected int height;
        protected float scale = 1f;
        protected float rotation;
        protected Vector2 origin;

        private bool contentLoaded;

        public Control()
        {
            Opacity = 1f;
        }

        /// <summary>Multiplies the alpha the control is drawn with.</summary>
        public float Opacity { get; set; }

        /// <summary>The rectangle the control covers: its size at its position, less its origin.</summary>
        public Rectangle Bounds
        {
            get
            {
                return new Rectangle((int)(Position.X - origin.X * scale), (int)(Position.Y - origin.Y * scale), (int)(width * scale), (int)(height * scale));
            }
        }

        internal float Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        /// <summary>Loads what the control needs once it knows its game (Context).</summary>
        protected virtual void LoadContent()
        {
        }

        internal void EnsureContentLoaded()
        {
            if (!contentLoaded)
            {
                contentLoaded = true;
                LoadContent();
            }
        }

        public override void Update(TimeSpan elapsedTime, TimeSpan totalTime)
        {
            UpdateEffects(elapsedTime);
        }
    }
}
