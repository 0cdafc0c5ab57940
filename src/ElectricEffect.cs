/*
 * Draws lightning. AddFlow creates arcs that the caller fills with nodes, and Update ages each arc
 * and drops the expired ones. Draw spreads Density points over each gap between neighbouring
 * nodes, places them with GetPoint and sizes them between the two nodes' scales. The arcs are
 * drawn additively in a batch this class begins and ends itself.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MelraRel.Android.GameFramework.XNA.Graphics;

namespace MelraRel.PopStar
{
    /// <summary>
    /// 闪电特效: 若干电弧, 每条沿着抖动的节点 (按 EffectType 连成折线、贝塞尔曲线或 Catmull-Rom 曲线) 画一串光点
    /// </summary>
    public class ElectricEffect
    {
        List<Texture2D> pointTextures;

        List<ElectricFlow> flows = new List<ElectricFlow>();

        /// <summary>
        /// 相邻两个节点之间画的光点数
        /// </summary>
        public int Density { get; set; }

        public ElectricEffectType EffectType { get; set; }

        /// <param name="pointTextures">光点贴图, 每个光点随机取一张</param>
        public ElectricEffect(GraphicsDevice device, List<Texture2D> pointTextures)
        {
            this.pointTextures = pointTextures;
        }

        /// <summary>
        /// 加一条存活 lifeSpan 的电弧
        /// </summary>
        public ElectricFlow AddFlow(TimeSpan lifeSpan)
        {
            ElectricFlow flow = new ElectricFlow(lifeSpan);
            flows.Add(flow);
            return flow;
        }

        public void Update(TimeSpan elapsedTime, TimeSpan totalTime)
        {
            // Walking backwards lets RemoveAt drop an arc without skipping the one after it.
            for (int i = flows.Count - 1; i >= 0; i--)
            {
                flows[i].Update(elapsedTime);
                if (!flows[i].IsAlive)
                {
                    flows.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// 以叠加方式在自己的批次里绘制
        /// </summary>
        public void Draw(AESpriteBatch spriteBatch, TimeSpan elapsedTime, TimeSpan totalTime)
        {
            if (flows.Count == 0)
            {
                return;
            }
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
            foreach (ElectricFlow flow in flows)
            {
                int n = flow.NodeCount;
                Color color = Color.White * flow.Alpha;
                // Each arc needs at least two nodes and a Density of at least 1; count + 1 points
                // are drawn so the last one lands on the final node.
                int count = Density * (n - 1);
                for (int k = 0; k <= count; k++)
                {
                    // Clamping to n - 2 keeps the last point on the final gap with t = 1: with 3
                    // nodes and Density 4, k = 8 gives segment 1 and t = 1, which is the third
                    // node.
                    int segment = Math.Min(k / Density, n - 2);
                    float t = (float)(k - segment * Density) / Density;
                    // whole is the point's share of the full arc, 0 at the first node and 1 at the
                    // last; only the Bezier case uses it.
                    Vector2 position = GetPoint(flow, segment, t, (float)k / count);
                    float scale = MathHelper.Lerp(flow.GetScale(segment), flow.GetScale(segment + 1), t);
                    Texture2D texture = pointTextures[RandomFactory.random.Next(pointTextures.Count)];
                    spriteBatch.Draw(texture, position, null, color, 0f, new Vector2(texture.Width / 2f, texture.Height / 2f), scale, SpriteEffects.None, 0f);
                }
            }
            spriteBatch.End();
        }

        /// <summary>
        /// 电弧上的点: 节点 segment 与 segment + 1 之间的 t 处 (贝塞尔曲线取整条曲线的 whole 处)
        /// </summary>
        Vector2 GetPoint(ElectricFlow flow, int segment, float t, float whole)
        {
            int n = flow.NodeCount;
            switch (EffectType)
            {
                // Every node is weighted by a Bernstein polynomial, so the curve passes through
                // only the first and last nodes, and the inner nodes just pull it.
                case ElectricEffectType.Bezier:
                    Vector2 point = Vector2.Zero;
                    for (int i = 0; i < n; i++)
                    {
                        point += Maths.Bernstein(i, n - 1, whole) * flow.GetPosition(i);
                    }
                    return point;
                case ElectricEffectType.CatmullRom:
                    // At the ends, the missing neighbour is replaced by the end node itself, so
                    // the curve still runs through every node.
                    return Vector2.CatmullRom(
                        flow.GetPosition(Math.Max(segment - 1, 0)),
                        flow.GetPosition(segment),
                        flow.GetPosition(segment + 1),
                        flow.GetPosition(Math.Min(segment + 2, n - 1)),
                        t);
                default:
                    return Vector2.Lerp(flow.GetPosition(segment), flow.GetPosition(segment + 1), t);
            }
        }
    }
}
