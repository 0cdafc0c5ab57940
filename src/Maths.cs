/*
 * Small geometry helpers for sprite movement: points on an ellipse, Bernstein basis values for
 * curves, a facing angle between two points, a circle hit test, and the linear interpolation that
 * LineMove uses to move along segments.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;



namespace MelraRel.PopStar
{
    class Maths
    {
        /// <summary>
        /// 美工给的截线，也好
        /// 椭圆方程： x*x /(a*a) + y*y / (b*b) = 1;
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="dir"></param>
        /// <param name="center"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static Vector2 E(float a, float b, bool dir, Vector2 center, float t)
        {
            // t is an angle in radians; Y is subtracted so growing t moves upward on a Y-down
            // screen, and dir false mirrors the point across the center's vertical line.
            if (dir)
                return new Vector2((float)(a * Math.Cos(t) + center.X), (float)(-b * Math.Sin(t) + center.Y));
            else
                return new Vector2((float)(center.X - a * Math.Cos(t)), (float)(-b * Math.Sin(t) + center.Y));
        }

        /// <summary>
        /// 美工给的截线，也好
        /// </summary>
        /// <param name="n"></param>
        /// <param name="m"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static float Bernstein(int n, int m, float t)
        {
            // Computes C(m, n) · t^n · (1−t)^(m−n), the weight of control point n in a curve of
            // degree m.
            return (float)(Binomial(n, m) * Math.Pow(t, n) * Math.Pow(1f - t, m - n));
        }
        /// <summary>
        /// 二项式函数
        /// </summary>
        /// <param name="n"></param>
        /// <param name="m"></param>
        /// <returns></returns>
        static int Binomial(int n, int m)
        {
            int i = 1, j = 1;
            for (int k = 0; k < n; k++)
            {
                // Builds m(m−1)…(m−n+1) over n!, e.g. n=2, m=4 gives 12/2 = 6; the int products
                // overflow for large m.
                i *= (m - k);
                j *= (k + 1);
            }
            return i / j;
        }
        public static float RotationBetween(Vector2 last, Vector2 now)
        {
            float rotation;
            if (now.X == last.X)
            {
                if (now.Y <= last.Y)
                    rotation = MathHelper.ToRadians(90f);
                else
                    rotation = MathHelper.ToRadians(270f);
            }
            else
            {
                // The result is the direction from now back to last: last (0,0) and now (1,0) give
                // atan 0 plus 180°, pointing along negative X.
                rotation = (float)Math.Atan((now.Y - last.Y) / (now.X - last.X));
                if (now.X > last.X)
                    rotation += MathHelper.ToRadians(180f);
            }

            return rotation;
        }

        public static bool InCircle(Vector2 center, float radius, Vector2 point)
        {
            if (Vector2.Distance(center, point) < radius)
                return true;
            else
                return false;
        }
        /// <summary>
        /// 两点直线运动根据时间t返回提运动的坐标
        /// </summary>
        /// <param name="A">初始点</param>
        /// <param name="B">技术点</param>
        /// <param name="t">动力参数</param>
        /// <returns></returns>
        public static Vector2 AgoB(Vector2 A,Vector2 B,float t)
        {
            // t is not clamped: 0 gives A, 1 gives B, and values outside extrapolate; (0,0) to
            // (8,4) at 0.25 gives (2,1).
            return A * (1 - t) + t * B ;
        }
    }


}
