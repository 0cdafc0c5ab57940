using System;
using System.Collections.Generic;

namespace MelraRel.Android.GameFramework.XNA.Effects
{
    /// <summary>
    /// An animation of a screen or an element over a time: each update moves its target on by the time gone by.
    /// </summary>
    public abstract class AEEffect
    {
        private TimeSpan elapsed;
        private bool started;

        protected AEEffect(TimeSpan duration)
        {
            Duration = duration;
        }

        public TimeSpan Duration { get; private set; }

        /// <summary>Called once when the effect ends.</summary>
        public Action Completed { get; set; }

        internal void Reset()
        {
            elapsed = TimeSpan.Zero;
            started = false;
        }

        /// <summary>Moves the target on; returns true when the effect has ended.</summary>
        internal bool Update(object target, TimeSpan elapsedTime)
        {
            if (!started)
            {
                started = true;
                Start(target);
            }
            elapsed += elapsedTime;
            bool ended = Apply(target, elapsed);
            if (ended && Completed != null)
            {
                Completed();
            }
            return ended;
        }

        /// <summary>Moves each effect of the list on, and takes the ended ones out of it.</summary>
        internal static void UpdateAll(List<AEEffect> effects, object target, TimeSpan elapsedTime)
        {
            foreach (AEEffect effect in effects.ToArray())
            {
                if (effect.Update(target, elapsedTime))
                {
                    effects.Remove(effect);
                }
            }
        }

        /// <summary>The part of the duration gone by, from 0 to 1.</summary>
        protected float Progress(TimeSpan elapsedTime)
        {
            if (Duration <= TimeSpan.Zero)
            {
                return 1f;
            }
            return (float)Math.Min(1.0, elapsedTime.TotalSeconds / Duration.TotalSeconds);
        }

        /// <summary>Takes the target's starting value.</summary>
        protected abstract void Start(object target);

        /// <summary>Sets the target for the time gone by since the start; returns true when the effect has ended.</summary>
        protected abstract bool Apply(object target, TimeSpan elapsedTime);
    }
}
