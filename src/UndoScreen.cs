/*
 * Shows an undo confirmation dialog over the bubble grid and, when confirmed, rolls the board,
 * score and coins back by one recorded step. LoadContent builds an UndoLayer that starts 800
 * pixels above the screen. Releasing the undo button sets variableBank.state to Undo and fills the
 * price labels; Update then drops the dialog in, shakes it for 500 ms and waits. OK charges 10 ×
 * 2^undoTimes coins and calls setUndoParam, which rebuilds jewels_ from each cell's step history;
 * OK or Cancel raise a flag that makes Update slide the dialog out and resume Playing once no
 * sprite is still in UndoScale.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.UI;
using MelraRel.Android.GameFramework.UI.Control;
using MelraRel.Android.GameFramework.XNA.Effects;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using MelraRel.Android.GameFramework.XNA;

namespace MelraRel.PopStar
{
    public class UndoScreen : GameScreen
    {        
        /// <summary>
        /// Board size: setUndoParam allocates jewels_ as ROW by COLUMN and walks every cell, and
        /// LoadContent stores COLUMN into variableBank.tmpColumn.
        /// </summary>
        const int ROW = 10;
        const int COLUMN = 10;

        Layer UndoLayer;
        
        Label coinsCostLblUndo;
        Label coinsLblUndo;

        Texture2D undo;
        Texture2D undoOff;

        Button UndoButton;

        GamePlayScreen p;
        /// <summary>
        /// Grid the undo animation runs on, indexed [x, y] by the cell a sprite is moved back to;
        /// Update advances every non-null sprite in it each frame.
        /// </summary>
        RoundySprite[,] jewels_;
        /// <summary>
        /// Sprites indexed by the cell recorded as entry 0 of each cell's step history, which is
        /// where setUndoParam looks a sprite up before moving it.
        /// </summary>
        RoundySprite[,] jewels_bk;
        VariableBank variableBank;
        Layer ButtonLayer;

               
        Button SoundButton;
        Button BompButton;
        Button OkButton;
        Button CancelButton;

        ContentManager contentManager;

        SpriteFont font20;
        SpriteFont fontRockoUltraFLF20;

        /// <summary>
        /// Score target for the current level, set by setLevelScore; after an undo the target
        /// counts as uncleared again once the score drops below it.
        /// </summary>
        int levelScore = 0;

        /// <summary>
        /// Stores the GamePlayScreen as p and fixes portrait-down orientation with double-tap and
        /// free-drag gestures; all controls are created later in LoadContent.
        /// </summary>
        public UndoScreen(GamePlayScreen p)
        {
            Name = "UndoScreen";
            this.p = p;
            Orientation = DisplayOrientation.PortraitDown;
            EnabledGestures = GestureType.DoubleTap | GestureType.FreeDrag;
        }

        protected override void LoadContent()
        {           
            undo = Get<Texture2D>("Game", "btn_undo");
            undoOff = Get<Texture2D>("Game", "btn_undo_off");                       

            contentManager = new ContentManager(PopStarGame.Current.Services, "Content");

            fontRockoUltraFLF20 = contentManager.Load<SpriteFont>("Fonts\\RockoUltraFLF20");

            // Chinese text uses the Huakang20 font for font20, while fontRockoUltraFLF20 is kept
            // separately for the numeric labels in every language.
            if (PopStarGame.Current.Language == PopStarGame.Lan.ch)
            {
                font20 = contentManager.Load<SpriteFont>("Fonts\\Huakang20");
            }
            else
            {
                font20 = contentManager.Load<SpriteFont>("Fonts\\RockoUltraFLF20");
            }

            variableBank = PopStarGame.Current.variableBank;
            // Selects GameModes[0] and resets moveColumnCount to 0 and tmpColumn to the full
            // COLUMN count each time content loads.
            variableBank.GameMode = PopStarGame.Current.GameModes[0];

            variableBank.moveColumnCount = 0;
            variableBank.tmpColumn = COLUMN; 


            UndoButton = new Button();
            UndoButton.Position = new Vector2(384, 636);
            UndoButton.Pressed += new EventHandler<TouchEventArgs>(UndoButton_Pressed);
            UndoButton.Released += new EventHandler<TouchEventArgs>(UndoButton_Released);



            ButtonLayer.AddChild(UndoButton);

            // The dialog layer starts at y = -800, a full 480x800 screen above view; Update slides
            // it down to 0 and later back above -800.
            UndoLayer = new LayerIndependent
            {
                Name = "SaveMeLayer",
                Position = new Vector2(0f, -800f),
                Width = 480,
                Height = 800,
                ParentMatrixDisabled = true,
                ZIndex = 4,
            };

            var underBackground = new Label 
            {
                Background = contentManager.Load<Texture2D>(string.Format("Textures\\GameScreen\\{0}\\bg_undo", PopStarGame.Current.Language)),
                Position = new Vector2(44, 131),
            };
            UndoLayer.AddChild(underBackground);

            //Button        
            CancelButton = new Button();
            CancelButton.Background = contentManager.Load<Texture2D>("Textures\\GameScreen\\btn_cancel");
            // Drawn at y = -430 while the layer is hidden, but ClickBounds already sit at y = 370,
            // where the button ends up after the 800-pixel drop; Update moves Position along with
            // the layer and pins it to (113, 370) once settled.
            CancelButton.Position = new Vector2(113, -430);
            CancelButton.ClickBounds = new Rectangle(113, 370, 96, 97);           
            CancelButton.Pressed += new EventHandler<TouchEventArgs>(CancelButton_Pressed);
            CancelButton.Released += new EventHandler<TouchEventArgs>(CancelButton_Released);
            CancelButton.ParentMatrixDisabled = true;
            UndoLayer.AddChild(CancelButton);

            OkButton = new Button();
            OkButton.Background = contentManager.Load<Texture2D>("Textures\\GameScreen\\btn_ok");
            OkButton.Position = new Vector2(256, -430);
            OkButton.ClickBounds = new Rectangle(256, 370, 96, 97);
            OkButton.Pressed += new EventHandler<TouchEventArgs>(OkButton_Pressed);
            OkButton.Released += new EventHandler<TouchEventArgs>(OkButton_Released);
            OkButton.ParentMatrixDisabled = true;
            UndoLayer.AddChild(OkButton);          

            if(PopStarGame.Current.Language == PopStarGame.Lan.ch)
            {
                UndoLayer.AddChild(new Label
                {
                    Alignment = AlignmentType.Center,
                    Position = new Vector2(77, 255),
                    Font = font20,
                    Color = Color.White,
                    Text = "确认撤销上次的消除么?"
                }
                );
            }
            else
            {
                UndoLayer.AddChild(new Label
                {
                    Alignment = AlignmentType.Center,
                    Position = new Vector2(107, 237),
                    Font = font20,
                    Color = Color.White,
                    Text = "Do you want to undo"
                }
                );
                UndoLayer.AddChild(new Label
                {
                    Alignment = AlignmentType.Center,
                    Position = new Vector2(107, 260),
                    Font = font20,
                    Color = Color.White,
                    Text = "your last clear?"
                }
                );
            }

            UndoLayer.AddChild(new Label
            {
                Alignment = AlignmentType.Center,
                Position = new Vector2(141, 299),
                Font = font20,
                Color = Color.White,
                Text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "花费" : "cost"
            }
            );

            // Its text is filled in setUndoLabelInfo, not here, because the price changes with
            // each undo.
            coinsCostLblUndo = new Label 
            {              
                Position = new Vector2(220, 297),
                Font = fontRockoUltraFLF20,
                Color = new Color(255, 191, 37),
            };
            UndoLayer.AddChild(coinsCostLblUndo);


            UndoLayer.AddChild(new Label
            {
                Alignment = AlignmentType.Center,
                Position = new Vector2(107, 334),
                Font = font20,
                Color = Color.White,
                Text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "金币总数" : "total coins"
            }
            );
            
            // Shows the player's coin total, also filled in setUndoLabelInfo; its x is 260 for
            // non-Chinese text and 220 for Chinese.
            coinsLblUndo = new Label 
            { 
                Alignment = AlignmentType.Center,
                Position = new Vector2(PopStarGame.Current.Language == PopStarGame.Lan.ch ? 220 : 260, 336),
                Font = fontRockoUltraFLF20,
                Color = Color.White,
            };
            UndoLayer.AddChild(coinsLblUndo);

            // When the previous state was ToSaveMe, asks p to refresh its save-me labels before
            // the level target is computed.
            if (variableBank.lastState == GameState.ToSaveMe)
            {
                p.setSaveMeLabelInfo();
            }


            // The level target must exist before any undo, since setUndoParam compares the reduced
            // score against levelScore.
            setLevelScore(variableBank.level);
            base.LoadContent();
        }

        private void SoundButton_Pressed(object sender, TouchEventArgs e)
        {           
            AudioManager.Current.PlaySoundEffect("button_click");
        }

        /// <summary>
        /// Flips the sound flag, copies it to AudioManager so effects follow it, and has p update
        /// its sound button.
        /// </summary>
        private void SoundButton_Released(object sender, TouchEventArgs e)
        {                      
            variableBank.IsPlaySounds = !variableBank.IsPlaySounds;
            AudioManager.Current.IsPlaySounds = variableBank.IsPlaySounds;
            p.setSoundButtonStatus();
        }

        /// <summary>
        /// Runs every frame: advances every board sprite, lets p run its own update, then moves the
        /// dialog through drop-in, shake, wait and slide-out.
        /// </summary>
        public override void Update(TimeSpan elapsedTime, TimeSpan totalTime)
        {
            int cnt = 0;
            bool isUndoScaling = false;        

            #region update state
            // Walks the whole jewels_ grid by its array bounds, skipping empty cells;
            // isUndoScaling records whether any sprite is still playing UndoScale, so control is
            // not handed back mid-animation.
            for (int x_ = jewels_.GetLowerBound(0); x_ <= jewels_.GetUpperBound(0); x_++)
            {
                for (int y_ = jewels_.GetLowerBound(1); y_ <= jewels_.GetUpperBound(1); y_++)
                {
                    #region update state
                    RoundySprite jewel_ = jewels_[x_, y_];
                    if (jewel_ != null)
                    {
                        jewel_.Update(elapsedTime, totalTime, variableBank);
                        if (!isUndoScaling
                            && jewel_.state == RoundyState.UndoScale)
                        {
                            isUndoScaling = true;
                        }
                    }
                    cnt++;
                    #endregion
                }
            }

            p.handleUpdate(elapsedTime, totalTime);
            #endregion

            #region
            


            UndoLayer.Update(elapsedTime, totalTime);

            // Drop-in phase: 3000 - 20·ms²/10^6 is almost exactly 3000 px/s for normal frames; at
            // 16 ms the offset is about 48 px, so the 800-pixel drop takes about 17 frames. OK and
            // Cancel keep their own positions, so they get the same offset.
            if (!variableBank.isOnPosition)
            {
                variableBank.fallingSpeed = 3000f - 20f * elapsedTime.Milliseconds * elapsedTime.Milliseconds / 1000f / 1000f;
                var offset = new Vector2(0, variableBank.fallingSpeed * elapsedTime.Milliseconds / 1000f);
                UndoLayer.Position += offset;
                OkButton.Position += offset;
                CancelButton.Position += offset;

                // Passing y = 0 ends the drop, and holdTime restarts so the shake below runs for
                // its full 500 ms.
                if (UndoLayer.Position.Y > 0)
                {
                    variableBank.isOnPosition = true;
                    variableBank.holdTime = 0;
                }
            }
            else
            {
                // elapsedTime.Milliseconds is only the millisecond component of the TimeSpan, so
                // holdTime sums frame lengths, each under a second.
                variableBank.holdTime += elapsedTime.Milliseconds;
                if (variableBank.holdTime > 500)
                {
                    // After the shake, the dialog leaves only once OK (through setUndoParam
                    // setting IsSaveMeHandled) or Cancel has raised its flag.
                    if (variableBank.IsSaveMeHandled || variableBank.IsCanceled)
                    {
                        // Once the dialog is fully hidden, control returns to Playing only when no
                        // sprite is in UndoScale, so a restored bubble finishes its animation
                        // before the buttons are re-enabled.
                        if (UndoLayer.Position.Y < -800)
                        {
                            if (!isUndoScaling)
                            {
                                variableBank.state = GameState.Playing;
                                variableBank.IsCanceled = false;
                                variableBank.IsSaveMeHandled = false;
                                variableBank.isOnPosition = false;
                                ButtonLayer.Enabled = true;
                                variableBank.isUndoing = false;

                                // undoTimesAll counts undos overall; reaching 1 or 100 unlocks an
                                // achievement once, guarded by achi_undo_1 and achi_undo_100, and
                                // shows it with a 0.2 s scale-in popup.
                                if (variableBank.undoTimesAll == 1)
                                {
                                    if (!variableBank.achi_undo_1 && variableBank.state != GameState.Pause)
                                    {
                                        variableBank.achi_undo_1 = true;
                                        variableBank.achievementType = AchievementScreen.UNDO_1;
                                        Popup(new AchievementScreen { Scale = 0f, Origin = new Vector2(240, 400), Width = 480, Height = 800, Position = new Vector2(240, 400), }, new AEScaleEffect(TimeSpan.FromSeconds(0.2f), 1));
                                    }
                                }
                                else if (variableBank.undoTimesAll == 100
                                    && !variableBank.achi_undo_100
                                    && variableBank.state != GameState.Pause)
                                {
                                    variableBank.achi_undo_100 = true;
                                    variableBank.achievementType = AchievementScreen.UNDO_100;
                                    Popup(new AchievementScreen { Scale = 0f, Origin = new Vector2(240, 400), Width = 480, Height = 800, Position = new Vector2(240, 400), }, new AEScaleEffect(TimeSpan.FromSeconds(0.2f), 1));
                                }
                            }
                        }
                        else
                        {
                            // Slide-out: the mask fades by 0.05 per frame and the layer rises at
                            // about 2000 px/s, e.g. 32 px in a 16 ms frame, until it passes y =
                            // -800.
                            variableBank.maskAlpha -= 0.05f;
                            variableBank.fallingSpeed = -2000f - 20f * elapsedTime.Milliseconds * elapsedTime.Milliseconds / 1000f / 1000f;
                            var offset = new Vector2(0, variableBank.fallingSpeed * elapsedTime.Milliseconds / 1000f);
                            UndoLayer.Position += offset;
                            OkButton.Position += offset;
                            CancelButton.Position += offset;
                        }
                    }
                    else if (UndoLayer.Position != Vector2.Zero)
                    {
                        UndoLayer.Position = Vector2.Zero;
                        OkButton.Position = new Vector2(256, 370);
                        CancelButton.Position = new Vector2(113, 370);
                    }
                }
                else
                {
                    // Shake phase: each frame starts from the resting place and adds
                    // Config.Vector2s[i] weighted by Maths.Bernstein(i, n - 1, t), with t =
                    // holdTime / 500 running from 0 toward 1 over the 500 ms.
                    UndoLayer.Position = Vector2.Zero;
                    OkButton.Position = new Vector2(256, 370);
                    CancelButton.Position = new Vector2(113, 370);

                    for (int i = 0; i < Config.Vector2s.Count; i++)
                    {
                        var shake = Maths.Bernstein(i, Config.Vector2s.Count - 1, variableBank.holdTime / 500f) * Config.Vector2s[i];
                        UndoLayer.Position += shake;
                        OkButton.Position += shake;
                        CancelButton.Position += shake;
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Pressing only plays the click and swaps in the highlighted image; the undo itself
        /// happens on release.
        /// </summary>
        private void OkButton_Pressed(object sender, TouchEventArgs e)
        {
            AudioManager.Current.PlaySoundEffect("button_click");
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/GameScreen/btn_ok_on");
        }

        private void OkButton_Released(object sender, TouchEventArgs e)
        {

            e.Cancel = true; //In order to stop "Popup"
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/GameScreen/btn_ok");

            // There is nothing to undo at step 0, and isUndoing blocks a second tap while one undo
            // is already in progress.
            if (variableBank.steps == 0)
                return;


            if (variableBank.isUndoing)
                return;

            variableBank.isUndoing = true;

            // The price doubles per undo: undoTimes 0, 1, 2, 3 give 10, 20, 40, 80 coins. coinStep
            // is what the last step earned, read before setUndoParam removes it.
            int coinCost = (int)(10 * Math.Pow(2, variableBank.undoTimes));
            int coinStep = variableBank.coinsSteps[variableBank.coinsSteps.Count - 1];

            // With too few coins, release the isUndoing lock, set variableBank.at to Undo and pop
            // up CoinNotEnoughScreen instead of undoing.
            if (coinCost > variableBank.coins)
            {
                variableBank.isUndoing = false;
                variableBank.at = CoinNotEnoughScreen.ActionType.Undo;
                Popup(new CoinNotEnoughScreen(p) { Scale = 0f, Origin = new Vector2(240, 400), Width = 480, Height = 800, Position = new Vector2(240, 400), }, new AEScaleEffect(TimeSpan.FromSeconds(0.2f), 1));
                return;
            }           

            setUndoParam(coinCost, coinStep);
        }      

        /// <summary>
        /// Maps a level to its target score: levels 1 to 9 are listed, then bands add 4000, 3000,
        /// 2000 and 3000 per level, each continuing from the previous band's end, e.g. level 10 is
        /// 24000, 60 is 224000, 100 is 344000 and 130 is 404000. Any level outside 1 to 130 takes
        /// the last formula.
        /// </summary>
        private void setLevelScore(int level)
        {
            if (level == 1)
            {
                levelScore = 1000;
            }
            else if (level == 2)
            {
                levelScore = 3000;
            }
            else if (level == 3)
            {
                levelScore = 6000;
            }
            else if (level == 4)
            {
                levelScore = 8000;
            }
            else if (level == 5)
            {
                levelScore = 10000;
            }
            else if (level == 6)
            {
                levelScore = 13000;
            }
            else if (level == 7)
            {
                levelScore = 15000;
            }
            else if (level == 8)
            {
                levelScore = 17000;
            }
            else if (level == 9)
            {
                levelScore = 20000;
            }
            else if (10 <= level && level <= 60)
            {
                levelScore = 20000 + (level - 9) * 4000;
            }
            else if (61 <= level && level <= 100)
            {
                levelScore = 224000 + (level - 60) * 3000;
            }
            else if (101 <= level && level <= 130)
            {
                levelScore = 344000 + (level - 100) * 2000;
            }
            else
            {
                levelScore = 404000 + (level - 130) * 3000;
            }
        }

        /// <summary>
        /// Undoes the latest recorded step. Each cell's jewSteps list holds one position per step,
        /// entry 0 being where the sprite began. Only lists of length steps + 1, i.e. sprites with
        /// an entry for the current step, are rolled back; all other cells stay null in the new
        /// jewels_ grid.
        /// </summary>
        public void setUndoParam(int coinCost, int coinStep)
        {
            var steps = variableBank.steps - 1;
            jewels_ = new RoundySprite[ROW, COLUMN];

            for (int i = 0; i < ROW; i++)
            {
                for (int j = 0; j < COLUMN; j++)
                {
                    // The history is indexed by j first and then i, the reverse of the loop
                    // nesting here.
                    List<Vector3> steps_ = variableBank.jewSteps[j][i];
                    if (steps_.Count == variableBank.steps + 1)
                    {
                        // lastStep is where the sprite is now and step_ where it was one step
                        // earlier; the sprite is fetched from jewels_bk by its starting cell and
                        // placed in the new grid at step_.
                        var lastStep = steps_[variableBank.steps];
                        var step_ = steps_[steps];
                        var jew = jewels_bk[(int)steps_[0].X, (int)steps_[0].Y];

                        jewels_[(int)step_.X, (int)step_.Y] = jew;

                        // Removing lastStep shortens the list by one, back to steps entries,
                        // matching the step count after decrement.
                        steps_.Remove(lastStep);

                        // (-1, -1) marks a sprite cleared in the undone step: it is put back at
                        // step_ and plays UndoScale, which Update waits for, and tmpCount counts
                        // it.
                        if (lastStep.X == -1
                           && lastStep.Y == -1)
                        {
                            variableBank.tmpCount++;
                            jew.resetCellPosition((int)step_.X, (int)step_.Y);
                            jew.resetStatus();
                            jew.ChangeState(RoundyState.UndoScale);

                            continue;
                        }

                        // A sprite whose cell changed animates back toward step_ with UndoMove;
                        // one that stayed put is only snapped to its cell and reset.
                        if (step_.X != lastStep.X
                            || step_.Y != lastStep.Y)
                        {
                            jew.resetCell((int)step_.X, (int)step_.Y);
                            jew.resetStatus();
                            jew.setMove(new Point((int)step_.X, (int)step_.Y));
                            jew.ChangeState(RoundyState.UndoMove);
                        }
                        else
                        {
                            jew.resetCellPosition((int)step_.X, (int)step_.Y);
                            jew.resetStatus();
                        }
                    }
                }        
              }

            // All three counters rise by one; undoTimes sets the next price and undoTimesAll
            // drives the achievement checks in Update.
            variableBank.undoTimesAll += 1;
            variableBank.undoTimes += 1;
            variableBank.undoTimesLevel += 1;

            variableBank.steps = steps;

            variableBank.coinsSteps.RemoveAt(variableBank.coinsSteps.Count - 1);

            // The undo price is charged first, then the coins earned by the undone step are taken
            // back.
            variableBank.coins -= coinCost;


            variableBank.moneyCost += coinCost;

            int coinAdvance = 0;
            // The clawback stops at zero: with 50 coins, a price of 20 and coinStep 40, coins go
            // 50 → 30 → 0 and the minus effect shows 30.
            if (variableBank.coins >= coinStep)
            {
                variableBank.coins -= coinStep;
                coinAdvance = coinStep;
            }
            else
            {
                coinAdvance = variableBank.coins;
                variableBank.coins = 0;
            }

            if (coinAdvance > 0)
                p.addCoinMinusEffect(coinAdvance);

            // The score, coin and click histories are each popped once so they stay at one entry
            // per step.
            int scoreStep = variableBank.scoreSteps[variableBank.scoreSteps.Count - 1];

            variableBank.scoreSteps.RemoveAt(variableBank.scoreSteps.Count - 1);
            variableBank.clickSteps.RemoveAt(variableBank.clickSteps.Count - 1);

            variableBank.score -= scoreStep;
            variableBank.scoreLevel -= scoreStep;


            // Dropping below levelScore marks the level target as not cleared.
            if (variableBank.score < levelScore)
            {
                variableBank.isTargetCleared = false;
            }

            // IsSaveMeHandled is the flag Update waits for before sliding the dialog away.
            variableBank.IsSaveMeHandled = true;

            // With no steps left, the undo button is disabled and shows its off image.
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

            // The changed VariableBank is stored and saved at once, so the undo persists.
            StateManager.Shared.Set<VariableBank>("variableBank", variableBank);
            StateManager.Shared.Save();
        }

        private void CancelButton_Pressed(object sender, TouchEventArgs e)
        {
            AudioManager.Current.PlaySoundEffect("button_click");
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/GameScreen/btn_cancel_on");
        }
        /// <summary>
        /// e.Cancel is set as in OkButton_Released; IsCanceled alone makes Update close the dialog
        /// without touching the board.
        /// </summary>
        private void CancelButton_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/GameScreen/btn_cancel");
            variableBank.IsCanceled = true;
        }

        /// <summary>
        /// Undo is unavailable at step 0 or while isBomb is set; press and release both check this
        /// so they agree.
        /// </summary>
        private void UndoButton_Pressed(object sender, TouchEventArgs e)
        {
            if (variableBank.steps == 0 || variableBank.isBomb)
                return;
            AudioManager.Current.PlaySoundEffect("button_click");
            (sender as Button).Background = contentManager.Load<Texture2D>(string.Format("Textures\\GameScreen\\{0}\\btn_undo_on", PopStarGame.Current.Language));
        }

        private void UndoButton_Released(object sender, TouchEventArgs e)
        {
            if (variableBank.steps == 0 || variableBank.isBomb)
                return;

            (sender as Button).Background = undo;
            // Disabling ButtonLayer blocks the game buttons until Update re-enables it after the
            // dialog closes; maskAlpha starts at 1 and fades during slide-out.
            ButtonLayer.Enabled = false;

            variableBank.state = GameState.Undo;
            variableBank.maskAlpha = 1.0f;

            setUndoLabelInfo();
        }

        /// <summary>
        /// Fills the dialog with the same 10 × 2^undoTimes price that OkButton_Released will charge
        /// and the current coin total, and resets OK and Cancel to their unpressed images in case
        /// the last close left one highlighted.
        /// </summary>
        public void setUndoLabelInfo()
        {
            var coinStep = variableBank.coinsSteps[variableBank.scoreSteps.Count - 1];

            int price = (int)(10 * Math.Pow(2, variableBank.undoTimes));
            coinsCostLblUndo.Text =  string.Format("{0}", price);
            coinsLblUndo.Text = string.Format("{0}", variableBank.coins);


            CancelButton.Background = contentManager.Load<Texture2D>("Textures\\GameScreen\\btn_cancel");
            OkButton.Background = contentManager.Load<Texture2D>("Textures\\GameScreen\\btn_ok");
        }
    }
}
