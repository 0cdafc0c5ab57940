/*
 * Defines a disposable moving object that is stepped with elapsed time and gives back a position
 * and rotation for each step.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MelraRel.PopStar
{
    internal interface MoveObj : IDisposable
    {
        float t {get;set;}
        bool IsStatic { get; set; }
        bool IsComplete { get; set; }
        float Speed { get; set; }

        SpriteEffects Effects { get; set; }
        
        MoveResult Run(TimeSpan elapsedTime);
    }

    /// <summary>
    /// Pose produced by one Run step.
    /// </summary>
    internal struct MoveResult
    {
        public Vector2 Position;
        public float Rotation;
    }
}
