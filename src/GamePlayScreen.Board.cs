/*
 * Renders the play board and its overlays each frame, and builds new rows of coloured roundies
 * whose colours are weighted against matching their neighbours. Draw paints the HUD, the jewels_
 * grid, state-specific layers and timed effect banners over several sprite batch passes, and
 * advances animation counters held in variableBank and lightSprite as it goes.
 * HandJewelsAndPosition fills one row each time fallControl allows it. It takes each colour from
 * getRealIndex, which reads cells already placed below (row + 1, row + 2) and to the left in
 * jewels_bk, so rows must be built from the highest number down and columns left to right.
 * generateRoundy and getRoundyIndex share one colour-to-index order. FindCanDecJewels reports
 * whether any group of more than one can still be cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using MelraRel.Android.GameFramework.Sprite;
using MelraRel.Android.GameFramework.UI;
using MelraRel.Android.GameFramework.XNA;
using MelraRel.Android.GameFramework.XNA.Graphics;
using MelraRel.Android.GameFramework.XNA.Graphics.Graphic2D;
using MelraRel.Android.GameFramework.UI.Control;
using MelraRel.Android.GameFramework;

namespace MelraRel.PopStar
{
    public partial class GamePlayScreen : GameScreen
    {

        /// <summary>
        /// Draws in several sprite batch passes: an optional full-screen mask under the base
        /// screen, then the HUD, the board and the state layers, then the effect banners, then
        /// falling coins and the undo layer, and last the disappearing coins. Several branches also
        /// change state in variableBank (hint score frames and timer, showingLightIndex,
        /// ohMyGodShare), so the method is not a pure render: calling it more than once per frame
        /// speeds those animations up.
        /// </summary>
        public override void Draw(AESpriteBatch spriteBatch, TimeSpan elapsedTime, TimeSpan totalTime)
        {
            // The mask is drawn before base.Draw, so whatever the base screen paints lands on top
            // of it.
            if (variableBank.effectType == EffectType.Impossible || variableBank.effectType == EffectType.OhMyGod)
            {
                spriteBatch.Begin();
                spriteBatch.Draw(maskBg, Vector2.Zero, Color.White);
                spriteBatch.End();
            }
            base.Draw(spriteBatch, elapsedTime, totalTime);
            spriteBatch.Begin();
            // Levels below 1 are shown as "1". The label text depends on the current language; the
            // other values come straight from variableBank and levelScore.
            spriteBatch.DrawString(fontRockoUltraFLF25, variableBank.level < 1 ? "1" : variableBank.level.ToString(), vLevelNum, Color.White);
            spriteBatch.DrawString(font16, PopStarGame.Current.Language == PopStarGame.Lan.ch ? "目标得分" : "Target", vTarget, new Color(255, 155, 93));
            spriteBatch.DrawString(font35, variableBank.score.ToString(), vScore, Color.White);
            spriteBatch.DrawString(fontRockoUltraFLF25, variableBank.coins.ToString(), vCoins, new Color(255, 160, 36));
            spriteBatch.DrawString(fontRockoUltraFLF25, levelScore.ToString(), vTargetNum, Color.White);

            #region 绘制游戏
            // jewels_ can hold null cells where roundies have been removed; those are skipped.
            foreach (RoundySprite jew in jewels_)
            {
                if (jew != null)
                {
                    jew.Draw(spriteBatch, vShake, elapsedTime, totalTime, variableBank);
                }
            }
            // The level clear mark is scaled by levelClearScale around levelClearMarkOrigin, so
            // changing that scale animates it in place.
            if (variableBank.isTargetCleared)
            {
                spriteBatch.Draw(levelClearMark, levelClearPos, null, Color.White, 0, levelClearMarkOrigin, variableBank.levelClearScale, SpriteEffects.None, 0f);
            }
             // The batch opened above stays open into this switch. LevelClear, Pause and GameOver
             // add nothing and leave it for the End after the switch, while the ToSaveMe and
             // default branches begin it again part way through.
             switch (variableBank.state)
            {
                case GameState.ToSaveMe:
                    spriteBatch.Draw(maskBg, new Vector2(0, 0), Color.White * variableBank.maskAlpha);
                    SaveMeLayer.Draw(spriteBatch, elapsedTime, totalTime);
                    spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, ScreenManager.Current.ScissorTestEnabledRasterizerState, null, TransformMatrix);
                    spriteBatch.Draw(progressBk, progressVec, Color.White);
                    // The front bar is cropped to an int width of 150 - effectKeepTime * 150 /
                    // SAVEME_KEEP_TIME and a height of 36. It is 150 wide at an effectKeepTime of
                    // 0, 75 at half of SAVEME_KEEP_TIME and 0 at the full keep time, so it shows
                    // the save-me time over progressBk.
                    spriteBatch.Draw(progressFr, progressVec, Vector2.Zero.ToRectangle((int)(150 - variableBank.effectKeepTime * 150f / SAVEME_KEEP_TIME), 36), Color.White);

                    // The two 2-pixel dividers run from fixed offsets below the save-me layer and
                    // skip button positions up to y = -1, so they follow those controls as they
                    // move.
                    spriteBatch.DrawLine(BrushType.Solid, Color.White, 2, new Vector2(228, SaveMeLayer.Position.Y + 173), new Vector2(228, -1));
                    spriteBatch.DrawLine(BrushType.Solid, Color.White, 2, new Vector2(351, SkipButton.Position.Y + 8), new Vector2(351, -1));
                    break;
                case GameState.LevelClear:
                    break;
                case GameState.Pause:
                    break;
                case GameState.GameOver:
                    break;
                // Undo shares this branch with the playing states so the board effects keep
                // drawing; its own layer is added near the end of the branch.
                case GameState.Undo:
                case GameState.Playing:
                case GameState.Paused:
                case GameState.Animation:
                default:


                    // The hint score grows in over about five frames (scale = frame * 0.2, clamped
                    // to 1), then holds at full size while frame milliseconds are summed. Once the
                    // sum passes 2000, it hands over to the fade-out below and resets that frame
                    // count. elapsedTime.Milliseconds is only the millisecond component of the
                    // TimeSpan, so it equals the frame time only for frames under a second.
                    if (variableBank.showHintScore)
                    {
                        float s = variableBank.showHintScoreFrame * 0.2f;
                        s = s > 1 ? 1 : s;
                        if (s == 1)
                        {
                            variableBank.showHintScoreTime += elapsedTime.Milliseconds;
                            if (variableBank.showHintScoreTime > 2000)
                            {
                                variableBank.showHintScore = false;
                                variableBank.showDisppearScore = true;
                                variableBank.showDisppearScoreFrame = 0;
                            }
                        }

                        spriteBatch.DrawString(font25S, selectCellScore, new Vector2(240, 120), new Color(255, 199, 27), 0, variableBank.orginHintScore, s, SpriteEffects.None, 0f);
                        variableBank.showHintScoreFrame++;
                    }
                    else if (variableBank.showDisppearScore)
                    {
                        // Fade-out alpha is 1 - 0.03 * frame: 0.70 at frame 10 and 0.01 at frame
                        // 33. At frame 34 it drops below zero and the flag is cleared after that
                        // last draw.
                        float s = 1 - 0.03f * variableBank.showDisppearScoreFrame;
                        if (s < 0)
                        {
                            variableBank.showDisppearScore = false;
                        }
                        spriteBatch.DrawString(font25S, selectCellScore, new Vector2(240, 120), new Color(255, 199, 27) * s, 0, variableBank.orginHintScore, 1, SpriteEffects.None, 0f);
                        variableBank.showDisppearScoreFrame++;
                    }

                    // While a clear is being handled, the tornado pair appears once effectKeepTime
                    // passes 600. The second layer turns at half the first layer's angle and uses
                    // its own scale, so the two move against each other.
                    if (variableBank.IsHandledClear)
                    {
                        if (variableBank.effectKeepTime > 600 && variableBank.isNeddTonado)
                        {
                            spriteBatch.Draw(hdScroll, Config.ROTATE_CENTER, null, Color.White, variableBank.rotateAngle, hdRotateOrigin, variableBank.effectScale, SpriteEffects.None, 0f);
                            spriteBatch.Draw(hdScale, Config.ROTATE_CENTER, null, Color.White, variableBank.rotateAngle / 2, hdRotateOrigin, variableBank.effectScale2, SpriteEffects.None, 0f);
                        }
                        // The bonus line shows while bonusWillMinus is positive, or at MAX_BONUS
                        // once effectKeepTime passes 600. It is centred on x = 240 by subtracting
                        // half its measured width, so a 100-pixel string starts at x = 190.
                        if (variableBank.bonusWillMinus > 0 || (variableBank.bonus == Config.MAX_BONUS && variableBank.effectKeepTime > 600))
                        {
                            string bonus = string.Format("+ {0}", variableBank.bonusShow.ToString());
                            spriteBatch.DrawString(font55, bonus, new Vector2(240 - font55.MeasureString(bonus).X / 2, 212), Color.Yellow);
                        }
                    }
              
                    // Particles, disappearing roundies, coins, stars and the score lists share one
                    // batch and draw in this order, so later ones appear over earlier ones. The
                    // particle, score and bomb-coin lists are held on Config rather than on this
                    // screen.
                    foreach (ParticleSystem particle in Config.psList)
                    {
                        particle.Draw(spriteBatch);
                    }
                    foreach (RoundySprite sprite in disappearJewels)
                    {
                        sprite.Draw(spriteBatch, vShake, elapsedTime, totalTime, variableBank);
                    }
                    foreach (CoinSprite sprite in csList)
                    {
                        sprite.Draw(spriteBatch, elapsedTime, totalTime);
                    }
                    // Each of the four stars takes its own scale from variableBank, so they can
                    // pulse separately while the target score effect runs.
                    if (isTargetScoreHandle)
                    {

                        spriteBatch.Draw(starSmall, new Vector2(200, 35), null, Color.White, 0, starSmallOrigin, variableBank.scale1, SpriteEffects.None, 0);
                        spriteBatch.Draw(starSmall, new Vector2(150, 23), null, Color.White, 0f, starSmallOrigin, variableBank.scale2, SpriteEffects.None, 0);
                        spriteBatch.Draw(starSmall, new Vector2(321, 30), null, Color.White, 0f, starSmallOrigin, variableBank.scale3, SpriteEffects.None, 0);
                        spriteBatch.Draw(starBig, new Vector2(250, 47), null, Color.White, 0f, starBigOrigin, variableBank.scale4, SpriteEffects.None, 0);
                    }
                    foreach (ScoreSprite sprite in Config.scoreSpriteList)
                    {
                        sprite.Draw(spriteBatch, elapsedTime, totalTime);
                    }
                    foreach (ScoreTotalSprite sprite in Config.scoreTotalList)
                    {
                        sprite.Draw(spriteBatch, elapsedTime, totalTime);
                    }
                    foreach (BompCoinSprite sprite in Config.bompCoinList)
                    {
                        sprite.Draw(spriteBatch, elapsedTime, totalTime);
                    }

                    // The main batch is closed here because each effect below opens and closes its
                    // own.
                    spriteBatch.End();
          
                    #region 特效

                    // Every banner waits until effectKeepTimeNow exceeds effectKeepTime + 200 +
                    // RETAIN_TIME_SINGLE; until then only the layers above are visible.
                    switch (variableBank.effectType)
                    {
                        case EffectType.Nice:
                            if (variableBank.effectKeepTimeNow > variableBank.effectKeepTime + 200 + RETAIN_TIME_SINGLE)
                            {
                                spriteBatch.Begin();
                                spriteBatch.Draw(niceLight, new Vector2(233, 321), null, Color.White, 0, niceOrigin, variableBank.effectScale, SpriteEffects.None, 0f);
                                spriteBatch.End();
                            }
                            break;
                        case EffectType.Excellent:
                            if (variableBank.effectKeepTimeNow > variableBank.effectKeepTime + 200 + RETAIN_TIME_SINGLE)
                            {
                                spriteBatch.Begin();
                                spriteBatch.Draw(excllent, new Vector2(235, 316), null, Color.White, 0, perfectOrigin, variableBank.effectScale, SpriteEffects.None, 0f);
                                // Once the banner reaches full scale, a light sweeps a grid of up
                                // to 2 rows by 10 columns along anti-diagonals, one step per drawn
                                // frame. Cells with i + j equal to showingLightIndex are created
                                // at (startPosX + 34j, startPosY + 34i) or updated. The previous
                                // diagonal is updated and drawn, and every other visited cell is
                                // set to null. For showingLightIndex 3, (0,3) and (1,2) are lit,
                                // (0,2) and (1,1) trail, and the rest are dropped.
                                if (variableBank.effectScale == 1)
                                {
                                    // index caps the columns at 9 and the rows at 1, so
                                    // lightSprite must be at least 2 by 10. Past showingLightIndex
                                    // 10 no cell is on the current diagonal, and at 12 every cell
                                    // has been cleared.
                                    int index = variableBank.showingLightIndex > 9 ? 9 : variableBank.showingLightIndex;
                                    for (int i = 0; i <= (index > 1 ? 1 : index); i++)
                                    {
                                        for (int j = 0; j <= index; j++)
                                        {
                                            MarkSprite sprite = lightSprite[i, j];
                                            if (i + j == variableBank.showingLightIndex)
                                            {
                                                if (sprite == null)
                                                {
                                                    sprite = new MarkSprite(lightMask);
                                                    sprite.SetPosition(new Vector2(startPosX + j * 34, startPosY + i * 34));
                                                }
                                                else
                                                {
                                                    sprite.Update(elapsedTime, totalTime);
                                                }
                                                sprite.Draw(spriteBatch, elapsedTime, totalTime);
                                                // The sprite is written back so the next frame
                                                // updates the same instance instead of creating a
                                                // new one.
                                                lightSprite[i, j] = sprite;
                                            }
                                            else if (variableBank.showingLightIndex == i + j + 1)
                                            {
                                                if (sprite != null)
                                                {
                                                    lightSprite[i, j].Update(elapsedTime, totalTime);
                                                    sprite.Draw(spriteBatch, elapsedTime, totalTime);
                                                }
                                            }
                                            else
                                            {
                                                if (sprite != null)
                                                {
                                                    // Clearing cells two or more diagonals behind keeps
                                                    // the trail to a single diagonal.
                                                    lightSprite[i, j] = null;
                                                }
                                            }
                                        }
                                    }
                                    variableBank.showingLightIndex++;

                                }
                                spriteBatch.Draw(excllentLight, new Vector2(235, 316), null, Color.White, 0, perfectOrigin, variableBank.effectScale, SpriteEffects.None, 0f);
                                spriteBatch.End();
                            }
                            break;
                        case EffectType.Perfect:
                            if (variableBank.effectKeepTimeNow > variableBank.effectKeepTime + 200 + RETAIN_TIME_SINGLE)
                            {
                                spriteBatch.Begin();
                                // The rotating glow appears only once the Perfect banner is at
                                // full scale; isLight picks between the lit and plain banner
                                // textures.
                                if (variableBank.effectScale == 1)
                                {
                                    spriteBatch.Draw(rotate, new Vector2(240, 292), null, Color.White * variableBank.effectAlpha, variableBank.rotateAngle, rotateOrigin, 1, SpriteEffects.None, 0f);
                                }
                                spriteBatch.Draw(isLight ? perfectLight : perfect, new Vector2(235, 316), null, Color.White * variableBank.effectAlpha, 0, perfectOrigin, variableBank.effectScale, SpriteEffects.None, 0f);
                                spriteBatch.End();
                            }
                            break;

                        case EffectType.Impossible:
                            if (variableBank.effectKeepTimeNow > variableBank.effectKeepTime + 200 + RETAIN_TIME_SINGLE)
                            {
                                spriteBatch.Begin();
                                // With isLight set, a half-alpha mask darkens the screen and the
                                // text sits 6 pixels up and left of its glow. Without it, the text
                                // sits 9 pixels down and right of the glow.
                                if (isLight)
                                {
                                    spriteBatch.Draw(maskBg, new Vector2(0, 0), null, Color.White * 0.5f);
                                }
                                
                                spriteBatch.Draw(rondySurprise, variableBank.surprisePosition, Color.White * variableBank.effectAlpha);
                                spriteBatch.Draw(impossibleLight, isLight ? new Vector2(233, 321) : new Vector2(224, 312), null, Color.White, 0, impossibleOrigin, variableBank.effectScale, SpriteEffects.None, 0f);
                                spriteBatch.Draw(impossible, isLight ? new Vector2(227, 315) : new Vector2(233, 321), null, Color.White, 0, impossibleOrigin, variableBank.effectScale, SpriteEffects.None, 0f);
                                spriteBatch.End();
                            }
                            break;
                        case EffectType.OhMyGod:
                            if (variableBank.effectKeepTimeNow > variableBank.effectKeepTime + 200 + RETAIN_TIME_SINGLE)
                            {
                                spriteBatch.Begin();
                                // Frames 22 to 29 form a window. From frame 24, the first frame
                                // not in the Pause state starts a screen capture with the
                                // localized share text and sets ohMyGodShare, so the capture runs
                                // only once while the flag stays set. Later frames in the window
                                // draw the half-alpha lightBg when isMyGodLight is set. Frames 22
                                // and 23 draw no light, and outside the window the light simply
                                // follows isMyGodLight.
                                if (variableBank.effectFrame > 21 && variableBank.effectFrame < 30)
                                {
                                    if (variableBank.effectFrame > 23)
                                    {
                                        if (!variableBank.ohMyGodShare && variableBank.state != GameState.Pause)
                                        {
                                            variableBank.ohMyGodShare = true;
                                            // The text passed to setText is read from
                                            // PopStarGame.Current.variableBank, so it matches the
                                            // title stored just before only when that is the same
                                            // object as this screen's variableBank.
                                            PrintScreenHelper.Current.StartPrintScreen(this);
                                            variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "我厉害吧！有谁想来挑战我吗？哈哈！" : "Aha！Who want to challenge me?";
                                            PrintScreenHelper.Current.setText(PopStarGame.Current.variableBank.titleForShare);
                                        }
                                        else if (isMyGodLight)
                                        {
                                            spriteBatch.Draw(lightBg, new Vector2(0, 0), null, Color.White * 0.5f);
                                        }
                                    }
                                }
                                else
                                {
                                    if (isMyGodLight)
                                    {
                                        spriteBatch.Draw(lightBg, new Vector2(0, 0), null, Color.White * 0.5f);
                                    }
                                }

                                // For the first ten frames the electric roundy fades in with
                                // effectAlpha. After that it flickers at full alpha, using
                                // rondyElectricity2 on frames divisible by 3 such as 12 and 15.
                                if (variableBank.effectFrame < 10)
                                {
                                    spriteBatch.Draw(rondyElectricity2, variableBank.surprisePosition, Color.White * variableBank.effectAlpha);
                                }
                                else
                                {
                                    spriteBatch.Draw(variableBank.effectFrame % 3 == 0 ? rondyElectricity2 : rondyElectricity, variableBank.surprisePosition, Color.White);
                                }
                                

                                spriteBatch.Draw(ohmygod, new Vector2(238, 316), null, Color.White * variableBank.effectAlpha, 0, ohmygodOrigin, variableBank.effectScale, SpriteEffects.None, 0f);
                                spriteBatch.End();

                                // From frame 11 on, the electric effects draw after this effect's
                                // batch has ended; null entries in electricEffectSpe are skipped.
                                if (variableBank.effectFrame > 10)
                                {
                                    if (electricEffectSpe != null)
                                    {
                                        foreach (ElectricEffect sprite in electricEffectSpe)
                                        {
                                            if (sprite != null)
                                            {
                                                sprite.Draw(spriteBatch, elapsedTime, totalTime);
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                    }

                    // The batch is reopened for the coin burst and the undo layer and is ended
                    // after the switch.
                    spriteBatch.Begin();
                    #endregion

                    #region 金币四散特效
                    foreach (CoinFallingSprite coin in coinFallingList)
                    {
                        coin.Draw(spriteBatch, elapsedTime, totalTime);
                    }
                    #endregion

                    #region 撤销
                    // The undo layer follows the same steps as the save-me layer: a mask at
                    // maskAlpha, the layer, then a scissor-tested batch for the divider at x =
                    // 232, which runs from 177 pixels below the layer's Y up to y = -1.
                    if (variableBank.state == GameState.Undo)
                    {
                        spriteBatch.Draw(maskBg, new Vector2(0, 0), Color.White * variableBank.maskAlpha);
                        UndoLayer.Draw(spriteBatch, elapsedTime, totalTime);
                        spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, ScreenManager.Current.ScissorTestEnabledRasterizerState, null, TransformMatrix);
                        spriteBatch.DrawLine(BrushType.Solid, Color.White, 2, new Vector2(232, UndoLayer.Position.Y + 177), new Vector2(232, -1));
                    }
                    #endregion

                    break;
            }
            // Closes whichever batch is open here: the one begun before the switch for states with
            // no extra drawing, or the one begun again inside the ToSaveMe or default branch.
            spriteBatch.End();

            #endregion
            spriteBatch.Begin();
            #region 金币特效
            // Disappearing coins get a final batch of their own so they draw over every earlier
            // layer, masks included.
            foreach (CoinDisappearSprite coin in coinDisappearingList)
            {
                coin.Draw(spriteBatch, elapsedTime, totalTime);
            }
            #endregion
            spriteBatch.End();
        }

        /// <summary>
        /// Reuses the roundy stored in the same cell of jewels_bk after resetting its status, so a
        /// save-me refill rebuilds the board with the colours it had. The cell must hold a sprite.
        /// </summary>
        private RoundySprite HandSaveRoundy(int row, int col)
        {
            RoundySprite sprite = jewels_bk[row, col];
            sprite.resetStatus();
            return sprite;
        }

        /// <summary>
        /// Places a roundy at (row, col) and starts it falling from above the board. Row is set to
        /// -1 while endRow, endRowStep and OriRow hold the target row and all column fields hold
        /// col. The sprite is stored in both jewels_ and jewels_bk at that cell, which is how
        /// HandSaveRoundy and getRealIndex find it later.
        /// </summary>
        private void setRoundy(RoundySprite jew, int row, int col)
        {
            jew.Visible = true;
            jew.Row = -1;
            // Start height is (95 + k) * -4, where k is 0 for columns 0 and 9 and otherwise a
            // random multiple of 5 from 0 to 30. For example, k = 15 gives y = -440, so inner
            // columns begin at staggered heights between -380 and -500.
            jew.Position = new Vector2(24, (95 + (col == 0 || col == 9 ? 0 : MelraRel.Android.GameFramework.RandomManager.Current.Next(7) * 5)) * -4);
            jew.endRowStep = row;
            jew.endRow = row;
            jew.OriRow = row;
            jew.Col = col;
            jew.endCol = col;
            jew.OriCol = col;

            if (row >= 0)
            {
                // The start speed is computed for a fall distance of (endRow + 1) * 60, counted
                // from row -1, with a second argument of 2 - 0.1 * row. Row 9 gives 600 and 1.1;
                // row 0 gives 60 and 2.0.
                jew.startSpeed = jew.findStartSpeed((jew.endRow - jew.Row) * 60, 2f - row * 0.1f);
            }
            jew.ChangeState(RoundyState.FallStart);
            jewels_[row, col] = jew;
            jewels_bk[jew.endRow, jew.endCol] = jew;
        }

        /// <summary>
        /// Builds one full row each time fallControl.Run returns true, starting at generateRow and
        /// decreasing it after each row, so rows with higher numbers exist before getRealIndex
        /// reads them. Once generateRow is below 0, it keeps decreasing on every call.
        /// </summary>
        private void HandJewelsAndPosition(TimeSpan elapsedTime)
        {
            if (generateRow > -1)
            {
                if (fallControl.Run(elapsedTime))
                {
                    for (int i = 0; i < COLUMN; i++)
                    {
                        // Each cell's check flag is cleared as the row is filled, so scans of the
                        // new board do not see marks left from the old one.
                        jewelsCheck[generateRow, i] = false;

                        bool isContinue = false;
                        RoundySprite sprite = null;
                        #region 拯救
                        // After a save-me, the previous layout is restored from jewels_bk instead
                        // of rolling new colours.
                        if (variableBank.IsSaveMeHandled)
                        {
                            sprite = HandSaveRoundy(generateRow, i);
                            isContinue = true;
                        }
                        #endregion
                        #region 正常生成
                        if (!isContinue)
                        {
                            
                            // The number of colours grows with level: 5 below level 50, 6 from 50
                            // to 99 and 7 from 100. When newRoundyList has entries, only the cells
                            // it lists get the newest colour (lpurple, or white from level 100),
                            // and the rest draw from one colour fewer. Cells are keyed as row * 10
                            // + col, so row 3, column 7 is 37; the key assumes at most 10 columns.
                            if (variableBank.level < 50)
                            {
                                int roundyNum = 5;
                                int roundyIndex = getRealIndex(generateRow, i, roundyNum);
                                sprite = generateRoundy(roundyIndex, roundyNum);
                            }
                            else if (variableBank.level > 49 && variableBank.level < 100)
                            {

                                if (variableBank.newRoundyList.Count == 0)
                                {
                                    int roundyNum = 6;
                                    int roundyIndex = getRealIndex(generateRow, i, roundyNum);
                                    sprite = generateRoundy(roundyIndex, roundyNum);
                                }
                                else
                                {
                                    if (variableBank.newRoundyList.Contains(generateRow * 10 + i))
                                    {
                                        sprite = new RoundySprite(contentManager, "lpurple", kuan, el);

                                    }
                                    else
                                    {
                                        int roundyNum = 5;
                                        int roundyIndex = getRealIndex(generateRow, i, roundyNum);
                                        sprite = generateRoundy(roundyIndex, roundyNum);
                                    }
                                }

                            }
                            else
                            {
                                if (variableBank.newRoundyList.Count == 0)
                                {
                                    int roundyNum = 7;
                                    int roundyIndex = getRealIndex(generateRow, i, roundyNum);
                                    sprite = generateRoundy(roundyIndex, roundyNum);
                                }
                                else
                                {
                                    if (variableBank.newRoundyList.Contains(generateRow * 10 + i))
                                    {
                                        sprite = new RoundySprite(contentManager, "white", kuan, el);

                                    }
                                    else
                                    {
                                        int roundyNum = 6;
                                        int roundyIndex = getRealIndex(generateRow, i, roundyNum);
                                        sprite = generateRoundy(roundyIndex, roundyNum);
                                    }
                                }
                            }
                        }
                        #endregion
                        

                        setRoundy(sprite, generateRow, i);
                    }

                    generateRow--;

                }
            }
            else
            {
                generateRow--;
            }
        }

        /// <summary>
        /// Maps a colour index to a new roundy. The order yellow, blue, pink, green, red, lpurple,
        /// white must match getRoundyIndex, because indices read back from the board are compared
        /// with fresh ones. Any index past the named cases gets the last colour of the set, and a
        /// roundyNum other than 5, 6 or 7 returns null.
        /// </summary>
        private RoundySprite generateRoundy(int roundyIndex,int roundyNum)
        {
            RoundySprite sprite = null;
            if (roundyNum == 5)
            {
                switch (roundyIndex)
                {
                    case 0:
                        sprite = new RoundySprite(contentManager, "yellow", kuan, el);
                        break;
                    case 1:
                        sprite = new RoundySprite(contentManager, "blue", kuan, el);
                        break;
                    case 2:
                        sprite = new RoundySprite(contentManager, "pink", kuan, el);
                        break;
                    case 3:
                        sprite = new RoundySprite(contentManager, "green", kuan, el);
                        break;
                    default:
                        sprite = new RoundySprite(contentManager, "red", kuan, el);
                        break;
                }
            }
            else if (roundyNum == 6)
            {

                switch (roundyIndex)
                {
                    case 0:
                        sprite = new RoundySprite(contentManager, "yellow", kuan, el);
                        break;
                    case 1:
                        sprite = new RoundySprite(contentManager, "blue", kuan, el);
                        break;
                    case 2:
                        sprite = new RoundySprite(contentManager, "pink", kuan, el);
                        break;
                    case 3:
                        sprite = new RoundySprite(contentManager, "green", kuan, el);
                        break;
                    case 4:
                        sprite = new RoundySprite(contentManager, "red", kuan, el);
                        break;
                    default:
                        sprite = new RoundySprite(contentManager, "lpurple", kuan, el);
                        break;
                }
            }
            else if (roundyNum == 7)
            {
                switch (roundyIndex)
                {
                    case 0:
                        sprite = new RoundySprite(contentManager, "yellow", kuan, el);
                        break;
                    case 1:
                        sprite = new RoundySprite(contentManager, "blue", kuan, el);
                        break;
                    case 2:
                        sprite = new RoundySprite(contentManager, "pink", kuan, el);
                        break;
                    case 3:
                        sprite = new RoundySprite(contentManager, "green", kuan, el);
                        break;
                    case 4:
                        sprite = new RoundySprite(contentManager, "red", kuan, el);
                        break;
                    case 5:
                        sprite = new RoundySprite(contentManager, "lpurple", kuan, el);
                        break;
                    default:
                        sprite = new RoundySprite(contentManager, "white", kuan, el);
                        break;
                }
            }
            return sprite;
        }
        /// <summary>
        /// Draws a uniform index below roundyNum. When it equals preIndex, it is kept only if
        /// NextDouble() is at most disappearRate; otherwise it is redrawn among the other roundyNum
        /// - 1 colours. The chance of repeating preIndex is therefore disappearRate / roundyNum:
        /// with 5 colours and a rate of 0.5 it is 0.1 instead of 0.2. A preIndex of -1 never
        /// matches, so the draw stays uniform.
        /// </summary>
        private int getIndex(int roundyNum, int preIndex, float disappearRate)
        {
            int roundyIndex = MelraRel.Android.GameFramework.RandomManager.Current.Next(roundyNum);
            if (preIndex == roundyIndex)
            {
                if (MelraRel.Android.GameFramework.RandomManager.Current.NextDouble() > disappearRate)
                {
                    // ri is drawn from 0 to roundyNum - 2, and values at or above preIndex shift
                    // up by one to skip it. With preIndex 2 and 5 colours, ri values 0 to 3 map to
                    // 0, 1, 3 and 4.
                    int ri = MelraRel.Android.GameFramework.RandomManager.Current.Next(roundyNum - 1);
                    if (ri < preIndex)
                    {
                        roundyIndex = ri;
                    }
                    else
                    {
                        roundyIndex = ri + 1;
                    }
                }

            }
            return roundyIndex;
        }

        /// <summary>
        /// A weighted pick: the colour below gets weight disappearRateV, the colour to the left
        /// gets disappearRateH, and each of the other roundyNum - 2 colours gets 1. With 5 colours
        /// and both rates at 0.5 the total is 4, giving 0.125, 0.125 and then 0.25 for each of the
        /// other three.
        /// </summary>
        private int getIndexByRegion(float disappearRateV, float disappearRateH, int roundyNum, int preIndexV1, int preIndexH1)
        {
            int roundyIndex = -1;

            float gvRate = disappearRateV / (disappearRateV + disappearRateH + roundyNum - 2);
            float ghRate = disappearRateH / (disappearRateV + disappearRateH + roundyNum - 2);
           
            double d = MelraRel.Android.GameFramework.RandomManager.Current.NextDouble();
            List<int> l = new List<int>();
            for (int i = 0; i < roundyNum; i++)
            {
                l.Add(i);
            }
            if (d < gvRate)
            {
                roundyIndex = preIndexV1;
            }
            else if (d >= gvRate && d < (gvRate + ghRate))
            {
                roundyIndex = preIndexH1;
            }
            else
            {
                // This step needs preIndexV1 and preIndexH1 to be different indices within 0 to
                // roundyNum - 1, so that exactly two entries are removed and Next(roundyNum - 2)
                // spans what is left. Every caller passes two different indices.
                l.Remove(preIndexV1);
                l.Remove(preIndexH1);
                roundyIndex = l[MelraRel.Android.GameFramework.RandomManager.Current.Next(roundyNum - 2)];
            }
            return roundyIndex;
        }



        /// <summary>
        /// Chooses a colour for (generateRow, generateCol) from cells already in jewels_bk: up to
        /// two below (row + 1, row + 2) and up to two to the left. A neighbour colour whose two
        /// cells already match is weighed with a _MIN rate, otherwise with a _MAX rate. When the
        /// cell below and the cell to the left share a colour, only that colour is weighed, with
        /// DISAPPEAR_RATE_H_MIN.
        /// </summary>
        private int getRealIndex(int generateRow, int generateCol, int roundyNum)
        {
            int roundyIndex = -1;

            #region 自动砸行的同时确定砸块
            // Rows 9 and 8 lack two rows below them. Row 9, column 0 is fully random. Row 8,
            // column 0 checks only the cell beneath it, with V_MIN. Every other cell in these rows
            // looks only left: column 1 uses H_MIN against its single neighbour, and later columns
            // use H_MIN or H_MAX depending on whether their two left cells match.
            if (generateRow == 9 || generateRow == 8)
            {
                if (generateRow == 9 && generateCol == 0)
                {
                    roundyIndex = MelraRel.Android.GameFramework.RandomManager.Current.Next(roundyNum);
                }
                else if (generateRow == 8 && generateCol == 0)
                {
                    int roundyIndexBottom = getRoundyIndex(jewels_bk[generateRow + 1, 0]);
                    roundyIndex = getIndex(roundyNum, roundyIndexBottom, DISAPPEAR_RATE_V_MIN);
                }
                else if (generateCol > 1)
                {
                    int roundyIndexPre1 = getRoundyIndex(jewels_bk[generateRow, generateCol - 1]);
                    int roundyIndexPre2 = getRoundyIndex(jewels_bk[generateRow, generateCol - 2]);
                    if (roundyIndexPre1 == roundyIndexPre2)
                    {
                        roundyIndex = getIndex(roundyNum, roundyIndexPre1, DISAPPEAR_RATE_H_MIN);
                    }
                    else
                    {
                        roundyIndex = getIndex(roundyNum, roundyIndexPre1, DISAPPEAR_RATE_H_MAX);
                    }
                }
                else
                {
                    int roundyIndexPre1 = getRoundyIndex(jewels_bk[generateRow, generateCol - 1]);
                    roundyIndex = getIndex(roundyNum, roundyIndexPre1, DISAPPEAR_RATE_H_MIN);
                }
            }
            #endregion
            #region 正常生成行
            else
            {
                // Columns 0 and 1 consider only the two cells below: V_MIN if they match, V_MAX if
                // not.
                if (generateCol == 0 || generateCol == 1)
                {
                    int roundyIndexBottom1 = getRoundyIndex(jewels_bk[generateRow + 1, generateCol]);
                    int roundyIndexBottom2 = getRoundyIndex(jewels_bk[generateRow + 2, generateCol]);
                    if (roundyIndexBottom1 == roundyIndexBottom2)
                    {
                        roundyIndex = getIndex(roundyNum, roundyIndexBottom1, DISAPPEAR_RATE_V_MIN);
                    }
                    else
                    {
                        roundyIndex = getIndex(roundyNum, roundyIndexBottom1, DISAPPEAR_RATE_V_MAX);
                    }
                }
                else
                {
                    int roundyIndexBottom1 = getRoundyIndex(jewels_bk[generateRow + 1, generateCol]);
                    int roundyIndexBottom2 = getRoundyIndex(jewels_bk[generateRow + 2, generateCol]);
                    int roundyIndexPre1 = getRoundyIndex(jewels_bk[generateRow, generateCol - 1]);
                    int roundyIndexPre2 = getRoundyIndex(jewels_bk[generateRow, generateCol - 2]);

                    // From column 2, both directions count. Each direction uses its _MIN rate when
                    // its two cells match and its _MAX rate otherwise, and getIndexByRegion weighs
                    // the two neighbour colours together.
                    if (roundyIndexBottom1 == roundyIndexBottom2 && roundyIndexPre1 == roundyIndexPre2)
                    {
                        if (roundyIndexBottom1 != roundyIndexPre1)
                        {
                            roundyIndex = getIndexByRegion(DISAPPEAR_RATE_V_MIN, DISAPPEAR_RATE_H_MIN, roundyNum, roundyIndexBottom1, roundyIndexPre1);
                        }
                        else
                        {
                            roundyIndex = getIndex(roundyNum, roundyIndexPre1, DISAPPEAR_RATE_H_MIN);
                        }
                    }
                    else if (roundyIndexBottom1 == roundyIndexBottom2 && roundyIndexPre1 != roundyIndexPre2)
                    {
                        if (roundyIndexBottom1 == roundyIndexPre1)
                        {
                            roundyIndex = getIndex(roundyNum, roundyIndexPre1, DISAPPEAR_RATE_H_MIN);
                        }
                        else
                        {
                            roundyIndex = getIndexByRegion(DISAPPEAR_RATE_V_MIN, DISAPPEAR_RATE_H_MAX, roundyNum, roundyIndexBottom1, roundyIndexPre1);
                        }
                    }
                    else if (roundyIndexBottom1 != roundyIndexBottom2 && roundyIndexPre1 == roundyIndexPre2)
                    {
                        if (roundyIndexBottom1 == roundyIndexPre1)
                        {
                            roundyIndex = getIndex(roundyNum, roundyIndexPre1, DISAPPEAR_RATE_H_MIN);
                        }
                        else
                        {
                            roundyIndex = getIndexByRegion(DISAPPEAR_RATE_V_MAX, DISAPPEAR_RATE_H_MIN, roundyNum, roundyIndexBottom1, roundyIndexPre1);
                        }
                    }
                    else
                    {
                        if (roundyIndexBottom1 == roundyIndexPre1)
                        {
                            roundyIndex = getIndex(roundyNum, roundyIndexPre1, DISAPPEAR_RATE_H_MIN);
                        }
                        else
                        {
                            roundyIndex = getIndexByRegion(DISAPPEAR_RATE_V_MAX, DISAPPEAR_RATE_H_MAX, roundyNum, roundyIndexBottom1, roundyIndexPre1);
                        }
                    }
                }
            }
            #endregion

            return roundyIndex;
        }

        /// <summary>
        /// Turns a roundy's jewName back into the index used by generateRoundy. A null cell or an
        /// unknown name gives -1, which no draw from Next ever returns.
        /// </summary>
        private int getRoundyIndex(RoundySprite r)
        {
            int i = -1;
            if (r != null)
            {
                if ("yellow".Equals(r.jewName))
                {
                    i = 0;
                }
                else if ("blue".Equals(r.jewName))
                {
                    i = 1;
                }
                else if ("pink".Equals(r.jewName))
                {
                    i = 2;
                }
                else if ("green".Equals(r.jewName))
                {
                    i = 3;
                }
                else if ("red".Equals(r.jewName))
                {
                    i = 4;
                }
                else if ("lpurple".Equals(r.jewName))
                {
                    i = 5;
                }
                else if ("white".Equals(r.jewName))
                {
                    i = 6;
                }
            }
            return i;
        }

        //判断是否还有可消除的
        private bool FindCanDecJewels()
        {

            // Returns true at the first cell where the FindCanDecJewels(sprite, -1, true) overload
            // leaves more than one sprite in findJewelsAutoDetect. The outer loop walks columns 9
            // to 0 and the inner loop walks rows 9 to 0 (jewels_[j, i]), so the fixed bounds
            // assume a 10 by 10 board. A null cell ends the scan of its column, so the method
            // relies on no roundy sitting above an empty cell.
            for (int i = 0; i < ROW; i++)
            {
                for (int j = 0; j < COLUMN; j++)
                {
                    // All check flags are reset first, so the only cells skipped below are those
                    // flagged after this reset.
                    jewelsCheck[i, j] = false;
                }
            }
            for (int i = 9; i >= 0; i--)
            {
                for (int j = 9; j >= 0; j--)
                {
                    if (!jewelsCheck[j, i])
                    {
                        RoundySprite sprite = jewels_[j, i];
                        if (sprite == null)
                        {
                            break;
                        }
                        else
                        {
                            // The list is seeded with the start sprite, so a count above 1 means
                            // the overload added at least one more.
                            findJewelsAutoDetect.Clear();
                            findJewelsAutoDetect.Add(sprite);
                            FindCanDecJewels(sprite, -1, true);
                            if (findJewelsAutoDetect.Count > 1)
                            {
                                return true;
                            }
                        }
                        
                    }
                }
            }
            return false;
        }
    }
}
