/*
 * Holds one arc's nodes and age. Each Update adds the frame time and moves every node to a random
 * offset from its anchor. ElectricEffect reads the jittered positions, scales, alpha and liveness
 * through the internal members.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace MelraRel.PopStar
{
    /// <summary>
    /// 一条电弧: 一串节点, 每帧在各自的范围里随机抖动, 存活 lifeSpan 后消失
    /// </summary>
    public class ElectricFlow
    {
        class Node
        {
            public Vector2 Position;
            public float Range;
            public float Scale;
            /// <summary>
            /// Jittered position for this frame; it starts at the anchor, so a node drawn before
            /// the first Update sits there.
            /// </summary>
            public Vector2 Current;
        }

        List<Node> nodes = new List<Node>();

        TimeSpan lifeSpan;

        TimeSpan age;

        /// <summary>
        /// Internal, so arcs are made through ElectricEffect.AddFlow, which also registers them for
        /// update and drawing.
        /// </summary>
        internal ElectricFlow(TimeSpan lifeSpan)
        {
            this.lifeSpan = lifeSpan;
        }

        /// <summary>
        /// 加一个节点
        /// </summary>
        /// <param name="range">节点离散范围 (像素)</param>
        /// <param name="scale">节点处光点的缩放</param>
        public void AddNode(Vector2 position, float range, float scale)
        {
            nodes.Add(new Node { Position = position, Range = range, Scale = scale, Current = position });
        }

        internal bool IsAlive
        {
            get { return age < lifeSpan; }
        }

        /// <summary>
        /// 随时间淡出
        /// </summary>
        internal float Alpha
        {
            // Falls linearly from 1 to 0: with a 0.5 s lifespan, an age of 0.2 s gives 0.6.
            get { return 1f - (float)(age.TotalSeconds / lifeSpan.TotalSeconds); }
        }

        internal int NodeCount
        {
            get { return nodes.Count; }
        }

        internal Vector2 GetPosition(int index)
        {
            return nodes[index].Current;
        }

        internal float GetScale(int index)
        {
            return nodes[index].Scale;
        }

        internal void Update(TimeSpan elapsedTime)
        {
            age += elapsedTime;
            foreach (Node node in nodes)
            {
                float angle = RandomFactory.ARandomB(0f, MathHelper.TwoPi);
                float distance = RandomFactory.ARandomB(0f, node.Range);
                // The offset is rebuilt from the fixed anchor each frame, so the jitter never
                // accumulates and the node stays around Position.
                node.Current = node.Position + new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * distance;
            }
        }
    }
}
