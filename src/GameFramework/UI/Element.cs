using System;
using Microsoft.Xna.Framework;
using MelraRel.Android.GameFramework.XNA.Graphics;

namespace MelraRel.Android.GameFramework.UI
{
    /// <summary>
    /// The common base of everything a layer holds: layers, controls and sprites.
    /// </summary>
    public class Element
    {
        public Element()
        {
            Visible = true;
            Enabled = true;
        }

        public string Name { get; set; }

        public virtual Vector2 Position { get; set; }

        public bool Visible { get; set; }

        public bool Enabled { get; set; }

        /// <summary>The game the element is shown in, set when it is added to a screen or layer.</summary>
        public object Context { get; set; }

        public Element Parent { get; internal set; }

        public virtual void Update(TimeSpan elapsedTime, TimeSpan totalTime)
        {
        }

        public virtual void Draw(AESpriteBatch sb, TimeSpan elapsedTime, TimeSpan totalTime)
        {
        }
    }
}
