/*
 * Names the three path shapes an electric effect can take.
 */
using Microsoft.Xna.Framework;

namespace MelraRel.PopStar
{
    public enum ElectricEffectType
    {
        Line,
        Bezier,
        CatmullRom
    }
}
