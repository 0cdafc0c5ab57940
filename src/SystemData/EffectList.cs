using System.Collections.Generic;

namespace SystemData
{
    /// <summary>
    /// Content/EffectData.xml: 粒子特效的参数表
    /// </summary>
    public class EffectList
    {
        /// <summary>
        /// Starts with an empty list, so code reading BulletEffectList gets no entries rather than
        /// null until the XML data is assigned.
        /// </summary>
        public EffectList()
        {
            BulletEffectList = new List<BulletEffect>();
        }

        /// <summary>
        /// [1] 宝石消除的碎片, [2] 各种庆祝的星星
        /// </summary>
        public List<BulletEffect> BulletEffectList { get; set; }
    }

    /// <summary>
    /// 一次爆发的粒子参数: 每个粒子从爆发点向随机方向飞出
    /// </summary>
    public class BulletEffect
    {
        /// <summary>
        /// 一次爆发的粒子数
        /// </summary>
        public int MinNumParticles { get; set; }

        /// <summary>
        /// This is the upper end of the range that starts at MinNumParticles, and each Max property
        /// below pairs with the Min above it in the same way.
        /// </summary>
        public int MaxNumParticles { get; set; }

        /// <summary>
        /// 初速度 (像素/秒)
        /// </summary>
        public float MinInitialSpeed { get; set; }

        public float MaxInitialSpeed { get; set; }

        /// <summary>
        /// 沿飞行方向的加速度 (像素/秒², 负数为减速)
        /// </summary>
        public float MinAcceleration { get; set; }

        public float MaxAcceleration { get; set; }

        /// <summary>
        /// 存活时间 (秒)
        /// </summary>
        public float MinLifetime { get; set; }

        public float MaxLifetime { get; set; }

        /// <summary>
        /// 贴图的缩放
        /// </summary>
        public float MinScale { get; set; }

        public float MaxScale { get; set; }

        /// <summary>
        /// 旋转速度 (弧度/秒)
        /// </summary>
        public float MinRotationSpeed { get; set; }

        public float MaxRotationSpeed { get; set; }
    }
}
