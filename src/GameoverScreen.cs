/*
 * Shows the game-over panel for a finished round, records the round's results and animates the
 * panel in and out. LoadContent first does the end-of-game work guarded by
 * variableBank.isDataUploaded: uploads through the play screen, the new-record check, two
 * leaderboard saves and an interstitial ad. It then builds a layer of labels and buttons filled
 * from variableBank. Update drops the layer in from above and wobbles it for 500 ms. After that it
 * either holds the panel, shrinking a new-record stamp if there is one, or slides the panel back
 * up and exits once Restart was released. Draw paints a dim backdrop, the layer, two lines tied to
 * the layer's top and the record particles, which it also advances.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.XNA;
using MelraRel.Android.GameFramework.XNA.Graphics;
using MelraRel.Android.GameFramework.XNA.Ad.Helpers;
using MelraRel.Android.GameFramework.UI;
using MelraRel.Android.GameFramework.UI.Control;
using SystemData;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using MelraRel.Android.GameFramework.XNA.AEHighScore;
using Microsoft.Xna.Framework.GamerServices;

namespace MelraRel.PopStar
{
    /// <summary>
    /// Shows the game over panel with the results of the finished game
    /// </summary>
    public class GameoverScreen : GameScreen
    {
        /// <summary>
        /// Owns every font and texture this screen loads; UnloadContent unloads them all at once.
        /// </summary>
        private ContentManager contentManager;

        private VariableBank variableBank = null;

        /// <summary>
        /// Play screen that opened this panel, used for the end-of-game uploads and to signal a
        /// restart; the parameterless constructor leaves it null.
        /// </summary>
        private GamePlayScreen s;

        /* Fields */
        private Layer GameOverLayer;

        private Label levelLbl;
        private Label bestPopLbl;
        private Label totalScoreLbl;
        private Label highScoreLbl;
        private Label coinsLbl;

        private Button NickNameButton;

        private SpriteFont font;
        private SpriteFont font20;
        /// <summary>
        /// Step counter for the new-record stamp's shrink; it is reset to 0 when the shrink ends.
        /// </summary>
        private int frame = 0;
        private float fallingSpeed = 0;
        /// <summary>
        /// Milliseconds since the layer first passed Y 0. It is compared with 500 (end of the
        /// wobble) and 1000 (the stamp may be drawn).
        /// </summary>
        private float holdTime;
        /// <summary>
        /// False while the layer falls in and again after the restart exit; true while it holds or
        /// slides out.
        /// </summary>
        private bool isOnPosition = false;
        private bool IsRestarted = false;
        /// <summary>
        /// Starting scale of the new-record stamp; Update lowers it by 1.2 per frame until it
        /// settles at 1.
        /// </summary>
        private float scale = 9;
        /// <summary>
        /// Multiplier on the backdrop colour; it is lowered only during the restart slide-out.
        /// </summary>
        private float alpha = 1;
        private bool isnewRecord = false;
        /// <summary>
        /// Name saved with both leaderboard entries and shown on NickNameButton. Only keyboard
        /// input that passes the filter in NickNameButton_Released replaces it.
        /// </summary>
        private string inputNickName = "";
        private string input = "";

        private Texture2D newrecord;
        private Texture2D bk;

        /// <summary>
        /// Screen position of the new-record stamp, set in Update and read in Draw.
        /// </summary>
        private Vector2 Pos;

        /// <summary>
        /// Effect list for the record particles; it is assigned only when a new record is found,
        /// and only that case spawns particles.
        /// </summary>
        SystemData.EffectList el;

        private int waitTime = 0;

        private int highestScore = 0;

        public GameoverScreen()
        {
            Name = "GameoverScreen";
        }

        /// <summary>
        /// Keeps the play screen that LoadContent and the restart handler call into.
        /// </summary>
        public GameoverScreen(GamePlayScreen s)
        {
            Name = "GameoverScreen";
            Orientation = DisplayOrientation.PortraitDown;
            this.s = s;
        }

        protected override void LoadContent()
        {
            // Clears the shared continueGame flag whenever it is set.
            if (StateManager.Shared.Get<bool>("continueGame"))
            {
                StateManager.Shared.Set("continueGame", false);
            }
            variableBank = PopStarGame.Current.variableBank;
            contentManager = new ContentManager(PopStarGame.Current.Services, "Content");

            this.BackKeyPressed += new EventHandler<System.ComponentModel.CancelEventArgs>(GameOverScreen_BackKeyPressed);
            font = contentManager.Load<SpriteFont>(PopStarGame.Current.Language == PopStarGame.Lan.ch ? "Fonts\\Huakang30" : "Fonts\\RockoUltraFLF30");
            font20 = contentManager.Load<SpriteFont>(PopStarGame.Current.Language == PopStarGame.Lan.ch ? "Fonts\\Huakang20" : "Fonts\\RockoUltraFLF20");
            newrecord = contentManager.Load<Texture2D>(string.Format("Textures\\GameOver\\{0}\\newrecord", PopStarGame.Current.Language));
            // The block runs only while the flag is unset, and the flag is set first. A repeated
            // LoadContent for the same game therefore skips the uploads, the sound, the
            // gameoverCount increment and the saves.
            if (!variableBank.isDataUploaded)
            {
                variableBank.isDataUploaded = true;
                s.levelFlurry();
                s.uploadData();
                AudioManager.Current.PlaySoundEffect("gameover");
                s.handleMaxLevel();
                variableBank.gameoverCount++;
                try
                {
                    // The stored best is read before this game's score is saved, so the comparison
                    // is against earlier games only. Example: a stored best of 3200 and a score of
                    // 3500 give a new record. A score of 3000 keeps 3200 in highestScore.
                    int max = 0;
                    GameData highest = Leaderboard.Current.GetHighest(variableBank.GameMode);
                    if (highest != null)
                    {
                        max = (int)highest.Score;
                        variableBank.highestScore = max;
                        if (max < variableBank.score)//新纪录
                        {
                            isnewRecord = true;
                        }
                    }
                    else//空列表直接show出来
                    {
                        isnewRecord = true;
                    }
                    // Both record cases, beating the best or an empty list, make this game's score
                    // the highest score. They also fetch the shared effect list that the stamp
                    // particles need.
                    if (isnewRecord)
                    {
                        variableBank.highestScore = variableBank.score;
                        el = PopStarGame.Current.el;
                    }
                    // Two entries are saved with the same nickname: the score under GameModes[0]
                    // and the reached level under GameModes[1]. Any exception in this block is
                    // swallowed, so the panel still builds, but the saves after the failing call
                    // do not happen.
                    GameData scoreData = new GameData();
                    scoreData.Score = variableBank.score;
                    scoreData.Mode = PopStarGame.Current.GameModes[0];
                    string nickName = Leaderboard.Current.GetLatestNickname(variableBank.GameMode);
                    // Uses the nickname stored by an earlier edit, or Player1 when none was
                    // stored.
                    if (StateManager.Shared.Contains("Nickname"))
                    {
                        inputNickName = StateManager.Shared.Get<string>("Nickname");
                    }
                    else
                    {
                        inputNickName = "Player1";
                    }
                    scoreData.Nickname = inputNickName;
                    Leaderboard.Current.Save(scoreData);

                    GameData levelData = new GameData();
                    levelData.Score = variableBank.level;
                    levelData.Mode = PopStarGame.Current.GameModes[1];
                    levelData.Nickname = inputNickName;
                    Leaderboard.Current.Save(levelData);
                }
                catch { }
                //              引导打开插屏
                if (!(Microsoft.Xna.Framework.Game.Activity as BubbleActivity).isIsAdShown)
                {
                    // The interstitial is tried only while the activity's isIsAdShown flag is
                    // false. One is requested if none is ready, and a ready one is shown with the
                    // flag set.
                    if (!AdmobHelper.IsAdIsReady())
                    {
                        BubbleActivity.createinterstitialad();
                    }
                    Random r = new Random();
                    if (r.Next(10) < 11)
                    {
                        if (AdmobHelper.IsAdIsReady())
                        {
                            (Microsoft.Xna.Framework.Game.Activity as BubbleActivity).isIsAdShown = true;
                            AdmobHelper.showIsAd();
                        }
                        else
                        {
                            waitTime = 1;
                        }
                    }
                }
            }

            // Full-screen 480x800 black backdrop at alpha 200. It is built here rather than
            // through contentManager, so UnloadContent disposes it separately.
            bk = new Color(0, 0, 0, 200).ToTexture2D((Context as AEGame).GraphicsDevice, 480, 800);
            // The panel starts 1200 px above the screen and Update brings it down to Y 0; its size
            // matches the backdrop.
            GameOverLayer = new Layer
            {
                Name = "GameOverLayer",
                Position = new Vector2(0, -1200),
                Width = 480,
                Height = 800,
                ZIndex = 1,
            };
            AddLayer(GameOverLayer);

            GameOverLayer.AddChild(new Label
            {
                Background = contentManager.Load<Texture2D>(string.Format("Textures\\GameOver\\{0}\\by_gameover", PopStarGame.Current.Language)),
                Position = new Vector2(41,73),
            });

            // The coins label is created here but joins the layer later, together with the other
            // value labels.
            coinsLbl = new Label
            {
                Alignment = AlignmentType.Right,
                Position = new Vector2(178, 276),
                Font = font20,
                Color = new Color(0xFF, 0xd5, 0x00),
            };
            GameOverLayer.AddChild(new Label
            {
                Alignment = AlignmentType.Right,
                Position = new Vector2(84, 316),//316
                Font = font20,
                Color = new Color(0xFF, 0xbf, 0x25),
                Text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "关卡" : "level",
            });
            levelLbl = new Label
            {
                Alignment = AlignmentType.Right,
                Position = new Vector2(250, 317),//317
                Font = font20,
                Color = Color.White,
            };
            GameOverLayer.AddChild(new Label
            {
                Alignment = AlignmentType.Right,
                Position = new Vector2(84, 360),
                Font = font20,
                Color = new Color(0xFF, 0xbf, 0x25),
                Text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "最多消除" : "Best Pop",
            });
            bestPopLbl = new Label
            {
                Alignment = AlignmentType.Right,
                Position = new Vector2(250, 363),
                Font = font20,
                Color = Color.White,
            };
            GameOverLayer.AddChild(new Label
            {
                Alignment = AlignmentType.Right,
                Position = new Vector2(84, 404),
                Font = font20,
                Color = new Color(0xFF, 0xbf, 0x25),
                Text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "总得分" : "Total Score",
            });
            totalScoreLbl = new Label
            {
                Alignment = AlignmentType.Right,
                Position = new Vector2(250, 406),
                Font = font20,
                Color = Color.White,
            };
            GameOverLayer.AddChild(new Label
            {
                Alignment = AlignmentType.Right,
                Position = new Vector2(84, 447),
                Font = font20,
                Color = new Color(0xFF, 0xbf, 0x25),
                Text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "最高得分" : "Best Score",
            });
            highScoreLbl = new Label
            {
                Alignment = AlignmentType.Right,
                Position = new Vector2(250, 450),
                Font = font20,
                Color = Color.White,
            };

            // The value labels created above are attached here; their text is filled in at the end
            // of LoadContent.
            GameOverLayer.AddChild(levelLbl);
            GameOverLayer.AddChild(bestPopLbl);
            GameOverLayer.AddChild(totalScoreLbl);
            GameOverLayer.AddChild(highScoreLbl);
            GameOverLayer.AddChild(coinsLbl);

            // The nickname is a tappable button whose 220x40 click rectangle opens the on-screen
            // keyboard.
            NickNameButton = new Button();
            NickNameButton.Font = contentManager.Load<SpriteFont>("Fonts\\RockoUltraFLF25");
            NickNameButton.Color = Microsoft.Xna.Framework.Color.White;
            NickNameButton.Alignment = AlignmentType.Right;
            NickNameButton.Position = new Vector2(130, 491);
            NickNameButton.Width = 200;
            NickNameButton.ClickBounds = new Rectangle(130, 491, 220, 40);
            NickNameButton.Released += new EventHandler<TouchEventArgs>(NickNameButton_Released);
            GameOverLayer.AddChild(NickNameButton);

            Button BuyCoinsButton = new Button();
            BuyCoinsButton.Background = contentManager.Load<Texture2D>("Textures\\GameOver\\btn_buy");
            BuyCoinsButton.Position = new Vector2(299, 253);
            BuyCoinsButton.ClickBounds = new Rectangle(299, 253, 82, 82);
            BuyCoinsButton.Pressed += new EventHandler<TouchEventArgs>(BuyCoinsButton_Pressed);
            BuyCoinsButton.Released += new EventHandler<TouchEventArgs>(BuyCoinsButton_Released);
            GameOverLayer.AddChild(BuyCoinsButton);

            Button RestartNowButton = new Button();
            RestartNowButton.Background = contentManager.Load<Texture2D>("Textures\\GameOver\\btn_newgame");
            RestartNowButton.Position = new Vector2(299, 552);
            RestartNowButton.ClickBounds = new Rectangle(299, 552, 120, 117);
            RestartNowButton.Pressed += new EventHandler<TouchEventArgs>(RestartNowButton_Pressed);
            RestartNowButton.Released += new EventHandler<TouchEventArgs>(RestartNowButton_Released);
            GameOverLayer.AddChild(RestartNowButton);

            Button MenuButton = new Button();
            MenuButton.Background = contentManager.Load<Texture2D>("Textures\\GameOver\\btn_menu");
            MenuButton.Position = new Vector2(61, 552);
            MenuButton.ClickBounds = new Rectangle(61, 552, 120, 117);
            MenuButton.Pressed += new EventHandler<TouchEventArgs>(MenuButton_Pressed);
            MenuButton.Released += new EventHandler<TouchEventArgs>(MenuButton_Released);
            GameOverLayer.AddChild(MenuButton);

            Button HighscoreButton = new Button();
            HighscoreButton.Background = contentManager.Load<Texture2D>("Textures\\GameOver\\btn_submit");
            HighscoreButton.Position = new Vector2(182, 552);
            HighscoreButton.ClickBounds = new Rectangle(182, 552, 120, 117);
            HighscoreButton.Pressed += new EventHandler<TouchEventArgs>(HighscoreButton_Pressed);
            HighscoreButton.Released += new EventHandler<TouchEventArgs>(HighscoreButton_Released);
            GameOverLayer.AddChild(HighscoreButton);

            // Values reflect variableBank after the end-of-game block. The best-score label shows
            // the stored best, or this game's score on a new record.
            levelLbl.Text = variableBank.level.ToString();
            bestPopLbl.Text = variableBank.bestPop.ToString();
            totalScoreLbl.Text = variableBank.score.ToString();
            highScoreLbl.Text = variableBank.highestScore.ToString();
            coinsLbl.Text = variableBank.coins.ToString();
            NickNameButton.Text = inputNickName;

            base.LoadContent();
        }

        /// <summary>
        /// Back goes to the menu; setting Cancel stops the default back-key handling.
        /// </summary>
        private void GameOverScreen_BackKeyPressed(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Navigate(new MenuScreen());
            e.Cancel = true;
        }

        public override void UnloadContent()
        {
            // Unloading contentManager frees every asset it loaded, including the pressed-state
            // button textures loaded by the handlers.
            contentManager.Unload();
            bk.Dispose();
            base.UnloadContent();
        }

        /// <summary>
        /// Three phases, keyed on isOnPosition and holdTime: falling in, a 500 ms wobble, then
        /// holding or, after a restart, sliding out.
        /// </summary>
        public override void Update(TimeSpan elapsedTime, TimeSpan totalTime)
        {
            base.Update(elapsedTime, totalTime);

            if (!isOnPosition)
            {
                // Speed stays near 3000 px/s because the squared term is tiny;
                // elapsedTime.Milliseconds is the millisecond component of the frame time. At 16
                // ms the speed is 3000 - 20*16*16/1e6 ≈ 2999.99 px/s, so the offset is about 48 px
                // and the 1200 px drop takes about 25 frames.
                fallingSpeed = 3000 - 20f * elapsedTime.Milliseconds * elapsedTime.Milliseconds / 1000 / 1000;
                Vector2 offset = new Vector2(0, (fallingSpeed * elapsedTime.Milliseconds / 1000));
                GameOverLayer.Position += offset;
                // Landing is detected on the first frame past Y 0, which can overshoot by up to
                // one frame's offset. The wobble phase then rebuilds the position from zero.
                if (GameOverLayer.Position.Y > 0)
                {
                    isOnPosition = true;
                    holdTime = 0;
                }
            }
            else
            {
                holdTime += elapsedTime.Milliseconds;
                // After 500 ms the panel either holds in place or, once Restart was released,
                // leaves.
                if (holdTime > 500)
                {
                    if (IsRestarted)
                    {
                        // The backdrop fades by 0.05 per frame while the panel rises at about 2000
                        // px/s, roughly 32 px per 16 ms frame.
                        alpha -= 0.05f;
                        fallingSpeed = -2000 - 20f * elapsedTime.Milliseconds * elapsedTime.Milliseconds / 1000 / 1000;
                        Vector2 offset = new Vector2(0, (fallingSpeed * elapsedTime.Milliseconds / 1000));
                        GameOverLayer.Position += offset;
                        // Once the panel is fully above the screen, the game state becomes
                        // LevelClear, level and score are zeroed, both flags reset and the screen
                        // exits.
                        if (GameOverLayer.Position.Y < -800)
                        {
                            variableBank.state = GameState.LevelClear;

                            isOnPosition = false;
                            variableBank.level = 0;
                            variableBank.score = 0;
                            IsRestarted = false;
                            ExitScreen();
                        }
                    }
                    else
                    {
                        // Snaps the panel to rest in case the last wobble frame left it offset.
                        if (GameOverLayer.Position != Vector2.Zero)
                            GameOverLayer.Position = Vector2.Zero;
                        if (isnewRecord)
                        {
                            // Scale goes 9, 7.8, 6.6, 5.4, 4.2, 3.0, 1.8, 0.6 over seven frames,
                            // while Pos moves 27.6 px right and 10.8 px down per frame from (240,
                            // 400). The 0.6 step, at frame 6 and Pos (405.6, 464.8), plays the
                            // sound and spawns particles. The next frame snaps Pos to (378, 454)
                            // and scale to 1, and every later frame returns here.
                            if (scale <= 1)
                            {
                                Pos = new Vector2(240 + 138, 400 + 54);
                                scale = 1;
                                frame = 0;
                                return;
                            }
                            scale -= 1.2f;
                            Pos = new Vector2(240 + 27.6f * frame, 400 + 10.8f * frame);
                            if (scale <= 1)
                            {
                                AudioManager.Current.PlaySoundEffect("candy");
                                // Five particle systems burst at the stamp's position. They go
                                // into the shared Config.psList, which Draw advances and prunes.
                                for (int i = 0; i < 5; i++)
                                {
                                    ParticleSystem ps = new ParticleSystem(contentManager, 1, el.BulletEffectList[2], "explosions\\yellow");
                                    ps.AddParticles(Pos);
                                    Config.psList.Add(ps);
                                }
                            }
                            frame++;
                        }
                    }

                }
                else
                {
                    // For the first 500 ms after landing, the position is rebuilt each frame as a
                    // sum. Each Config.Vector2s point is weighted by Maths.Bernstein(i, count-1,
                    // t), where t = holdTime/500 runs up to 1.
                    GameOverLayer.Position = new Vector2(0, 0);
                    for (int i = 0; i < Config.Vector2s.Count; i++)
                    {
                        float time = holdTime / 500;
                        Vector2 offset = (Maths.Bernstein(i, Config.Vector2s.Count - 1, time) * Config.Vector2s[i]);
                        GameOverLayer.Position += offset;
                    }
                }
            }

        }

        public override void Draw(AESpriteBatch spriteBatch, TimeSpan elapsedTime, TimeSpan totalTime)
        {
            spriteBatch.Begin();
            // The backdrop is drawn before base.Draw so the layers appear over it; alpha fades it
            // during the restart.
            spriteBatch.Draw(bk, new Vector2(0, 0), Color.White * alpha);
            spriteBatch.End();
            base.Draw(spriteBatch, elapsedTime, totalTime);
            spriteBatch.Begin();
            // Two 2 px white lines at x 73 and x 399 run from above the screen top to 91 px below
            // the layer's top, so they follow the panel as it moves.
            MelraRel.Android.GameFramework.XNA.Graphics.Graphic2D.Line.DrawLine(spriteBatch, MelraRel.Android.GameFramework.XNA.Graphics.Graphic2D.BrushType.Normal, Color.White, 2, new Vector2(73, GameOverLayer.Position.Y + 91), new Vector2(73, -1));
            MelraRel.Android.GameFramework.XNA.Graphics.Graphic2D.Line.DrawLine(spriteBatch, MelraRel.Android.GameFramework.XNA.Graphics.Graphic2D.BrushType.Normal, Color.White, 2, new Vector2(399, GameOverLayer.Position.Y + 91), new Vector2(399, -1));
            if (isnewRecord)
            {
                // Loops backward so removing a finished system does not skip the next one. Each
                // system's Update runs here in Draw, and a false result removes it.
                for (int i = Config.psList.Count - 1; i >= 0; i--)
                {
                    ParticleSystem ps = Config.psList[i];
                    ps.Draw(spriteBatch);
                    if (!ps.Update(elapsedTime))
                    {
                        Config.psList.Remove(ps);
                    }
                }

                // The stamp is drawn only after 1000 ms of hold with the panel at rest, around
                // origin (34, 41) and at the current scale.
                if (holdTime > 1000 && GameOverLayer.Position == Vector2.Zero)
                {
                    spriteBatch.Draw(newrecord, Pos, null, Color.White, 0, new Vector2(34, 41), scale, SpriteEffects.None, 0);
                }
            }
            spriteBatch.End();
        }

        /// <summary>
        /// Each Pressed/Released pair swaps the button's texture to its "_on" version and back
        /// again.
        /// </summary>
        private void BuyCoinsButton_Pressed(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures\\GameOver\\btn_buy_on");
            AudioManager.Current.PlaySoundEffect("button_click");
        }

        private void BuyCoinsButton_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures\\GameOver\\btn_buy");
            // Opens the purchase screen as a popup over this one.
            Popup(new IAPPaymentScreen());
        }


        private void Share_Pressed(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/GameOver/btn_photo_on");
        }


        private void Share_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/GameOver/btn_photo");
            PrintScreenHelper.Current.StartPrintScreen(this, sender as Button);
            variableBank.screenShare = Name;
            variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "AE Roundy POP,简单又好玩，快来跟我一起玩吧！" : "AE Roundy POP,simple but funny , let’s play together!";
            PrintScreenHelper.Current.setText(variableBank.titleForShare);

        }

        private void NickNameButton_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            // Returns while the system keyboard is already up, so only one input dialog is open at
            // a time.
            if (Guide.IsVisible)
            {
                return;
            }

            try
            {
                var player = PlayerIndex.One;
                var title = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "朗迪爆爆" : "AE Roundy POP";
                var description = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "输入您的名字" : "Please input your name";
                var defaultText = inputNickName;
                // Runs when the keyboard closes; a null message means no text came back, and the
                // current name is kept.
                AsyncCallback callback = (result) =>
                {
                    var message = Guide.EndShowKeyboardInput(result);

                    if (message != null)
                    {
                        message = message.Trim();
                        // Accepts only ASCII letters, digits, whitespace and _ - @ # $ % & . *,
                        // with at least one character. Example: "Ann_2" is accepted, while "Ann!"
                        // or text that is empty after trimming is rejected, keeping the old name.
                        Regex regex = new Regex("^[a-z0-9A-Z\\s_\\-\\@\\#\\$\\%\\&\\.\\*]+$");
                        if (regex.IsMatch(message))
                        {
                            // Drops trailing characters until the text is at most 200 px wide in
                            // font, matching the button width.
                            while (font.MeasureString(message).X > 200)
                            {
                                message = message.Remove(message.Length - 1);
                            }
                            inputNickName = message;
                        }
                    }

                    // Even for rejected or empty input, the current name is stored and saved, with
                    // save errors ignored. It is also written into the latest leaderboard entry
                    // for variableBank.GameMode and shown on the button.
                    StateManager.Shared.Set("Nickname", inputNickName);
                    try
                    {
                        StateManager.Shared.Save();
                    }
                    catch (Exception)
                    {
                    }
                    GameData g = Leaderboard.Current.GetLatest(variableBank.GameMode);
                    g.Nickname = inputNickName;
                    Leaderboard.Current.Update(g);
                    NickNameButton.Text = inputNickName;
                };
                // Prompts in the current language, prefilled with the current name.
                Guide.BeginShowKeyboardInput(player, title, description, defaultText, callback, null);
            }
            catch
            {

            }

        }


        private void RestartNowButton_Pressed(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures\\GameOver\\btn_newgame_on");
        }

        private void RestartNowButton_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures\\GameOver\\btn_newgame");
            // IsRestarted makes Update slide the panel out after the hold, and setRestartStatus
            // informs the play screen.
            IsRestarted = true;
            AudioManager.Current.PlaySoundEffect("button_click");
            s.setRestartStatus();
        }

        private void MenuButton_Pressed(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures\\GameOver\\btn_menu_on");
        }

        private void MenuButton_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures\\GameOver\\btn_menu");
            AudioManager.Current.PlaySoundEffect("button_click");
            // Leaves for the menu straight away, without the slide-out animation.
            Navigate(new MenuScreen());
        }

        private void HighscoreButton_Pressed(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures\\GameOver\\btn_submit_on");
        }

        private void HighscoreButton_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            AudioManager.Current.PlaySoundEffect("button_click");
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures\\GameOver\\btn_submit");
            // Opens the level high-score list with the shared highscore font, in portrait-down
            // orientation.
            HighScoreScreen highscore = new HighScoreScreen
                    {
                        HSModeFont = Get<SpriteFont>("Shared", "highscoreFont"),
                        Name = "highscoreScreen",
                        Orientation = DisplayOrientation.PortraitDown,
                    };

            highscore.highScoreListType = HighScoreListType.Level;
            highscore.SubmitBtn_Released += new EventHandler<TouchEventArgs>(highscoreScreen_SubmitBtn_Released);
            // Back from the high-score screen goes to the menu, not back to this panel.
            highscore.BackKeyPressed += (object s, System.ComponentModel.CancelEventArgs cancelEventArgs) => { (s as GameScreen).Navigate(new MenuScreen()); };
            Navigate(highscore);
        }

        void highscoreScreen_SubmitBtn_Released(object sender, TouchEventArgs e)
        {
            // Two submissions are made: the stored highest score under the current mode's name,
            // and the level under GameModes[1]'s name. Only a successful first submission calls
            // SubmitScoreSuccess on the sending screen; errors on either one are ignored.
            Leaderboard.Current.SubmitScore(PopStarGame.Current.CurrentGameMode.ModeName, PopStarGame.Current.variableBank.highestScore, (gsr) =>
            {
                if (gsr.Error != null)
                    return;

                (sender as HighScoreScreen).SubmitScoreSuccess();

                return;
            });
            Leaderboard.Current.SubmitScore(PopStarGame.Current.GameModes[1].ModeName, PopStarGame.Current.variableBank.level, (gsr) =>
            {
                if (gsr.Error != null)
                    return;
            });
        }
    }
}
