using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MelraRel.Android.GameFramework.XNA.Graphics
{
    /// <summary>
    /// A SpriteBatch that bears a Begin while a batch is open (the game begins again inside a layer's drawing):
    /// the open batch is ended first, so what was queued is drawn in order.
    /// </summary>
    public class AESpriteBatch : SpriteBatch
    {
        public AESpriteBatch(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
        }

        public bool IsBegun { get; private set; }

        public new void Begin(SpriteSortMode sortMode = SpriteSortMode.Deferred, BlendState blendState = null,
            SamplerState samplerState = null, DepthStencilState depthStencilState = null,
            RasterizerState rasterizerState = null, Effect effect = null, Matrix? transformMatrix = null)
        {
            if (IsBegun)
            {
                End();
            }
            base.Begin(sortMode, blendState, samplerState, depthStencilState, rasterizerState, effect, transformMatrix);
            IsBegun = true;
        }

        public new void End()
        {
            if (IsBegun)
            {
                IsBegun = false;
                base.End();
            }
        }
    }
}
