/*
 * Spins a Control evenly without end, turning it by angle each period.
 */
using System;
using MelraRel.Android.GameFramework.UI.Control;

namespace MelraRel.Android.GameFramework.XNA.Effects
{
    /// <summary>
    /// Turns a control by an angle every period, evenly, until the effect is removed.
    /// </summary>
    public class AERotationLoopEffect : AEEffect
    {
        private readonly float angle;
        private float startRotation;

        public AERotationLoopEffect(TimeSpan period, float angle)
            : base(period)
        {
            this.angle = angle;
        }

        protected override void Start(object target)
        {
            startRotation = ((Control)target).Rotation;
        }

        protected override bool Apply(object target, TimeSpan elapsedTime)
        {
            // elapsedTime is the total since the start and is not capped: with period 2 s and
            // angle π, after 3 s this gives start + 1.5π.
            double turns = elapsedTime.TotalSeconds / Duration.TotalSeconds;
            ((Control)target).Rotation = startRotation + angle * (float)turns;
            // The effect never reports an end, so Completed is never called.
            return false;
        }
    }
}
