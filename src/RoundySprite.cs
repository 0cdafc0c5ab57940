/*
 * Drives one colored board tile through selection, clearing, falling, sliding left and undo:
 * Update advances a per-frame state machine, and Draw renders the tile texture plus an overlay
 * frame. The constructor loads the color's base, _surprise and _on textures plus one common
 * texture, and picks a tint for the burst particles. setKeepTime arms a clear. Update then plays
 * either a spiral into Config.ROTATE_CENTER or a short hop followed by a pop sound, particles and
 * a floating ScoreSprite, while raising the public flags isBeginFalling, notDrawJewel and
 * isReadyToBeClear. Movement states are entered through ChangeState, which captures the fall start
 * and target, and the fall, slide and undo states switch back to Normal when they complete.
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


namespace MelraRel.PopStar
{
    class RoundySprite:UserSprite
    {
        /// <summary>
        /// Vertical pixel offset shared by every row-to-Y conversion in this class; the fall
        /// target, snap positions, hit rectangle, move target and sliding Y all change with it.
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
        /// Milliseconds since setKeepTime armed the clear, counted from 1. Update only advances it
        /// while it is above 0, so after resetStatus zeroes it the clear timers stand still.
        /// </summary>
        public float keepTimeNow = 0;

        /// <summary>
        /// Threshold on keepTimeNow after which the one-time clear effect fires: the bonus
        /// deduction, or the sound, particles and score.
        /// </summary>
        public float keepTimeToBomb = 0;

        public bool isBeginFalling = false;

        public bool isFallingHandled = false;

        public bool isReadyToBeClear = false;

        public bool notDrawJewel = false;

        private float g = float.MinValue;

        public bool isTen;

        public void setIsTen()
        {
            isTen = true;
        }

        #region 消失前相关参数
        public float fallDistance = 0;

        public float moveToLeftDistance = 0;

        /// <summary>
        /// Shared timer, in milliseconds for UndoScale and MoveToLeft and in seconds for the two
        /// fall states. Each state resets it to 0 when it finishes; ChangeState does not clear it,
        /// so it must be 0 on entry.
        /// </summary>
        public float t = 0;

        /// <summary>
        /// Initial downward speed added to the fall formula. 0 selects the pure-acceleration form,
        /// and landing sets it back to 0.
        /// </summary>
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
        /// MemberwiseClone makes a shallow copy: the value fields are copied, while the textures,
        /// content manager, effect list and current Move are shared with the source tile.
        /// </summary>
        public RoundySprite Clone()
        {
            return (RoundySprite)this.MemberwiseClone();
        }

        /// <summary>
        /// Loads the per-color textures and one common texture through the given content manager
        /// and keeps that manager for the particle systems created on a clear; kuan is the overlay
        /// Draw puts over selected or clearing tiles.
        /// </summary>
        public RoundySprite(ContentManager backgroundContent, String TextureName, Texture2D kuan, SystemData.EffectList el)
            : base(false)
        {
            this.jewName = TextureName;
            BgContentManager = backgroundContent;
            this.TextureName = TextureName;
            texture = backgroundContent.Load<Texture2D>(String.Format(@"Textures\GameScreen\{0}", TextureName));
            textureOver = backgroundContent.Load<Texture2D>(String.Format(@"Textures\GameScreen\{0}{1}", TextureName, "_surprise"));
            textureSelected = backgroundContent.Load<Texture2D>(String.Format(@"Textures\GameScreen\{0}{1}", TextureName, "_on"));
            textureDisappear5 = backgroundContent.Load<Texture2D>(@"Textures\GameScreen\guang");
            // The tint only colors the burst particles; Draw always uses white. Unknown names,
            // null included, get white.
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

            this.Texture = texture;
            // 833333 ticks is about 83.3 ms per frame, but with a 1 by 1 sheet and a frame equal
            // to the whole texture there is only one frame.
            TimeSpanPerFrame = TimeSpan.FromTicks(833333);
            FrameSize = new Point(Texture.Width, Texture.Height);
            CurrentFrame = new Point(0, 0);
            SheetSize = new Point(1, 1);
            this.kuan = kuan;
            this.el = el;
            this.CollisionOffset = -5;
            this.Origin = new Vector2(24, 31);
        }

        /// <summary>
        /// Bomb the jewel
        /// </summary>
        public bool isBomb = false;

        /// <summary>
        /// Runs once per frame in two stages. First the clearing block advances a tile that
        /// setKeepTime armed, then the state switch moves the tile, and base.Update runs last; both
        /// stages can act in the same frame.
        /// </summary>
        public void Update(TimeSpan elapsedTime, TimeSpan totalTime, VariableBank variableBank)
        {
            if (isDispearing)//如果已经在消失过程中
            {
                
                // Milliseconds is the TimeSpan component, which equals the frame time for frames
                // shorter than a second. Once this timer passes keepTime, a non-spiral clear
                // raises isBeginFalling.
                if (keepTimeNow > 0)
                {
                    keepTimeNow += elapsedTime.Milliseconds;
                    if (!isHandledClear && keepTimeNow > keepTime)
                    {
                        isBeginFalling = true;
                    }
                }
                // Spiral clear, selected when setKeepTime received a null font.
                if (isHandledClear)
                {
                    
                    
                    // Frames 0 to 7 are a lead-in. Frame 0 switches to the selected texture; frame
                    // 4 switches to the surprise texture and captures the tile's angle and radius
                    // around Config.ROTATE_CENTER.
                    if (frameSelected < 8)
                    {
                        switch (frameSelected)
                        {
                            case 0:
                                base.Texture = textureSelected;
                                break;
                            case 4:
                                base.Texture = textureOver;
                                rotateAngleSelf = 0;
                                rotateAngle = (float)Math.Atan2(Position.Y - Config.ROTATE_CENTER.Y, Position.X - Config.ROTATE_CENTER.X);
                                 R = (Position - Config.ROTATE_CENTER).Length();
                                // RP and scaleCountDown are fixed at one fortieth of the starting
                                // radius and of full scale, so the radius and the scale shrink
                                // linearly and both reach about zero after 40 frames.
                                RP = R / 40;
                                scaleCountDown = 1f / 40;
                                break;
                            default:
                                break;
                        }
                        frameSelected++;
                    }
                    else
                    {
  
                        base.Texture = textureOver;
                        // The spiral only advances once effected is set below, after keepTimeNow
                        // passes keepTimeToBomb. Each frame places the tile on the circle, rotates
                        // the sprite by its bearing from the center, and adds 0.1 rad to the
                        // angle.
                        if (effected)
                        {
                            Position = new Vector2((float)(Config.ROTATE_CENTER.X + R * Math.Cos(rotateAngle)), (float)(Config.ROTATE_CENTER.Y + R * Math.Sin(rotateAngle)));
                            R -= RP;
                            rotateAngleSelf = (float)Math.Atan2(Position.Y - Config.ROTATE_CENTER.Y, Position.X - Config.ROTATE_CENTER.X);
                            rotateAngle += 0.1f;

                            rotateScale -= scaleCountDown;
                            frameSelected++;
                            // Scale drops below zero one step after reaching about zero; the tile
                            // is then hidden and both falling flags are raised together.
                            if (rotateScale < 0f)
                            {
                                this.notDrawJewel = true;
                                isBeginFalling = true;
                                isFallingHandled = true;
                            }
                        }
                    }                
                }
                else
                {

                    // isFallingHandled is not set in this branch. Once it is true, clearWaitTime
                    // counts up, and isReadyToBeClear is raised after more than 300 ms.
                    if (isFallingHandled)
                    {
                        clearWaitTime += elapsedTime.Milliseconds;
                        if (clearWaitTime > 300)
                        {
                            isReadyToBeClear = true;
                        }
                    }

                    if (!isBomb)
                    {
                        // A six-frame hop: frames 0 to 2 lift the tile 2 pixels each and frames 3
                        // to 5 lower it by the same amount, so it ends where it started. Later
                        // frames leave Position alone.
                        switch (frameSelected)
                        {
                            case 0:
                                base.Position = new Vector2(base.Position.X, base.Position.Y - 2);
                                break;
                            case 1:
                                base.Position = new Vector2(base.Position.X, base.Position.Y - 2);
                                break;
                            case 2:
                                base.Position = new Vector2(base.Position.X, base.Position.Y - 2);
                                break;
                            case 3:
                                base.Position = new Vector2(base.Position.X, base.Position.Y + 2);
                                break;
                            case 4:
                                base.Position = new Vector2(base.Position.X, base.Position.Y + 2);
                                break;
                            case 5:
                                base.Position = new Vector2(base.Position.X, base.Position.Y + 2);
                                break;
                            default:
                                break;
                        }
                        frameSelected++;
                    }                   
                }

                #region old
                if (!isBomb)
                {
                    // 下落后，消除效果处理
                    if (!effected && keepTimeNow > keepTimeToBomb)
                    {
                        // Setting effected makes this block fire only once per clear, until
                        // setKeepTime or resetStatus clears it again.
                        effected = true;

                        if (isHandledClear)
                        {
                            if (disAppearIndex < 11)
                            {
                                // Adds 20·(2i − 1) for disappearance index i, the difference
                                // between consecutive steps of 20·i². For example, i = 3 adds 180
                                // − 80 = 100; indexes of 11 or more add nothing.
                                variableBank.bonusWillMinus += (disAppearIndex * disAppearIndex * 20 - (disAppearIndex - 1) * (disAppearIndex - 1) * 20);
                            }
                        }
                        else
                        {
                            // The tile is hidden at once; the steps below create the pop, burst
                            // and floating score at its last position.
                            notDrawJewel = true;
                            if (disAppearIndex > 7)
                            {
                                AudioManager.Current.PlaySoundEffect("pop_star", 1.0f, 1.0f, -1f);
                            }
                            else
                            {
                                float pitch;
                                // Pitch rises by 0.3 per index from -1; for example, index 2 gives
                                // -0.4. Indexes above 7 use -1 instead.
                                pitch = (float)(-1.0 + (disAppearIndex * 0.3f));


                                AudioManager.Current.PlaySoundEffect("pop_star", 1.0f, pitch, -1f);
                            }

                            if (variableBank.IsPlayEffect)
                            {
                                // The particle system is tinted with the color chosen in the
                                // constructor and added to Config.psList, which keeps it after
                                // this tile is hidden.
                                ParticleSystem ps = new ParticleSystem(BgContentManager, 1, el.BulletEffectList[1], String.Format(@"explosions\{0}", 1));
                                ps.AddParticles(Position, color);
                                Config.psList.Add(ps);
                            }


                            // 数字添加
                            if (score > 0)
                            {
                                // Only positive scores add to scoreWillAdd and spawn a
                                // ScoreSprite, which uses the font from setKeepTime or setFont.
                                variableBank.scoreWillAdd += score;
                                ScoreSprite ss = new ScoreSprite(score.ToString(), Position, scoreFont, Color.White);
                                Config.scoreSpriteList.Add(ss);
                            }
                        }
                    }
                }
                else
                {
                    // Bombs skip the hop and the one-time effect. The tile shrinks by 0.1 per
                    // frame and is hidden once its scale is no longer above 0, about ten frames
                    // from full size.
                    if (rotateScale > 0)
                    {
                        rotateScale -= 0.1f;
                    }
                    else
                    {
                        rotateScale = 0f;
                        notDrawJewel = true;
                    }
                }
                #endregion
            }

            switch (state)
            {
                case RoundyState.UndoScale:
                    // UndoScale waits 500 ms on t, then grows the scale by 0.1 per frame from the
                    // 0 set by ChangeState. About ten frames later it clamps at 1 and returns to
                    // Normal.
                    t += elapsedTime.Milliseconds;
                    if (t > 500)
                    {
                        rotateScale += 0.1f;
                        if (rotateScale > 1)
                        {
                            rotateScale = 1f;
                            t = 0;
                            ChangeState(RoundyState.Normal);
                        }
                    }
                    break;
                case RoundyState.UndoMove:
                    // With no Move from setMove, the tile stays in UndoMove and does not move.
                    if (Move != null)
                    {
                        MoveResult result = Move.Run(elapsedTime);
                        Position = result.Position;
                        if (Move.IsComplete)
                        {
                            ChangeState(RoundyState.Normal);
                        }
                    }
                    break;
                case RoundyState.Normal:
                    // Only a selected tile that is not clearing blinks and bobs.
                    if (!isDispearing && isSelected)
                    {
                        // Fixed schedule: the selected texture shows for frames 0–3, 30–32, 36–38
                        // and 90–92, with the base texture in between.
                        switch (frameSelected)
                        {
                            case 0:
                                this.Texture = textureSelected;
                                break;
                            case 4:
                                this.Texture = texture;
                                break;
                            case 30:
                                this.Texture = textureSelected;
                                break;
                            case 33:
                                this.Texture = texture;
                                break;
                            case 36:
                                this.Texture = textureSelected;
                                break;
                            case 39:
                                this.Texture = texture;
                                break;
                            case 90:
                                this.Texture = textureSelected;
                                break;
                            case 93:
                                this.Texture = texture;
                                break;
                        }
                        // After frame 93, a three-frame flash starts whenever the count is a
                        // multiple of blinkFrequney. Each flash adds 30 to the interval, giving
                        // 40, 70, … 190, then back to 40 once it exceeds 200.
                        if (frameSelected > 93)
                        {
                            if (frameSelected % blinkFrequney == 0)
                            {
                                this.Texture = textureSelected;
                            }
                            if (frameSelected % blinkFrequney == 3)
                            {
                                this.Texture = texture;
                                blinkFrequney += 30;
                                if (blinkFrequney > 200)
                                {
                                    blinkFrequney = 40;
                                }
                            }
                        }
                        frameSelected++;
                        // Starting from the moveSteps of -1 set by setIsSelected, shakedY goes -2,
                        // -4, -6 while moveSteps reaches -4 and flips to 1. shakedY then returns
                        // through -4 and -2 to 0, and moveSteps stops at 0: a single six-frame bob
                        // of 6 pixels.
                        if (moveSteps > 0)
                        {
                            moveSteps++;
                            shakedY += 2;
                            if (moveSteps > 3)
                            {
                                moveSteps = 0;
                            }
                        }
                        else if (moveSteps < 0)
                        {
                            shakedY -= 2;
                            moveSteps--;
                            if (moveSteps < -3)
                            {
                                moveSteps = 1;
                            }
                        }
                    }
                    break;
                case RoundyState.Fall:
                    {
                        // 将ms转成s
                        t += elapsedTime.Milliseconds * 0.001f;
                        // Distance from the fall start is v·t + G800·t²/2 with t in seconds; the
                        // startSpeed == 0 branch gives the same value without the v term.
                        if (startSpeed == 0)
                        {
                            fallDistance = Config.G800 * t * t / 2;
                        }
                        else
                        {
                            fallDistance = startSpeed * t + Config.G800 * t * t / 2;
                        }
                        float tempPositionY = initPositionY + fallDistance;
                        // Once the computed Y passes the target, the tile snaps to it, Row takes
                        // endRow and the timers clear; X is left as it was. The landing sound
                        // plays only during GameState.Start and only for tiles in column 0.
                        if (tempPositionY > targetPositionY)
                        {                           
                            base.Position = new Vector2(base.Position.X, targetPositionY);
                            startSpeed = 0;
                            fallDistance = 0;
                            this.Row = endRow;
                            t = 0;
                            ChangeState(RoundyState.Normal);
                            if (variableBank.state == GameState.Start)
                            {
                                if (Col == 0)
                                {
                                    AudioManager.Current.PlaySoundEffect("falldown");
                                }
                            }
                        }
                        else
                        {
                            // While falling, X is recomputed from Col every frame, which keeps the
                            // tile in the middle of its column.
                            base.Position = new Vector2(Col * Config.SIDE + Config.SIDE / 2, tempPositionY);
                        }
                    }
                    break;
                case RoundyState.FallStart:
                    {
                        // Same as Fall, but accelerates with Config.G rather than G800.
                        t += elapsedTime.Milliseconds * 0.001f;
                        if (startSpeed == 0)
                        {
                            fallDistance = Config.G * t * t / 2;
                        }
                        else
                        {
                            fallDistance = startSpeed * t + Config.G * t * t / 2;
                        }
                        float tempPositionY = initPositionY + fallDistance;
                        if (tempPositionY > targetPositionY)
                        {
                            base.Position = new Vector2(base.Position.X, targetPositionY);
                            startSpeed = 0;
                            fallDistance = 0;
                            this.Row = endRow;
                            t = 0;
                            ChangeState(RoundyState.Normal);
                            if (variableBank.state == GameState.Start)
                            {
                                if (Col == 0)
                                {
                                    AudioManager.Current.PlaySoundEffect("falldown");
                                }
                            }
                        }
                        else
                        {
                            base.Position = new Vector2(Col * Config.SIDE + Config.SIDE / 2, tempPositionY);
                        }
                    }
                    break;
                case RoundyState.MoveToLeft:
                    {
                        t += elapsedTime.Milliseconds;
                        // The slide speed scales with the column gap, so every slide finishes when
                        // t reaches 4·SIDE ms, whatever its length; for example, SIDE 48 gives 192
                        // ms. A zero or negative gap completes on the first frame.
                        moveToLeftDistance = 0.25f * (Col - endCol) * t;

                        if (moveToLeftDistance >= (Col - endCol) * Config.SIDE)
                        {
                            // moveToLeftDistance is zeroed before the position is written, so the
                            // tile lands exactly on the endCol center at its current Row.
                            moveToLeftDistance = 0;
                            Col = endCol;
                            t = 0;
                            base.Position = new Vector2(Col * Config.SIDE + Config.SIDE / 2 - moveToLeftDistance, TOP_SCREEN + Row * Config.SIDE + 31);
                            ChangeState(RoundyState.Normal);
                        }
                        else
                        {
                            base.Position = new Vector2(Col * Config.SIDE + Config.SIDE / 2 - moveToLeftDistance, TOP_SCREEN + Row * Config.SIDE + 31);
                        }
                    }
                    break;
                default:
                    break;
            }

            base.Update(elapsedTime, totalTime);
        }

        /// <summary>
        /// Draws nothing once notDrawJewel is set. The texture is drawn at Position minus delta,
        /// offset by shakedY, and rotated and scaled by the clear animation. The kuan overlay is
        /// drawn unrotated at full scale for selected or clearing tiles, unless isBomb or
        /// isHandledClear is set.
        /// </summary>
        public void Draw(AESpriteBatch spriteBatch, Vector2 delta, TimeSpan elapsedTime,
        TimeSpan totalTime, VariableBank variableBank)
        {
            if (!notDrawJewel)
            {
                spriteBatch.Draw(Texture, base.Position - delta + new Vector2(0, shakedY),
                null, Color.White, rotateAngleSelf, Origin, rotateScale, SpriteEffects.None, 0);
                if (!isBomb)
                {
                    if (isSelected || isDispearing)
                    {
                        if (!isHandledClear)
                        {
                            spriteBatch.Draw(kuan, base.Position - delta + new Vector2(0, shakedY),
                                null, Color.White, 0, Origin, 1, SpriteEffects.None, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fall and FallStart capture the current Y as the start and recompute the target from
        /// endRow, so endRow must be set first. UndoScale starts from scale 0, and other states are
        /// stored without side effects.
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
            // For example, endRow 2 with SIDE 48 gives 137 + 96 + 31 = 264, which the fall states
            // snap to on landing.
            targetPositionY = TOP_SCREEN + endRow * Config.SIDE + 31;
        }

        /// <summary>
        /// 重置宝石位置
        /// </summary>
        /// <param name="row"></param>
        /// <param name="col"></param>
        public void resetCellPosition(int row, int col)
        {
            // Snaps the tile onto its cell and into Normal, making the current and destination
            // rows and columns equal.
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
            // Changes grid fields only; keeping Position lets a following ChangeState(Fall) drop
            // from the old pixel position to the new endRow.
            this.Row = this.endRow = this.endRowStep = row;
            this.Col = this.endCol = col;
        }

        /// <summary>
        /// 重置宝石状态
        /// </summary>
        public void resetStatus()
        {
            // Clears the clear, fall, selection and rotation fields; state, Row/Col and Position
            // are untouched.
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
        /// Arms a clear that Update then plays. keepTimeNow starts at 1, which Update's timer
        /// treats as running, and a null font selects the spiral clear through isHandledClear. A
        /// non-null font is stored but does not reset an isHandledClear left over from an earlier
        /// call.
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
            // Solves distance = v·time + G·time²/2 for v, then divides by 10; for example,
            // distance 100, time 2 and G 10 give 4. A time of 0 yields infinity or NaN.
            return (distance - Config.G * time * time / 2) / time / 10;
        }

        #endregion


        /// <summary>
        /// Selecting starts the bob (moveSteps -1) and the blink schedule (frameSelected 0).
        /// Deselecting restores the base texture and sets moveSteps to 0, which stops the bob;
        /// shakedY is zeroed either way.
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
            // The hit box comes from Row and Col, not Position, so a moving tile is tapped at its
            // logical cell; for example, Row 3, Col 2 and SIDE 48 give (96, 281, 48, 48).
            ClickBounds = new Rectangle(Config.SIDE * Col, TOP_SCREEN + Config.SIDE * Row, Config.SIDE, Config.SIDE);
            return ClickBounds.Intersects(TapRec);
        }

        #region 滑动相关

        public void setMove(Point endPos)
        {
            Vector2 sourcePos = Position;

            // endPos.X is the row and endPos.Y the column; UndoMove then runs the LineMove from
            // the current Position. The SetSpeed argument is the pixel length over 16; for
            // example, 96 pixels gives 6.
            Vector2 endVec = new Vector2(endPos.Y * Config.SIDE + 24, TOP_SCREEN + endPos.X * Config.SIDE + 31);
            Move = new LineMove(new Vector2[] { Position, endVec });
            Vector2 f1 = endVec - sourcePos;
            float time = f1.Length() / 16;
            Move.SetSpeed(time);
        }

        #endregion

        #region 消珠

        /// <summary>
        /// Milliseconds counted after isFallingHandled during a non-spiral clear; more than 300
        /// raises isReadyToBeClear.
        /// </summary>
        public int clearWaitTime = 0;
        #endregion

        public void setFont(SpriteFont f)
        {
            this.scoreFont = f;
        }

    }
}
