using System;
using Microsoft.Xna.Framework;
using MelraRel.Android.GameFramework.UI;

namespace MelraRel.Android.GameFramework.XNA.Effects
{
    /// <summary>
    /// Tweens an element's Position from where it is to a target position; Completed is called at the end.
    /// </summary>
    public class AEMoveToEffect : AEEffect
    {
        private readonly Vector2 targetPosition;
        private Vector2 startPosition;

        public AEMoveToEffect(TimeSpan duration, Vector2 target)
            : base(duration)
        {
            targetPosition = target;
        }

        protected override void Start(object target)
        {
            startPosition = ((Element)target).Position;
        }

        protected override bool Apply(object target, TimeSpan elapsedTime)
        {
            float progress = Progress(elapsedTime);
            ((Element)target).Position = Vector2.Lerp(startPosition, targetPosition, progress);
            return progress >= 1f;
        }
    }
}
