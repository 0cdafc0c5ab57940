using System;

namespace MelraRel.PopStar
{
    /// <summary>
    /// 随机数工厂
    /// </summary>
    public static class RandomFactory
    {
        public static Random random = new Random();

        /// <summary>
        /// A 到 B 之间的随机整数, 含 A 不含 B (A 可大于 B)
        /// </summary>
        public static int ARandomB(int min, int max)
        {
            // The truncating cast rounds toward zero. So ARandomB(0, 10) gives 0..9, and
            // ARandomB(5, 0) gives 5..1, never 0.
            return min + (int)(random.NextDouble() * (max - min));
        }

        /// <summary>
        /// A 到 B 之间的随机数
        /// </summary>
        public static float ARandomB(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }
    }
}
