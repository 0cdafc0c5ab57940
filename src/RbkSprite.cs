/*
 * Holds the grid coordinates and animation bookkeeping of one colored board tile, without loading
 * any textures. The constructor only maps the color name to a tint and sets the drawing origin,
 * and the other methods just assign fields. Grid cells become pixels through Config.SIDE and
 * TOP_SCREEN, with rows stacking downward from TOP_SCREEN. ChangeState captures the fall start and
 * target as soon as a fall state is entered, and resetCellPosition snaps a tile straight onto its
 * cell. setKeepTime arms the clearing fields, and resetStatus returns those and the selection
 * fields to the values their declarations start with.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.Sprite;
using MelraRel.Android.GameFramework.XNA.Graphics;
using MelraRel.Android.GameFramework.XNA;
using Microsoft.Xna.Framework.Input;
using MelraRel.PopStar;

namespace MelraRel.PopStar
{
    class RbkSprite : UserSprite
    {

        /// <summary>
        /// Vertical pixel offset used by every row-to-Y conversion in this class: the fall target,
        /// the snapped position, the hit rectangle and the move target all shift together when it
        /// changes.
        /// </summary>
        public const int TOP_SCREEN = 137;

        private ContentManager BgContentManager;

        private Texture2D kuan;

        private Texture2D texture;

        /// <summary>
        /// 宝石获得振动时的图片
        /// </summary>
        private Texture2D textureOver;

        /// <summary>
        /// 宝石动画中被选中时的图片
        /// </summary>
        private Texture2D textureSelected;

        /// <summary>
        /// 连接动画
        /// </summary>
        private Texture2D textureDisappear5;

        private SystemData.EffectList el;

        private LineMove Move { get; set; }

        private SpriteFont scoreFont;

        public int fallingSpace { get; set; }

        public int OriRow;

        public int OriCol;

        /// <summary>
        /// 当前瓷砖位置
        /// </summary>
        public int Row;

        /// <summary>
        /// Row and Col are the cell the tile currently counts as occupying, and endRow is the row a
        /// fall targets (see resetTargetPositionY). Both reset methods make the current and end
        /// pairs equal.
        /// </summary>
        public int Col;

        /// <summary>
        /// 结束后的瓷砖位置
        /// </summary>
        public int endRow;

        public int endCol;

        //以步为单位的结束下落瓷砖位置，可以为负数
        public int endRowStep;

        public string jewName;

        public string TextureName;

        /// <summary>
        /// 瓷砖状态
        /// </summary>
        public RoundyState state;

        public bool isDispearing = false;

        /// <summary>
        /// 动画保持时间
        /// </summary>
        public float keepTime = 0;

        /// <summary>
        /// Set to 1 by setKeepTime and to 0 by resetStatus, so a nonzero value means a clear has
        /// been armed.
        /// </summary>
        public float keepTimeNow = 0;

        public float keepTimeToBomb = 0;

        public bool isBeginFalling = false;

        public bool isFallingHandled = false;

        public bool isReadyToBeClear = false;

        public bool notDrawJewel = false;

        private float g = float.MinValue;

        public bool isTen;

        #region 消失前相关参数
        public float fallDistance = 0;

        public float moveToLeftDistance = 0;

        public float t = 0;

        public float startSpeed = 0;
        /// <summary>
        /// 是否已经消除
        /// </summary>
        public bool effected = false;

        #endregion

        #region 动画3参数
        /// <summary>
        /// 动画3摆动相关，表示局部偏移多少
        /// </summary>
        public int shakedY = 0;
        #endregion

        #region 落地相关参数
        public float initPositionY;

        public float targetPositionY;
        #endregion

        #region 被选中相关参数
        /// <summary>
        /// 是否已经被选中
        /// </summary>
        public bool isSelected = false;
        /// <summary>
        /// 被选中时的动画计数器，从0开始
        /// </summary>
        public int frameSelected = 0;

        private int JumpUp_Time = 300;

        /// <summary>
        /// 消除消失序号，消除序号大于0
        /// </summary>
        public int disAppearIndex = -1;

        //移动步数恒定为1与-1

        /// <summary>
        /// 瓷砖移动步骤,只有选中的瓷砖保持为0
        /// </summary>
        public int moveSteps = -1;

        /// <summary>
        /// 提示瓷砖动画闪烁频率
        /// </summary>
        public int blinkFrequney = 40;
        #endregion

        public int score = 0;

        private Color color;

        public float rotateAngleSelf = 0;

        public float rotateScale = 1;

        /// <summary>
        /// Records the name, picks a tint and sets the origin. No texture, frame size or collision
        /// offset is assigned here, so the private texture fields keep their default null.
        /// </summary>
        public RbkSprite(String TextureName)
            : base(false)
        {
            this.jewName = TextureName;
            // Names are matched exactly and case-sensitively; any other name, null included, falls
            // through to white.
            if ("blue".Equals(TextureName))
            {
                color = new Color(75, 202, 254);
            }
            else if ("green".Equals(TextureName))
            {
                color = new Color(103, 234, 176);
            }
            else if ("pink".Equals(TextureName))
            {
                color = new Color(254, 170, 198);
            }
            else if ("red".Equals(TextureName))
            {
                color = new Color(252,100,100);
            }
            else if ("yellow".Equals(TextureName))
            {
                color = new Color(255, 237, 162);
            }
            else if ("lpurple".Equals(TextureName))
            {
                color = new Color(212, 190, 255);
            }
            else
            {
                color = Color.White;

            }

            // The +31 in every row-to-Y formula and the +24 on X in setMove match this origin.
            this.Origin = new Vector2(24, 31);
        }

        /// <summary>
        /// Bomb the jewel
        /// </summary>
        public bool isBomb = false;

        /// <summary>
        /// Entering Fall or FallStart copies the current Y into initPositionY and recomputes
        /// targetPositionY from endRow, so endRow must already hold the destination. UndoScale sets
        /// rotateScale to 0, and other states are stored with no side effects.
        /// </summary>
        public void ChangeState(RoundyState jewState)
        {
            if (jewState == RoundyState.Fall || jewState == RoundyState.FallStart)
            {
                initPositionY = Position.Y;
                resetTargetPositionY();
            }
            else if (jewState == RoundyState.UndoScale)
            {
                rotateScale = 0;
            }
            
                
            this.state = jewState;
        }

        public void resetTargetPositionY()
        {
            // Pixel Y of the target row; for example, with endRow 2 and a Config.SIDE of 48 this
            // is 137 + 96 + 31 = 264.
            targetPositionY = TOP_SCREEN + endRow * Config.SIDE + 31;
        }

        /// <summary>
        /// 重置宝石位置
        /// </summary>
        /// <param name="row"></param>
        /// <param name="col"></param>
        public void resetCellPosition(int row, int col)
        {
            // The chained assignment gives Row, endRow and endRowStep the same row, so the tile's
            // current and destination rows agree.
            this.Row = this.endRow = this.endRowStep = row;
            this.Col = this.endCol = col;
            ChangeState(RoundyState.Normal);
            Position = new Vector2(Col * Config.SIDE + Config.SIDE / 2, TOP_SCREEN + endRow * Config.SIDE + 31);
        }

        /// <summary>
        /// 重置宝石位置,不设置当前状态
        /// </summary>
        /// <param name="row"></param>
        /// <param name="col"></param>
        public void resetCell(int row, int col)
        {
            // Changes grid fields only; Position, state and the fall target are left alone, so a
            // later ChangeState(Fall) computes the drop from the old pixel position to the new
            // endRow.
            this.Row = this.endRow = this.endRowStep = row;
            this.Col = this.endCol = col;
        }

        /// <summary>
        /// 重置宝石状态
        /// </summary>
        public void resetStatus()
        {
            // Clears the clearing, falling, selection and rotation fields; state, Row/Col and
            // Position are not touched, so resetCellPosition is what places the tile.
            this.isFallingHandled = false;
            this.isReadyToBeClear = false;
            this.isBeginFalling = false;
            this.isDispearing = false;
            this.effected = false;
            this.notDrawJewel = false;
            this.Texture = texture;
            this.rotateAngleSelf = 0;
            this.rotateScale = 1;
            this.keepTime = 0;
            this.keepTimeNow = 0;
            this.keepTimeToBomb = 0;
            this.fallingSpace = 0;
            this.disAppearIndex = -1;
            this.fallDistance = 0;
            this.moveToLeftDistance = 0;
            this.t = 0;
            this.startSpeed = 0;
            this.shakedY = 0;
            this.isSelected = false;
            this.moveSteps = -1;
            this.frameSelected = 0;
            this.score = 0;
            this.blinkFrequney = 40;
            this.rotateAngleSelf = 0;
            this.R = 0;
            this.RP = 0;
            this.rotateAngle = 0;
            this.scaleCountDown = 0;
            this.clearWaitTime = 0;
            this.isHandledClear = false;
            isBomb = false;
        }

        /// <summary>
        /// Arms a clear without animating anything here. keepTimeNow starts at 1 rather than 0,
        /// which separates an armed timer from the 0 left by resetStatus, and frameSelected
        /// restarts at 0.
        /// </summary>
        public void setKeepTime(float keepTimeToBomb, int disAppearIndex, float keepTime, int score, SpriteFont scoreFont)
        {
            this.keepTimeToBomb = keepTimeToBomb;
            this.effected = false;
            this.disAppearIndex = disAppearIndex;
            this.keepTimeNow = 1;
            this.keepTime = keepTime;
            this.score = score;
            this.isDispearing = true;
            this.frameSelected = 0;
            // A null font sets isHandledClear and keeps whatever font setFont stored earlier. A
            // non-null font replaces the stored one but does not reset an isHandledClear left true
            // by an earlier call.
            if (scoreFont == null)
            {
                this.isHandledClear = true;
            }
            else
            {
                this.scoreFont = scoreFont;
            }
        }

        #region 算法组

        /// <summary>
        /// 通过路程和耗时来计算初速度和加速度
        /// 假设要在耗时time的基础上走完路程distance,则在下落前加速走过initDistance,而剩余的路程用来加速下落
        /// 则公式有:(下落在前面加速后是满速状态，记速度为v，而满速下落就只是向下的常加速度g作用)
        /// initDistance = vt - 1/2(-g)t^2 => initDistance=vt+G*t*t/2
        /// distance - initDistance = 1/2gtt
        /// step = vt/SIDE
        /// 经过剪枝，距离不大于48由上述方程可以求得时间，且步数只有大于等于1，才有加速走的跨越
        /// </summary>
        /// <param name="distance"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        public float findStartSpeed(float distance, float time)
        {
            // Solves distance = v·time + G·time²/2 for v and divides the result by 10. For
            // example, distance 100, time 2 and a G of 10 give (100 − 20) / 2 / 10 = 4. A time of
            // 0 yields an infinite or NaN float rather than an exception.
            return (distance - Config.G * time * time / 2) / time / 10;
        }

        #endregion


        /// <summary>
        /// Selecting zeroes shakedY, sets moveSteps to -1 and restarts frameSelected. Deselecting
        /// restores the base texture and sets moveSteps to 0, but leaves frameSelected as it is.
        /// </summary>
        public void setIsSelected(bool isSelected)
        {
            this.isSelected = isSelected;
            shakedY = 0;
            if (isSelected)
            {
                moveSteps = -1;
                frameSelected = 0;
            }
            else
            {
                this.Texture = texture;
                moveSteps = 0;
            }
            
        }

        public bool getIsSelected()
        {
            return isSelected;
        }

        public bool isHandledClear = false;

        public float rotateAngle = 0;

        public float R = 0;

        public float RP = 0;

        public float scaleCountDown = 0;

        public bool DetectCollision(Rectangle TapRec)
        {
            // ClickBounds is rebuilt from Row and Col on each call, not from Position, so a tile
            // that is falling or sliding is hit-tested at its logical cell. For example, Row 3 and
            // Col 2 with SIDE 48 give the rectangle (96, 281, 48, 48).
            ClickBounds = new Rectangle(Config.SIDE * Col, TOP_SCREEN + Config.SIDE * Row, Config.SIDE, Config.SIDE);
            return ClickBounds.Intersects(TapRec);
        }

        #region 滑动相关

        /// <summary>
        /// endPos is read in row/column order: X picks the row and Y the column. The value handed
        /// to SetSpeed is the pixel distance divided by 16; for example, 96 pixels gives 6.
        /// </summary>
        public void setMove(Point endPos)
        {
            Vector2 sourcePos = Position;

            Vector2 endVec = new Vector2(endPos.Y * Config.SIDE + 24, TOP_SCREEN + endPos.X * Config.SIDE + 31);
            Move = new LineMove(new Vector2[] { Position, endVec });
            Vector2 f1 = endVec - sourcePos;
            float time = f1.Length() / 16;
            Move.SetSpeed(time);
        }

        #endregion

        #region 消珠

        public int clearWaitTime = 0;

        #endregion

        /// <summary>
        /// Overwrites any font stored by setKeepTime and does not touch isHandledClear.
        /// </summary>
        public void setFont(SpriteFont f)
        {
            this.scoreFont = f;
        }
    }
}
