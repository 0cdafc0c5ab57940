using Microsoft.Xna.Framework;

namespace MelraRel.Android.GameFramework.Sprite
{
    /// <summary>
    /// A sprite that the game itself moves and tests for taps (the roundies): it keeps the rectangle a tap is
    /// tested against (ClickBounds) and the inset of its collision rectangle (CollisionOffset).
    /// </summary>
    public class UserSprite : Sprite
    {
        /// <param name="isFrameLoop">Whether the animation starts over after its last cell (IsFrameLoop).</param>
        public UserSprite(bool isFrameLoop)
        {
            IsFrameLoop = isFrameLoop;
        }

        public int CollisionOffset { get; set; }

        public Rectangle ClickBounds { get; set; }
    }
}
