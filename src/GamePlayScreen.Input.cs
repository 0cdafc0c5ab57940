/*
 * Handles player input on the game board and its dialogs. A first tap on a piece highlights its
 * group and shows a score hint; a second tap on a highlighted piece pops the group. Bomb mode
 * instead marks one tapped piece for a timed blast at a rising coin price. Every move adds an
 * entry to the per-step lists in variableBank and to each piece's position history in jewSteps,
 * through handleStepMove. setUndoParam later reads those back to rebuild the board one step
 * earlier. The back key, the Undo/Save-me/Skip/OK/Cancel buttons and HandleInput steer the Undo
 * and ToSaveMe dialogs through variableBank.state and IsCanceled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.UI;
using MelraRel.Android.GameFramework.XNA.Effects;
using MelraRel.Android.GameFramework.UI.Control;
using MelraRel.Android.GameFramework.Input;
using MelraRel.Android.GameFramework.Interface;
using Newtonsoft.Json.Linq;

namespace MelraRel.PopStar
{    
	public partial class GamePlayScreen : GameScreen
    {
        #region Private Members

        /// <summary>
        /// Tap handler for the board. The bomb branch runs first and may consume the tap. Otherwise
        /// the tap either selects a group (HasClick) or pops an already selected group (ClickNew).
        /// </summary>
        void GamePlayScreen_Pressed(object sender, TouchEventArgs e)
		{            
			e.Cancel = true;
			// Only taps with Y from 137 to 650 inclusive reach the board logic; anything above or
			// below returns at once.
			if(e.Position.Y<137f || e.Position.Y>650f)
            {
                return;
            }
            if (variableBank.state != GameState.Playing)
            {
                return;
            }
            TapVec = e.Position;
            // A 1x1 rectangle at the tap point is the probe that DetectCollision tests each piece
            // against.
            TapRec = e.Position.ToRectangle(1, 1);    
            
            // ClickNew means the hit piece was already selected, so this tap pops its group.
            // HasClick means some piece was hit at all. IsCancel stays false on every path shown.
            bool ClickNew = false, HasClick = false, IsCancel = false;
            if (variableBank.isBomb)
            {
                // The first live piece under the tap becomes the bomb target. Any earlier
                // selection is cleared first so findJewelsClick holds just this one piece.
                foreach (RoundySprite JR in jewels_)
                {
                    if (JR != null && !JR.isDispearing && JR.DetectCollision(TapRec))
                    {
                        ClearFindJewels();
                        findJewelsNow.Clear();
                        findJewelsClick.Add(JR);
                        // Cells are packed as row*10+col, e.g. row 3, column 7 gives 37.
                        // clickSteps stores the pre-move Row/Col with Y=1 to mark a bomb move,
                        // while pops use Y=0.
                        findJewelsNow.Add((JR.endRow * 10) + JR.endCol);
                        variableBank.clickSteps.Add(new Point((JR.Row * 10) + JR.Col, 1));
                        break;
                    }
                }
                if (findJewelsClick.Count > 0)
                {
                    // The bomb price doubles with each bomb used: 5, 10, 20, 40 coins for
                    // bombTimes 0, 1, 2, 3.
                    int bombPrice = (int)(5 * Math.Pow(2,variableBank.bombTimes));
                    if (bombPrice <= variableBank.coins)
                    {
                        findJewelsClick[0].isBomb = true;
                        findJewelsClick[0].setKeepTime(0, -1, Config.BOMB_DELAY, 0,fontRockoUltraFLF16);
                        variableBank.bombTimes++;
                        variableBank.bompTimesLevel++;
                        // A bomb earns no coins or score, but a 0 still goes on both lists.
                        // setUndoParam pops the last entry of coinsSteps, scoreSteps and
                        // clickSteps for every undone step.
                        variableBank.coinsSteps.Add(0);
                        variableBank.scoreSteps.Add(0);
                        // steps is bumped before handleStepMove so the history entries written
                        // there carry the new step number.
                        variableBank.steps++;
                        handleStepMove();
                        variableBank.coins -= bombPrice;
                        addCoinMinusEffect(bombPrice);
                        BompButton.Background = contentManager.Load<Texture2D>("Textures\\GameScreen\\btn_bomb");
                        variableBank.isBomb = false;
                        UndoButton.Enabled = true;
                        UndoButton.Background = undo;
                        Config.bompCoinList.Add(new BompCoinSprite(string.Format("- {0}", bombPrice), new Vector2(100, 608), Config.BOMB_DELAY + RETAIN_TIME_SINGLE, fontRockoUltraFLF30));
                        findJewelsClick.Clear();
                        findJewelsNow.Clear();
                    }
                    else
                    {
                        // Too few coins: bomb mode stays on, and the coin-shortage popup opens
                        // with ActionType.Bomb so it knows which purchase failed.
                        variableBank.IsSaveMeHandling = true;
                        variableBank.at = CoinNotEnoughScreen.ActionType.Bomb;
                        this.Popup(new CoinNotEnoughScreen(this)
                        {
                            Scale = 0f,
                            Origin = new Vector2(240, 400),
                            Width = 480,
                            Height = 800,
                            Position = new Vector2(240, 400),
                        }, new AEScaleEffect(TimeSpan.FromSeconds(0.2f), 1f));

                    }
                }
            }
            // If bomb mode is still on here, the tap was spent on the bomb attempt (no hit, or not
            // enough coins) and goes no further.
            if (variableBank.isBomb)
            {
                if (IsCancel)
                {
                    BompButton.Background = contentManager.Load<Texture2D>("Textures\\GameScreen\\btn_bomb");
                    variableBank.isBomb = false;
                    if (variableBank.steps > 0)
                    {
                        UndoButton.Enabled = true;
                        UndoButton.Background = undo;
                    }
                }
                else
                {
                    return;
                }
            }

            // Each hit resets the jewelsCheck grid to false before FindCanDecJewels runs from the
            // hit piece. The group it gathers from there is then read from findJewelsClick and
            // findJewelsNow.
            foreach (RoundySprite JR in jewels_)
            {
                if (JR != null && !JR.isDispearing && JR.DetectCollision(TapRec))
                {
                    HasClick = true;
                    findJewelsNow.Clear();
                    for (int i = 0; i < ROW; i++)
                    {
                        for (int j = 0; j < COLUMN; j++)
                        {
                            jewelsCheck[i, j] = false;
                        }
                    }
                    // Selection is tested before ClearFindJewels. That call deselects the previous
                    // group, so testing afterwards would never find a second tap.
                    if (JR.getIsSelected())
                    {
                        ClickNew = true;
                        variableBank.clickSteps.Add(new Point((JR.Row * 10) + JR.Col, 0));
                    }
                    ClearFindJewels();
                    findJewelsClick.Add(JR);
                    findJewelsNow.Add((JR.endRow * 10) + JR.endCol);
                    FindCanDecJewels(JR,-1,false);
                }
            }
            // Captured before the branches because the ClickNew path clears findJewelsNow. The
            // HasClick path reports this number as the block count.
            int findJewelCount = findJewelsNow.Count;
            if (ClickNew)
            {
                UndoButton.Enabled = false;
                UndoButton.Background = undo;
                variableBank.steps++;
                int findJewelsCount = findJewelsClick.Count;
                if (variableBank.bestPop < findJewelsCount)
                {
                    variableBank.bestPop = findJewelsCount;
                }
                if (findJewelsCount > 0)
                {
                    float sumCol = 0;
                    float sumRow = 0;
                    foreach (RoundySprite rs in findJewelsClick)
                    {
                        sumRow += rs.Position.Y;
                        sumCol += rs.Position.X;
                    }
                    // Total hold time grows by one RETAIN_TIME_SINGLE per piece, plus one extra,
                    // minus RETAIN_TIME_DIFF. For 3 pieces that is 4*RETAIN_TIME_SINGLE -
                    // RETAIN_TIME_DIFF.
                    int WaitNumber = RETAIN_TIME_SINGLE * (findJewelsCount + 1) - RETAIN_TIME_DIFF;

                    findJewelsClickBk = new List<RoundySprite>();
                    int count = findJewelsCount;
                    float time = 30f;
                    int disappearIndex = 0;
                    // Builds a random pop order by drawing pieces from findJewelsClick into
                    // findJewelsClickBk. Each draw's delay rises by 100 from 30 (130, 230, 330,
                    // ...) and its index feeds 5+10*index (5, 15, 25, ...). The do-while is safe
                    // only because findJewelsCount > 0 was checked.
                    do
                    {
                        time += 100;
                        int index = RandomManager.Current.Next(count);
                        RoundySprite rs = findJewelsClick[index];
                        findJewelsClick.RemoveAt(index);
                        findJewelsClickBk.Add(rs);
                        count = findJewelsClick.Count;
                        rs.setKeepTime(time, disappearIndex, WaitNumber, 5 + disappearIndex * 10, font35);
                        disappearIndex++;
                    } while (count > 0);
                    // findJewelsClick now holds the same pieces in the random order.
                    // handleStepMove below uses this list.
                    findJewelsClick = findJewelsClickBk;

                    // Score is 5 times the group size squared: 2 pieces give 20, 5 give 125, 10
                    // give 500.
                    int addScore = findJewelsCount * 5 * findJewelsCount;
                    variableBank.scoreLevel += addScore;
                    variableBank.scoreSteps.Add(addScore);
                    variableBank.scoreWillAddFrameNow = 0;
                    variableBank.scoreWillAddFrame = 0;
                    // The group's centroid places the score label 62 pixels above it. The label
                    // appears 100 after the last piece's delay, at 30+100*n+100.
                    float x1 = sumCol / findJewelsCount,
                          y1 = sumRow / findJewelsCount;
                    Config.scoreTotalList.Add(new ScoreTotalSprite(addScore.ToString(), new Vector2(x1, y1 - 62), (y1 - 50 - 62), time + 100, font68, Color.White));

                    int coinAdd = 0;
                    if (variableBank.bigWin < findJewelsCount)
                    {
                        variableBank.bigWin = findJewelsCount;
                    }
                    // Groups under 7 pieces earn no coins. A group of exactly 7 enters the else
                    // branch but matches no tier, so it records effectType None and 0 coins.
                    if (findJewelsCount < 7)
                    {
                        variableBank.coinsSteps.Add(0);
                    }
                    else
                    {
                        int specialCoin = 0;
                        variableBank.effectType = EffectType.None;
                        // Tiers: 8–11 Nice (5 coins, 3 coin sprites), 12–15 Excellent (15, 5),
                        // 16–19 Perfect (30, 8), 20–23 Impossible (50, 11). 24 or more is OhMyGod,
                        // which adds no coins or coin entry here.
                        if (findJewelsCount > 7 && findJewelsCount < 12)
                        {
                            specialCoin = 5;
                            variableBank.effectType = EffectType.Nice;
                            coinAdd = 3;
                            variableBank.niceTimes++;
                            variableBank.addScale = true;
                            variableBank.endScale = 2.0f;
                        }
                        else if (findJewelsCount > 11 && findJewelsCount < 16)
                        {
                            variableBank.effectType = EffectType.Excellent;
                            specialCoin = 15;
                            variableBank.showingLightIndex = 0;
                            coinAdd = 5;
                            variableBank.excellentTimes++;
                            variableBank.excellentTimesAll++;
                            variableBank.addScale = true;
                            variableBank.endScale = 2.0f;
                        }
                        else if (findJewelsCount > 15 && findJewelsCount < 20)
                        {
                            variableBank.effectType = EffectType.Perfect;
                            specialCoin = 30;
                            variableBank.rotateAngle = 0.0f;
                            coinAdd = 8;
                            variableBank.perfectTimes++;
                            variableBank.perfectTimesAll++;
                            variableBank.addScale = true;
                            variableBank.endScale = 2.0f;
                        }
                        else if (findJewelsCount > 19 && findJewelsCount < 24)
                        {
                            variableBank.effectType = EffectType.Impossible;
                            variableBank.surprisePosition = new Vector2(-207, 129);

                            specialCoin = 50;
                            coinAdd = 11;
                            variableBank.impossibleTimes++;
                            variableBank.impossibleTimesAll++;
                        }
                        else if (findJewelsCount > 23)
                        {
                            variableBank.effectType = EffectType.OhMyGod;
                            variableBank.surprisePosition = new Vector2(74, -344);
                            variableBank.ohMyGodTimes++;
                            variableBank.ohMyGodTimesAll++;
                        }
                        if (variableBank.effectType != EffectType.OhMyGod)
                        {
                            variableBank.moneyEarn += specialCoin;
                            variableBank.coinsAdded += specialCoin;
                            variableBank.coinsSteps.Add(specialCoin);

                        }
                        // The tier effect runs for 200 less than the group's total hold time, and
                        // its frame counters restart from zero.
                        variableBank.effectKeepTime = WaitNumber - 200;
                        variableBank.effectFrame = 0;
                        variableBank.effectKeepTimeNow = 0;
                    }
                    if (variableBank.effectType != EffectType.OhMyGod)
                    {
                        // The gate is the running coinsAdded total, but the number of sprites
                        // comes from this pop's coinAdd. For a group under 7, coinAdd is 0 and no
                        // sprite is made.
                        if (variableBank.coinsAdded > 0)
                        {
                            if (variableBank.coinWillAddFrame == 15)
                            {
                                variableBank.coinWillAddFrame = 10;
                                variableBank.coinWillAddFrameNow = 0;
                            }
                            Vector2 origin = new Vector2(sumCol / findJewelsCount, sumRow / findJewelsCount);
                            for (int i = 0; i < coinAdd; i++)
                            {
                                // Coin i starts at x = centroid - (1-i)*40 (-40, 0, +40, ...) and
                                // rises 5*(15-i) pixels (75, 70, 65, ...). Its speeds shrink with
                                // i: MoveSpeed1 2.3, 2.2, ..., MoveSpeed 1.5, 1.45, ....
                                Vector2 before = new Vector2(origin.X - ((1 - i) * 40), origin.Y),
                                        after = new Vector2(before.X, before.Y - (5 * (15 - i)));
                                CoinSprite cs = new CoinSprite(before, after, coinTexture);
                                cs.MoveSpeed1 = (23 - i) / 10.0f;
                                cs.MoveSpeed = 1 + (10 - i) / 20.0f;
                                csList.Add(cs);
                            }
                        }
                    }
                }

                // Writes this pop's drops and column shifts into the history. Only then are the
                // group lists cleared, since handleStepMove reads findJewelsClick.
                handleStepMove();
                findJewelsClick.Clear();
                findJewelsNow.Clear();
            }
            else if (HasClick)
            {
                // First tap on an unselected piece: every piece is deselected. Only a group of two
                // or more is then highlighted, with a sound and a score hint.
                if (findJewelCount > 0)
                {
                    foreach (RoundySprite JR in jewels_)
                    {
                        if (JR != null)
                        {
                            JR.setIsSelected(false);
                        }
                    }
                    if (findJewelCount > 1)
                    {
                        if (variableBank.IsWaSound)
                        {
                            // With IsWaSound on, "select0" or "select1" is picked at random;
                            // otherwise "select2" always plays.
                            AudioManager.Current.PlaySoundEffect(string.Format("select{0}", RandomFactory.random.Next(2)), false);
                        }
                        else
                        {
                            AudioManager.Current.PlaySoundEffect("select2", false);
                        }

                        variableBank.showHintScore = true;
                        variableBank.showHintScoreTime = 0;
                        variableBank.showHintScoreFrame = 0;
                        if (PopStarGame.Current.Language == PopStarGame.Lan.ch)
                        {
                            // The hinted points use the same 5*n*n formula as a real pop, e.g. 4
                            // blocks give 80 points.
                            selectCellScore = findJewelCount + " 个方块 " + (findJewelsClick.Count * findJewelsClick.Count * 5) + " 分";
                        }
                        else
                        {
                            selectCellScore = findJewelCount + " blocks + " + (findJewelsClick.Count * findJewelsClick.Count * 5) + " points";
                        }
                        // Half the measured text size, used to center the hint string on its draw
                        // point.
                        variableBank.orginHintScore = font25S.MeasureString(selectCellScore) / 2;
                        foreach (RoundySprite JR in findJewelsClick)
                        {
                            JR.setIsSelected(true);
                        }
                    }
                }
                else
                {
                    findJewelsClick.Clear();
                    findJewelsNow.Clear();
                }
            }
        }

        /// <summary>
        /// Records one step in the history. Removed pieces are grouped by column, and each gets a
        /// (-1,-1,steps) marker in its jewSteps list, keyed by its original cell. Every live piece
        /// then gets a (endRowStep, endCol, code) entry holding its target row and column after the
        /// move.
        /// </summary>
        private void handleStepMove()
        {
            findJewelsRowFalling.Clear();
            findJewelsColumn.Clear();
            foreach (RoundySprite JR in findJewelsClick)
            {
                // findJewelsColumn and findJewelsRowFalling are parallel lists. The column at
                // index k owns the list of removed pieces at index k.
                if (!findJewelsColumn.Contains(JR.Col))
                {
                    findJewelsColumn.Add(JR.Col);
                    List<RoundySprite> lar = new List<RoundySprite>();
                    lar.Add(JR);
                    findJewelsRowFalling.Add(lar);
                }
                else
                {
                    int index = findJewelsColumn.IndexOf(JR.Col);
                    List<RoundySprite> lar = findJewelsRowFalling[index];
                    lar.Add(JR);
                    findJewelsRowFalling[index] = lar;
                }
                variableBank.jewSteps[JR.OriRow][JR.OriCol].Add(new Vector3(-1,-1, variableBank.steps));
            }
            foreach (int col in findJewelsColumn)
            {
                // A column counts as empty when no piece in it is live. Every piece in the columns
                // to its right then has endCol lowered by one, sliding left to close the gap.
                bool isColumnEmpty = true;
                for (int i = 0; i < ROW; i++)
                {
                    RoundySprite rs = jewels_[i, col];
                    if (rs != null && !rs.isDispearing)
                    {
                        isColumnEmpty = false;
                        break;
                    }
                }                
                if (isColumnEmpty)
                {
                    variableBank.moveColumnCount++;
                    variableBank.tmpColumn--;
                    for (int i = col + 1;i<COLUMN;i++)
                    {
                        for (int j = 9; j >= 0; j--)
                        {
                            if (jewels_[j, i] != null)
                            {
                                jewels_[j, i].endCol--;
                            }
                        }
                    }
                }
            }            
            // In each column that lost pieces, a live piece at row j falls by one row for every
            // removed piece with a larger Row. Example: pieces removed at rows 8 and 9 make the
            // piece at row 5 fall 2, while one removed at row 3 leaves it.
            for (int i = 0; i < COLUMN; i++)
            {
                if (findJewelsColumn.Contains(i))
                {
                    List<RoundySprite> rsList = findJewelsRowFalling[findJewelsColumn.IndexOf(i)];
                    for (int j = 0; j < ROW; j++)
                    {
                        RoundySprite rs = jewels_[j, i];
                        if (rs != null && !rs.isDispearing)
                        {
                            int down = 0;
                            foreach (RoundySprite deadRs in rsList)
                            {
                                if (j < deadRs.Row)
                                {
                                    down++;
                                }
                            }
                            rs.endRowStep = rs.endRowStep + down;
                            // The third component joins steps, a flag (0 = column lost pieces, 1 =
                            // untouched), row and column as digits. Step 3, flag 0, row 4, column
                            // 7 gives 3047. setUndoParam reads only X and Y.
                            string step = string.Format("{0}{1}{2}{3}", variableBank.steps, 0, j, i);
                            variableBank.jewSteps[rs.OriRow][rs.OriCol].Add(new Vector3(rs.endRowStep, rs.endCol, int.Parse(step)));
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < ROW; j++)
                    {
                        RoundySprite rs = jewels_[j, i];
                        if (rs != null  && !rs.isDispearing)
                        {
                            string step = string.Format("{0}{1}{2}{3}", variableBank.steps, 1, j, i);
                            variableBank.jewSteps[rs.OriRow][rs.OriCol].Add(new Vector3(rs.endRowStep, rs.endCol, int.Parse(step)));
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Deselects the current group before it is replaced. Both the bomb and the tap paths call
        /// it so no stale highlight stays.
        /// </summary>
        void ClearFindJewels()
        {
            foreach (RoundySprite JR in findJewelsClick)
            {
                JR.setIsSelected(false);
            }
            findJewelsClick.Clear();
        }

        /// <summary>
        /// Back key. Right after a pop the Undo button is off while steps &gt; 0, so back is
        /// ignored until it comes back on, unless IsHandledClear is set.
        /// </summary>
        void GamePlayScreen_BackKeyPressed(object sender, CancelEventArgs e)
		{
            e.Cancel = true;
            if (!UndoButton.Enabled && variableBank.steps > 0 && !variableBank.IsHandledClear)
            {
                return;
            }
            switch (variableBank.state)
            {
                // In the Undo and ToSaveMe dialogs, back raises IsCanceled, just as the Cancel and
                // Skip buttons do.
                case GameState.Undo:
                case GameState.ToSaveMe:
                    variableBank.IsCanceled = true;
                    break;
                // During play, back pauses the game unless ohMyGodShare is set. lastState keeps
                // the state the pause interrupted.
                case GameState.Playing:
                    if (!variableBank.ohMyGodShare)
                    {
                        variableBank.lastState = variableBank.state;
                        variableBank.state = GameState.Pause;
                        this.Popup(new PauseScreen(this));
                    }
                    break;
                default:
                    e.Cancel = true;
                    variableBank.lastState = variableBank.state;
                    variableBank.state = GameState.Pause;
                    this.Popup(new PauseScreen(this));
                    break;
            }
        }

        void SaveMeButton_Pressed(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            AudioManager.Current.PlaySoundEffect("button_click");
            (sender as Button).Background = contentManager.Load<Texture2D>(string.Format("Textures\\GameScreen\\{0}\\btn_saveme_on", PopStarGame.Current.Language)); ;
        }

        void SaveMeButton_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background = contentManager.Load<Texture2D>(string.Format("Textures\\GameScreen\\{0}\\btn_saveme", PopStarGame.Current.Language)); ;
            // Save-me costs 100 coins doubled per past use: 100, 200, 400. Without enough coins
            // the shortage popup opens with ActionType.SaveMe instead.
            int needCoins = (int)(100 * Math.Pow(2, variableBank.undoTimesSave));
            if (needCoins > variableBank.coins)
            {
                this.variableBank.IsSaveMeHandling = true;
                this.variableBank.at = CoinNotEnoughScreen.ActionType.SaveMe;
                this.Popup(new CoinNotEnoughScreen(this)
                {
                    Scale = 0f,
                    Origin = new Vector2(240, 400),
                    Width = 480,
                    Height = 800,
                    Position = new Vector2(240, 400),
                }, new AEScaleEffect(TimeSpan.FromSeconds(0.2f), 1f));

            }
            else
            {
                setSaveParam(needCoins);
            }
        }

        /// <summary>
        /// Shows the save-me cost with the same 100*2^undoTimesSave formula as the button, plus the
        /// player's coin total in the current language.
        /// </summary>
        public void setSaveMeLabelInfo()
        {
            int needCoins = (int)(100 * Math.Pow(2, variableBank.undoTimesSave));
            coinsCostLblSave.Text = string.Format("{0}", needCoins);
            coinsLblSave.Text = string.Format("{0} {1}", PopStarGame.Current.Language == PopStarGame.Lan.ch ? "金币总数" : "total coins", variableBank.coins);
        }

        /// <summary>
        /// Applies a paid save-me: the handling flag turns into handled, the use counters rise so
        /// the next price doubles, the coins are spent, and this level's score is taken off the
        /// total.
        /// </summary>
        public void setSaveParam(int coinCost)
        {
            variableBank.IsSaveMeHandling = false;
            variableBank.IsSaveMeHandled = true;
            variableBank.undoTimesSave++;
            variableBank.undoTimesSaveAll++;
            variableBank.undoTimesSaveLevel++;
            variableBank.coins -= coinCost;
            variableBank.score -= variableBank.scoreLevel;
        }

        void SkipButton_Pressed(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
        }

        void SkipButton_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            variableBank.IsCanceled = true;
        }

        void OkButton_Pressed(object sender, TouchEventArgs e)
        {
            AudioManager.Current.PlaySoundEffect("button_click");
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/GameScreen/btn_ok_on");
        }

        /// <summary>
        /// OK in the undo dialog. It does nothing with no steps. isUndoing blocks a second press
        /// while one undo is being applied.
        /// </summary>
        void OkButton_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/GameScreen/btn_ok");
            if (variableBank.steps == 0)
            {
            }
            else
            {
                if (variableBank.isUndoing)
                {
                    return;
                }
                variableBank.isUndoing = true;
                // Undo costs 10 coins doubled per past undo: 10, 20, 40. coinStep is the coin
                // amount the step being undone earned, read from the end of coinsSteps.
                int needCoins = (int)(10 * Math.Pow(2, variableBank.undoTimes));
                int coinStep = variableBank.coinsSteps[variableBank.coinsSteps.Count - 1];
                if (needCoins > variableBank.coins)
                {
                    variableBank.isUndoing = false;
                    variableBank.at = CoinNotEnoughScreen.ActionType.Undo;
                    this.Popup(new CoinNotEnoughScreen(this)
                    {
                        Scale = 0f,
                        Origin = new Vector2(240, 400),
                        Width = 480,
                        Height = 800,
                        Position = new Vector2(240, 400),
                    }, new AEScaleEffect(TimeSpan.FromSeconds(0.2f), 1f));

                }
                else
                {
                    setUndoParam(needCoins,coinStep);
                }
                
            }
        }

        /// <summary>
        /// Rebuilds the board as it stood one step earlier. jewels_ starts empty and is filled only
        /// from the pieces' histories; each piece is looked up in jewels_bk by the first entry of
        /// its history. It then charges the undo price, takes back the step's coins and score, and
        /// saves variableBank.
        /// </summary>
        public void setUndoParam(int coinCost,int coinStep)
        {
            int stp = variableBank.steps - 1;
            jewels_ = new RoundySprite[ROW, COLUMN];
            for (int i = 0; i < COLUMN; i++)
            {
                for (int j = 0; j < ROW; j++)
                {
                    List<Vector3> tem = variableBank.jewSteps[j][i];
                    // Only a history with exactly steps+1 entries is placed. Its last entry t is
                    // the state after the step being undone, and s, one before it, is the state to
                    // restore.
                    if (tem.Count == variableBank.steps + 1)
                    {
                        Vector3 t = tem[variableBank.steps];
                        Vector3 s = tem[stp];
                        RoundySprite rs = jewels_bk[(int)tem[0].X, (int)tem[0].Y];
                        jewels_[(int)s.X, (int)s.Y] = rs;
                        tem.Remove(t);
                        // A (-1,-1) entry means the piece was removed in this step. It is put back
                        // at s with the UndoScale state, and tmpCount counts it.
                        if (t.X == -1 && t.Y == -1)
                        {
                            variableBank.tmpCount++;
                            rs.resetCellPosition((int)s.X, (int)s.Y);
                            rs.resetStatus();
                            rs.ChangeState(RoundyState.UndoScale);
                        }
                        else
                        {
                            // A piece that changed cell in this step animates back to s with
                            // UndoMove. One that stayed is just reset in place.
                            if (s.X != t.X || s.Y != t.Y)
                            {
                                rs.resetCell((int)s.X, (int)s.Y);
                                rs.resetStatus();                           
                                rs.setMove(new Point((int)s.X, (int)s.Y));
                                rs.ChangeState(RoundyState.UndoMove);
                            }
                            else
                            {
                                rs.resetCellPosition((int)s.X, (int)s.Y);
                                rs.resetStatus();
                            }
                        }
                    }

                }

            }
            variableBank.undoTimesAll++;
            variableBank.undoTimes++;
            variableBank.undoTimesLevel++;
            variableBank.steps = stp;
            // The step's coin entry is dropped to match the steps just decremented.
            variableBank.coinsSteps.RemoveAt(variableBank.coinsSteps.Count - 1);
            variableBank.coins -= coinCost;
            variableBank.moneyCost += coinCost;
            int actualFees = 0;
            // Coins the step earned are taken back, but coins never go below zero. Coins 60 with
            // cost 10 leave 50; then coinStep 15 leaves 35, and 15 is shown. Coins 20 with cost 10
            // leave 10; then coinStep 15 leaves 0, and 10 is shown.
            if (variableBank.coins >= coinStep)
            {
                variableBank.coins -= coinStep;
                actualFees = coinStep;
            }
            else
            {
                actualFees = variableBank.coins;
                variableBank.coins = 0;
            }
            if(actualFees > 0){
                addCoinMinusEffect(actualFees);
            }
            // The step's score and click entries come off the ends of their lists. If the score
            // drops below levelScore, the level's target counts as not reached again.
            int scoreStep = variableBank.scoreSteps[variableBank.scoreSteps.Count - 1];
            variableBank.scoreSteps.RemoveAt(variableBank.scoreSteps.Count - 1);
            variableBank.clickSteps.RemoveAt(variableBank.clickSteps.Count - 1);
            variableBank.score -= scoreStep;
            variableBank.scoreLevel -= scoreStep;
            if (variableBank.score < levelScore)
            {
                variableBank.isTargetCleared = false;
            }
            variableBank.IsSaveMeHandled = true;
            // Undo stays available only while earlier steps remain.
            if (variableBank.steps == 0)
            {
                UndoButton.Enabled = false;
                UndoButton.Background = undoOff;
            }
            else
            {
                UndoButton.Enabled = true;
                UndoButton.Background = undo;
            }

            // The changed variableBank is stored in StateManager.Shared and saved.
            StateManager.Shared.Set("variableBank", variableBank);
            StateManager.Shared.Save();
        }

        void CancelButton_Pressed(object sender, TouchEventArgs e)
        {
            AudioManager.Current.PlaySoundEffect("button_click");
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/GameScreen/btn_cancel_on");
        }

        void CancelButton_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/GameScreen/btn_cancel");
            variableBank.IsCanceled = true;
        }

        /// <summary>
        /// Undo does nothing with no steps to undo or while bomb mode is on; the same guard repeats
        /// on release.
        /// </summary>
        void UndoButton_Pressed(object sender, TouchEventArgs e)
        {
            if (variableBank.steps == 0 || variableBank.isBomb)
            {
                return;
            }
            AudioManager.Current.PlaySoundEffect("button_click");
            (sender as Button).Background = contentManager.Load<Texture2D>(string.Format("Textures\\GameScreen\\{0}\\btn_undo_on",PopStarGame.Current.Language)); ;
        }

        void UndoButton_Released(object sender, TouchEventArgs e)
        {
            if (variableBank.steps == 0 || variableBank.isBomb)
            {
                return;
            }
            
            (sender as Button).Background = undo;          
            // The main buttons are turned off and state moves to Undo. HandleInput then sends
            // touches only to the undo dialog's controls.
            ButtonLayer.Enabled = false;
            variableBank.state = GameState.Undo;
            variableBank.maskAlpha = 1.0f;
            setUndoLabelInfo();

        }

        public void setUndoLabelInfo()
        {
            int coinStep = variableBank.coinsSteps[variableBank.scoreSteps.Count - 1];
            // The cost shown uses the same 10*2^undoTimes formula that OkButton_Released charges.
            int needCoins = (int)(10 * Math.Pow(2, variableBank.undoTimes));
            coinsCostLblUndo.Text = string.Format("{0}", needCoins);
            coinsLblUndo.Text = string.Format("{0}", variableBank.coins);
            CancelButton.Background = contentManager.Load<Texture2D>("Textures\\GameScreen\\btn_cancel");
            OkButton.Background = contentManager.Load<Texture2D>("Textures\\GameScreen\\btn_ok");
        }
        #endregion

        /// <summary>
        /// In the Undo state, each touch is mapped back through the inverse of TransformMatrix into
        /// layout coordinates. Only its Pressed and Released phases are passed to every IInputable
        /// child of UndoLayer; moves are ignored. The method returns false after every branch.
        /// </summary>
        public override bool HandleInput(InputState input)
        {
            base.HandleInput(input);
            if (variableBank.state == GameState.ToSaveMe)
            {
                TouchCollection touches = input.TouchState;
                foreach(TouchLocation tl in touches)
                {

                }
            }
            else if (variableBank.state == GameState.Undo)
            {
                bool isHandled;
                TouchCollection touches = input.TouchState;
                foreach (TouchLocation tl in touches)
                {
                    Vector2 p = Vector2.Transform(tl.Position, Matrix.Invert(TransformMatrix));
                    switch (tl.State)
                    {
                        case TouchLocationState.Pressed:
                            foreach (Element e in UndoLayer.Children)
                            {
                                if (e is IInputable)
                                {
                                    (e as IInputable).CheckInput(p, InputType.Pressed, tl.Id, out isHandled);
                                }
                            }
                            break;
                        case TouchLocationState.Released:
                            foreach (Element e in UndoLayer.Children)
                            {
                                if (e is IInputable)
                                {
                                    (e as IInputable).CheckInput(p, InputType.Released, tl.Id, out isHandled);
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            return false;
        }
    }
}
