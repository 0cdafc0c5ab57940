/*
 * Moves Roundy across the level map along one of three paths, picked in the constructor. With a
 * route of at least two points it walks the route through a LineMoveStep. In game-over mode it
 * jumps and then falls under gravity. Otherwise it is finished at once. The map calls Update each
 * frame, reads IsDie to learn that the walk or fall is over, and reads getStep to see which route
 * point has been reached.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.Sprite;

namespace MelraRel.PopStar
{
    /// <summary>
    /// 关卡地图上的 Roundy: 沿路线一关一关走到当前关卡; 游戏结束时跳起后掉出地图
    /// </summary>
    public class CharacterSprite : Sprite
    {
        /// <summary>
        /// 掉落的重力加速度 (像素/秒²)
        /// </summary>
        const float GRAVITY = 1500f;

        /// <summary>
        /// 掉落前跳起的速度 (像素/秒)
        /// </summary>
        const float JUMP_SPEED = -500f;

        /// <summary>
        /// 掉落这么远后算结束 (像素)
        /// </summary>
        const float FALL_DISTANCE = 1200f;

        List<Vector2> route;

        LineMoveStep move;

        bool isGameOver;

        float fallSpeed;

        /// <summary>
        /// Signed distance fallen since the jump; it goes negative while Roundy is still rising.
        /// </summary>
        float fallDistance;

        /// <summary>
        /// 走完路线 (或掉出地图) 后为 true
        /// </summary>
        public bool IsDie { get; private set; }

        /// <param name="route">要走的关卡位置, 第一个是起点; 为空则站在 start</param>
        /// <param name="speed">每秒走过的路段数</param>
        /// <param name="isGameOver">游戏结束: 不走路线, 掉出地图</param>
        public CharacterSprite(Vector2 start, List<Vector2> route, Texture2D texture, int initLevel, float speed, bool isGameOver)
        {
            Texture = texture;
            FrameSize = new Point(texture.Width, texture.Height);
            // 脚站在关卡的位置上
            Origin = new Vector2(texture.Width / 2f, texture.Height);
            Position = start;
            this.route = route;
            this.isGameOver = isGameOver;
            if (isGameOver)
            {
                // Starting at -500 px/s under 1500 px/s², Roundy rises about 83 px in its first
                // third of a second, so it must drop about 1283 px below its start before IsDie is
                // set.
                fallSpeed = JUMP_SPEED;
                AudioManager.Current.PlaySoundEffect("falldowngameover");
            }
            else if (route.Count > 1)
            {
                move = new LineMoveStep(route, speed);
            }
            else
            {
                // A route of zero or one point has nothing to walk, so the sprite is finished at
                // once and stays at start.
                IsDie = true;
            }
        }

        /// <summary>
        /// 走路或掉落 (由地图每帧调用)
        /// </summary>
        public new void Update(TimeSpan elapsedTime, TimeSpan totalTime)
        {
            if (IsDie)
            {
                return;
            }
            if (isGameOver)
            {
                float t = (float)elapsedTime.TotalSeconds;
                // Speed is updated before position, so each frame's step already uses the new
                // speed.
                fallSpeed += GRAVITY * t;
                Position += new Vector2(0, fallSpeed * t);
                fallDistance += fallSpeed * t;
                if (fallDistance > FALL_DISTANCE)
                {
                    IsDie = true;
                }
            }
            else if (move.IsComplete)
            {
                // 到达终点后再过一帧才结束, 让地图点亮最后一关
                Position = route[route.Count - 1];
                IsDie = true;
            }
            else
            {
                MoveResult mr = move.Run(elapsedTime);
                // On the frame the move completes, Roundy snaps to the final route point, whatever
                // position the last step reported.
                Position = move.IsComplete ? route[route.Count - 1] : mr.Position;
            }
        }

        /// <summary>
        /// 已走到的路线点 (不算起点) 的序号, 从 0 开始; 还没走到任何点时为 -1
        /// </summary>
        public int getStep()
        {
            // Gives -1 when there is no LineMoveStep (game over, or a route of fewer than two
            // points); otherwise gives the move's step minus one.
            return move == null ? -1 : move.step - 1;
        }

        /// <summary>
        /// 在画面上的位置: 地图层偏移 layerOffsetY 后
        /// </summary>
        public Vector2 getRealPositionInScreen(float layerOffsetY)
        {
            // Only Y receives the offset; X is returned unchanged.
            return new Vector2(Position.X, Position.Y + layerOffsetY);
        }
    }
}
