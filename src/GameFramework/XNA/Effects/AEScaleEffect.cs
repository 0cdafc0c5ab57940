using System;
using Microsoft.Xna.Framework;
using MelraRel.Android.GameFramework.UI;

namespace MelraRel.Android.GameFramework.XNA.Effects
{
    /// <summary>
    /// Tweens a screen's Scale from where it is to a target scale (about the screen's Origin).
    /// </summary>
    public class AEScaleEffect : AEEffect
    {
        private readonly float targetScale;
        private float startScale;

        public AEScaleEffect(TimeSpan duration, float targetScale)
            : base(duration)
        {
            this.targetScale = targetScale;
        }

        protected override void Start(object target)
        {
            startScale = ((GameScreen)target).Scale;
        }

        protected override bool Apply(object target, TimeSpan elapsedTime)
        {
            float progress = Progress(elapsedTime);
            ((GameScreen)target).Scale = MathHelper.Lerp(startScale, targetScale, progress);
            return progress >= 1f;
        }
    }
}
