/*
 * Computes the offset of a text's top-left corner from a box's top-left corner, given the
 * alignment and the box and text sizes in the same units. When the text is larger than the box,
 * the offsets come out negative and the text spills past the edges.
 */
using Microsoft.Xna.Framework;

namespace MelraRel.Android.GameFramework.UI.Control
{
    /// <summary>
    /// Places a text of a size in a box of a size by an alignment (as the maker's MyButton does).
    /// </summary>
    internal static class TextAlignment
    {
        public static Vector2 Place(AlignmentType alignment, Vector2 box, Vector2 text)
        {
            switch (alignment)
            {
                // Left and Right still centre vertically. Top is the only alignment that pins to
                // both the top and left edges.
                case AlignmentType.Left:
                    return new Vector2(0, (box.Y - text.Y) / 2);
                case AlignmentType.Right:
                    return new Vector2(box.X - text.X, (box.Y - text.Y) / 2);
                case AlignmentType.Top:
                    return new Vector2(0, 0);
                case AlignmentType.TopCenter:
                case AlignmentType.CenterTop:
                case AlignmentType.CenterX:
                    // These three centre horizontally only and stay on the top edge.
                    return new Vector2((box.X - text.X) / 2, 0);
                case AlignmentType.TopRight:
                    return new Vector2(box.X - text.X, 0);
                case AlignmentType.Bottom:
                    return new Vector2(0, box.Y - text.Y);
                case AlignmentType.BottomCenter:
                    return new Vector2((box.X - text.X) / 2, box.Y - text.Y);
                case AlignmentType.BottomRight:
                    return new Vector2(box.X - text.X, box.Y - text.Y);
                case AlignmentType.Center:
                case AlignmentType.Middle:
                default:
                    // Any alignment not listed above also lands here. For example, a box of (200,
                    // 50) and a text of (80, 20) give (60, 15).
                    return (box - text) / 2;
            }
        }
    }
}
