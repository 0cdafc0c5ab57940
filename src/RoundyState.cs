/*
 * Names the states of a board item: entering, normal, undo scaling and moving, about to fall,
 * falling, moving left.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace MelraRel.PopStar
{
    public enum RoundyState
    {
        Generate = 0,       // 入场
        Normal = 1,         // 正常
        UndoScale = 2,
        UndoMove = 3,
        Fall = 4,    // 准备下落
        FallStart = 5,    // 正在下落
        MoveToLeft=6        // 向做为移动
    }

}
