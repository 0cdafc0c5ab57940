using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using MelraRel.Android.GameFramework.XNA.Effects;
using MelraRel.Android.GameFramework.XNA.Graphics;

namespace MelraRel.Android.GameFramework.UI
{
    /// <summary>
    /// The common base of everything a layer holds: layers, controls and sprites.
    /// </summary>
    public class Element
    {
        private readonly List<AEEffect> effects = new List<AEEffect>();

        public Element()
        {
            Visible = true;
            Enabled = true;
        }

        public string Name { get; set; }

        public virtual Vector2 Position { get; set; }

        public bool Visible { get; set; }

        public bool Enabled { get; set; }

        /// <summary>Drawn and touched in the coordinates of the screen, not offset by its parent's position.</summary>
        public bool ParentMatrixDisabled { get; set; }

        /// <summary>The game the element is shown in, set when it is added to a screen or layer.</summary>
        public object Context { get; set; }

        public Element Parent { get; internal set; }

        /// <summary>Starts an effect on this element; it runs as the element updates, until it ends or is removed.</summary>
        public void ApplyEffects(AEEffect effect)
        {
            effect.Reset();
            effects.Remove(effect);
            effects.Add(effect);
        }

        public void RemoveEffects(AEEffect effect)
        {
            effects.Remove(effect);
        }

        protected void UpdateEffects(TimeSpan elapsedTime)
        {
            AEEffect.UpdateAll(effects, this, elapsedTime);
        }

        public virtual void Update(TimeSpan elapsedTime, TimeSpan totalTime)
        {
        }

        public virtual void Draw(AESpriteBatch sb, TimeSpan elapsedTime, TimeSpan totalTime)
        {
        }
    }
}
