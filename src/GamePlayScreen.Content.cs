/*
 * Prepares the play screen when it is shown and handles its top and bottom buttons. LoadContent
 * runs from GameScreen.Show after Initialize. It loads fonts and textures, builds a button layer
 * and two dialog layers (save-me and undo) parked off screen, then continues, restores or starts a
 * game from the shared variableBank and sets the undo button and button layer to match that state.
 * UnloadContent removes the long-lived event handlers and frees the screen's own content. The
 * button handlers and setBompParam change bomb mode, the undo button and the step counters in
 * variableBank together.
 */
namespace MelraRel.PopStar
{
    using System.Collections.Generic;
    using MelraRel.Android.GameFramework.UI.Control;
    using MelraRel.Android.GameFramework.UI;
    using Microsoft.Xna.Framework.Input.Touch;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;

    using MelraRel.Android.GameFramework;

    public partial class GamePlayScreen : GameScreen
    {
        /// <summary>
        /// Runs once per Show, after Initialize; it needs Context already set, because Get and the
        /// ToTexture2D calls cast Context to AEGame.
        /// </summary>
        protected override void LoadContent()
        {
            // GetParameter uses First and throws when the name is absent, so the check guards it;
            // without the parameter isContinue keeps its previous value.
            if (HasParameter("isContinue"))
            {
                this.isContinue = GetParameter<bool>("isContinue");
            }
            AudioManager.Current.PlayBackgroundSong();
            global::Android.OS.Vibrator vibrator = (global::Android.OS.Vibrator)((global::Android.Content.Context)Microsoft.Xna.Framework.Game.Activity).GetSystemService(global::Android.Content.Context.VibratorService);

            // Pressed fires only for a touch down that no layer's control took, so board taps
            // reach GamePlayScreen_Pressed only after the buttons have had their chance.
            BackKeyPressed += GamePlayScreen_BackKeyPressed;
            this.Pressed += GamePlayScreen_Pressed;
            // GameCenterManager.Current outlives this screen, so this subscription is removed in
            // UnloadContent; otherwise the manager would keep calling into, and holding, a
            // discarded screen.
            global::MelraRel.Android.GameFramework.XNA.GameCenter.GameCenterManager.Current.LoginSucceed += Current_LoginSucceed;

            // A screen-owned ContentManager rooted at "Content": everything loaded through it is
            // freed together by contentManager.Unload in UnloadContent, while textures fetched
            // with Get stay in the game-wide store.
            contentManager = new ContentManager(PopStarGame.Current.Services, "Content");

            // The RockoUltraFLF fields always hold the Latin fonts whatever the language; they are
            // used below for numbers such as coin costs.
            fontRockoUltraFLF16 = this.contentManager.Load<SpriteFont>(@"Fonts\RockoUltraFLF16");
            fontRockoUltraFLF20 = this.contentManager.Load<SpriteFont>(@"Fonts\RockoUltraFLF20");
            fontRockoUltraFLF25 = this.contentManager.Load<SpriteFont>(@"Fonts\RockoUltraFLF25");
            fontRockoUltraFLF30 = this.contentManager.Load<SpriteFont>(@"Fonts\RockoUltraFLF30");
            font35 = this.contentManager.Load<SpriteFont>(@"Fonts\RockoUltraFLF35");
            font55 = this.contentManager.Load<SpriteFont>(@"Fonts\RockoUltraFLF55");
            font68 = this.contentManager.Load<SpriteFont>(@"Fonts\RockoUltraFLF68");

            // The font16 to font30 set follows the language: Chinese gets the Huakang fonts, any
            // other language the same Rocko sizes loaded above, which ContentManager returns from
            // its cache for an asset name already loaded.
            if (PopStarGame.Current.Language != PopStarGame.Lan.ch)
            {
                font16 = this.contentManager.Load<SpriteFont>(@"Fonts\RockoUltraFLF16");
                font20 = this.contentManager.Load<SpriteFont>(@"Fonts\RockoUltraFLF20");
                font25 = this.contentManager.Load<SpriteFont>(@"Fonts\RockoUltraFLF25");
                font25S = this.contentManager.Load<SpriteFont>(@"Fonts\RockoUltraFLF25S");
                font30 = this.contentManager.Load<SpriteFont>(@"Fonts\RockoUltraFLF30");
            }
            else
            {
                font16 = this.contentManager.Load<SpriteFont>(@"Fonts\Huakang16");
                font20 = this.contentManager.Load<SpriteFont>(@"Fonts\Huakang20");
                font25 = this.contentManager.Load<SpriteFont>(@"Fonts\Huakang25");
                font25S = this.contentManager.Load<SpriteFont>(@"Fonts\Huakang25S");
                font30 = this.contentManager.Load<SpriteFont>(@"Fonts\Huakang30");
            }

            el = PopStarGame.Current.el;

            // Textures from the game-wide store under group "Game"; they must have been loaded
            // with LoadSync before this screen is shown, and they are not unloaded here.
            this.kuan = this.Get<Texture2D>("Game", "kuang");
            this.coinStar = this.Get<Texture2D>("Game", "levelup_star");
            this.levelClearMark = this.Get<Texture2D>("Game", "levelclear");
            // Centre origins let these sprites scale and rotate about their middle; integer
            // division drops half a pixel on odd sizes, so a 121×81 texture gets (60, 40).
            this.levelClearMarkOrigin = new Vector2((this.levelClearMark.Width / 2), this.levelClearMark.Height / 2);
            this.guang = this.Get<Texture2D>("Game", "guang");

            this.coinTexture = this.Get<Texture2D>("Game", "goldcoin");

            this.starBig = this.Get<Texture2D>("Game", "star1");
            this.starSmall = this.Get<Texture2D>("Game", "star2");

            this.starBigOrigin = new Vector2((this.starBig.Width / 2), this.starBig.Height / 2);
            this.starSmallOrigin = new Vector2((this.starSmall.Width / 2), this.starSmall.Height / 2);

            this.nice = this.Get<Texture2D>("Game", "nice");
            this.niceLight = this.Get<Texture2D>("Game", "nice_light");
            this.niceOrigin = new Vector2((this.nice.Width / 2), this.nice.Height / 2);

            this.perfect = this.Get<Texture2D>("Game", "perfect1");
            this.perfectLight = this.Get<Texture2D>("Game", "perfect2");
            this.lightMask = this.Get<Texture2D>("Game", "mask_squar");
            this.perfectOrigin = new Vector2((this.perfect.Width / 2), this.perfect.Height / 2);

            // A solid white full-screen texture made at run time; contentManager does not own it,
            // so UnloadContent disposes it separately.
            lightBg = Color.White.ToTexture2D((this.Context as AEGame).GraphicsDevice, 480, 800);

            this.ohmygod = this.Get<Texture2D>("Game", "ohmygod");
            this.ohmygodOrigin = new Vector2((this.ohmygod.Width / 2), this.ohmygod.Height / 2);

            this.rondyElectricity = this.Get<Texture2D>("Game", "rondy_electricity");
            this.rondyElectricity2 = this.Get<Texture2D>("Game", "rondy_electricity2");

            this.impossible = this.Get<Texture2D>("Game", "impossible");
            this.impossibleLight = this.Get<Texture2D>("Game", "impossible2");
            this.impossibleOrigin = new Vector2((this.impossible.Width / 2), this.impossible.Height / 2);

            this.rondySurprise = this.Get<Texture2D>("Game", "rondy_surprise");

            this.excllent = this.Get<Texture2D>("Game", "excllent");
            this.excllentLight = this.Get<Texture2D>("Game", "excllent2");

            this.rotate = this.Get<Texture2D>("Game", "rotate");
            this.rotateOrigin = new Vector2((this.rotate.Width / 2), this.rotate.Height / 2);

            this.hdScale = this.Get<Texture2D>("Game", "hd_scale");
            this.hdScroll = this.Get<Texture2D>("Game", "hd_scroll");
            this.undo = this.Get<Texture2D>("Game", "btn_undo");
            this.undoOff = this.Get<Texture2D>("Game", "btn_undo_off");
            this.hdRotateOrigin = new Vector2((this.hdScroll.Width / 2), this.hdScroll.Height / 2);

            // Black at alpha 200 of 255 over the whole 480×800 screen, a dimming overlay, also
            // disposed in UnloadContent.
            maskBg = new Color(0, 0, 0, 200).ToTexture2D((this.Context as AEGame).GraphicsDevice, 480, 800);

            // One flag per board cell, ROW by COLUMN.
            jewelsCheck = new bool[ROW, COLUMN];
            lightSprite = new MarkSprite[2, 10];
            coinFallingList = new List<CoinFallingSprite>();
            coinDisappearingList = new List<CoinDisappearSprite>();

            // variableBank belongs to the game and not to this screen, so board, score and state
            // survive leaving the screen; the continue and restore paths below rebuild from it.
            this.variableBank = PopStarGame.Current.variableBank;
            this.variableBank.GameMode = PopStarGame.Current.GameModes[0];

            // Resets the column-shift bookkeeping to a full board of COLUMN columns before any of
            // the start paths below runs.
            variableBank.moveColumnCount = 0;
            variableBank.tmpColumn = COLUMN;
            this.isTargetScoreHandle = false;

            fallControl = new TimeControl();
            fallControl.setControlTime(0.1f);

            // ZIndex 3 puts this layer under the ZIndex 4 dialogs; HandleInput walks layers from
            // the highest ZIndex down, so it gets a touch only after higher layers pass on it.
            ButtonLayer = new Layer();
            ButtonLayer.Name = "ButtonLayer";
            ButtonLayer.ZIndex = 3;
            AddLayer(this.ButtonLayer);


            // Added first so the full background sits behind every button added after it.
            ButtonLayer.AddChild(new Label { Background = contentManager.Load<Texture2D>(@"Textures\GameScreen\bg_beijing") });

            //顶部菜单
            SoundButton = new Button();
            // No Background is set here; setSoundButtonStatus below picks the on or off texture.
            // ClickBounds (405,13,70,70) starts 10 pixels left of and above Position.
            this.SoundButton.Position = new Vector2(415, 23);
            this.SoundButton.ClickBounds = new Rectangle(405, 13, 70, 70);

            this.SoundButton.Pressed += SoundButton_Pressed;
            this.SoundButton.Released += SoundButton_Released;
            ButtonLayer.AddChild(SoundButton);

            setSoundButtonStatus();

            var ShopButton = new Button();
            ShopButton.Background = contentManager.Load<Texture2D>(@"Textures\GameScreen\btn_cion");
            ShopButton.Position = new Vector2(173, 639);

            ShopButton.Pressed += ShopButton_Pressed;
            ShopButton.Released += ShopButton_Released;
            ButtonLayer.AddChild(ShopButton);

            // Centred on its texture: Position (5 + w/2, 16 + h/2) puts the top-left corner at (5,
            // 16) while letting it scale about its middle. The texture path includes the language
            // folder.
            var levelButton = new ButtonL();
            var levelBg = contentManager.Load<Texture2D>(@"Textures\GameScreen\" + PopStarGame.Current.Language + @"\btn_level");
            levelButton.Background = levelBg;
            levelButton.Origin = new Vector2(levelBg.Width / 2, levelBg.Height / 2);
            levelButton.Position = new Vector2(5 + levelBg.Width / 2, 16 + levelBg.Height / 2);

            levelButton.Pressed += LevelButton_Pressed;
            levelButton.Released += LevelButton_Released;
            ButtonLayer.AddChild(levelButton);

            //底部菜单
            this.UndoButton = new Button();
            this.UndoButton.Position = new Vector2(384, 636);

            this.UndoButton.Pressed += UndoButton_Pressed;
            this.UndoButton.Released += UndoButton_Released;
            ButtonLayer.AddChild(this.UndoButton);


            // The texture reflects bomb mode carried over in variableBank, so a restored game with
            // bomb mode on shows the lit button.
            BompButton = new Button();
            if (variableBank.isBomb)
            {
                BompButton.Background = contentManager.Load<Texture2D>(@"Textures\GameScreen\btn_bomb_on");
            }
            else
            {
                BompButton.Background = contentManager.Load<Texture2D>(@"Textures\GameScreen\btn_bomb");
            }
            BompButton.Position = new Vector2(289, 642);

            BompButton.Released += BompButton_Released;
            ButtonLayer.AddChild(BompButton);

            // Save-me dialog on an independent layer parked one screen height above view at
            // (0,-800), with ParentMatrixDisabled set. It is not passed to AddLayer here.
            SaveMeLayer = new LayerIndependent();
            SaveMeLayer.Name = "SaveMeLayer";

            SaveMeLayer.Position = new Vector2(0, -(800));
            SaveMeLayer.Width = 480;
            SaveMeLayer.Height = 800;

            SaveMeLayer.ParentMatrixDisabled = true;
            SaveMeLayer.ZIndex = 4;

            SaveMeLayer.AddChild(new Label
            {
                Background = contentManager.Load<Texture2D>(@"Textures\GameScreen\bg_saveme"),
                Position = new Vector2(69, 156),
            });

            SaveMeButton = new Button();
            SaveMeButton.Background = contentManager.Load<Texture2D>(@"Textures\GameScreen\" + PopStarGame.Current.Language + @"\btn_saveme");
            // Positions in this dialog are relative to the parked layer, while ClickBounds hold
            // where the button lands once the layer sits at y 0: -473 + 800 gives the ClickBounds
            // top 327, and SkipButton's -604 gives 196.
            SaveMeButton.Position = new Vector2(180, -(473));

            SaveMeButton.ClickBounds = new Rectangle(180, 327, 114, 116);

            SaveMeButton.Pressed += SaveMeButton_Pressed;
            SaveMeButton.Released += SaveMeButton_Released;
            SaveMeButton.ParentMatrixDisabled = true;

            SaveMeLayer.AddChild(SaveMeButton);

            SkipButton = new Button();
            SkipButton.Background = contentManager.Load<Texture2D>(@"Textures\GameScreen\" + PopStarGame.Current.Language + @"\btn_ship");
            SkipButton.Position = new Vector2(317, -(604));

            SkipButton.ClickBounds = new Rectangle(317, 196, 81, 80);

            SkipButton.Released += SkipButton_Released;
            SkipButton.ParentMatrixDisabled = true;
            SaveMeLayer.AddChild(SkipButton);

            // Words use font20, which is Huakang in Chinese, while the number label below uses the
            // Latin fontRockoUltraFLF20.
            SaveMeLayer.AddChild(new Label
            {
                Alignment = AlignmentType.Center,
                Position = new Vector2(200, 195),
                Font = font20,
                Color = Color.White,
                Text = (PopStarGame.Current.Language == PopStarGame.Lan.ch ? "花费" : "cost"),
            });

            // Its text is set later by setSaveMeLabelInfo; Width 80 with centre alignment keeps
            // the number centred whatever its length.
            coinsCostLblSave = new Label
            {
                Alignment = AlignmentType.Center,
                Position = new Vector2(193, 225),
                Width = 80,
                Font = fontRockoUltraFLF20,
                Color = new Color(255, 191, 37),
            };

            SaveMeLayer.AddChild(coinsCostLblSave);

            coinsLblSave = new Label
            {
                Alignment = AlignmentType.Center,
                Position = new Vector2(120, 264),
                Width = 230,
                Font = font20,
                Color = Color.White,
            };

            SaveMeLayer.AddChild(coinsLblSave);

            // Progress bar textures, placed with the same 800-pixel offset: y -506 lands at 294 on
            // screen.
            this.progressBk = contentManager.Load<Texture2D>(@"Textures\GameScreen\time1");
            this.progressFr = contentManager.Load<Texture2D>(@"Textures\GameScreen\time2");
            this.progressVec = new Vector2(161, -(506));


            // Undo confirmation dialog, parked off screen like the save-me layer and at the same
            // ZIndex 4, above the button layer.
            UndoLayer = new LayerIndependent();
            UndoLayer.Name = "UndoLayer";

            UndoLayer.Position = new Vector2(0, -(800));
            UndoLayer.Width = 480;
            UndoLayer.Height = 800;

            UndoLayer.ParentMatrixDisabled = true;
            UndoLayer.ZIndex = 4;

            UndoLayer.AddChild(new Label
            {
                Background = contentManager.Load<Texture2D>(@"Textures\GameScreen\" + PopStarGame.Current.Language + @"\bg_undo"),
                Position = new Vector2(44, 131),
            });

            CancelButton = new Button();
            CancelButton.Background = contentManager.Load<Texture2D>(@"Textures\GameScreen\btn_cancel");
            CancelButton.Position = new Vector2(113, -(430));

            // As in the save-me dialog, -430 + 800 = 370 gives the top of the click area.
            CancelButton.ClickBounds = new Rectangle(113, 370, 96, 97);

            CancelButton.Pressed += CancelButton_Pressed;
            CancelButton.Released += CancelButton_Released;
            CancelButton.ParentMatrixDisabled = true;

            UndoLayer.AddChild(CancelButton);
            // These two buttons are registered with AddInputable as well as AddChild; the save-me
            // buttons are only added as children.
            UndoLayer.AddInputable(CancelButton);

            OkButton = new Button();
            OkButton.Background = contentManager.Load<Texture2D>(@"Textures\GameScreen\btn_ok");
            OkButton.Position = new Vector2(256, -(430));

            OkButton.ClickBounds = new Rectangle(256, 370, 96, 97);

            OkButton.Pressed += OkButton_Pressed;
            OkButton.Released += OkButton_Released;
            OkButton.ParentMatrixDisabled = true;

            UndoLayer.AddChild(OkButton);
            UndoLayer.AddInputable(OkButton);

            if (PopStarGame.Current.Language == PopStarGame.Lan.ch)
            {
                UndoLayer.AddChild(new Label
                {
                    Alignment = AlignmentType.Center,
                    Position = new Vector2(77, 255),
                    Font = font20,
                    Color = Color.White,
                    Text = "确认撤销上次的消除么?",
                });
            }
            else
            {
                UndoLayer.AddChild(new Label
                {
                    Alignment = AlignmentType.Center,
                    Position = new Vector2(107, 237),
                    Font = font20,
                    Color = Color.White,
                    Text = "Do you want to undo",
                });

                UndoLayer.AddChild(new Label
                {
                    Alignment = AlignmentType.Center,
                    Position = new Vector2(107, 260),
                    Font = font20,
                    Color = Color.White,
                    Text = "your last clear?",
                });
            }


            UndoLayer.AddChild(new Label
            {
                Alignment = AlignmentType.Center,
                Position = new Vector2(141, 299),
                Font = font20,
                Color = Color.White,
                Text = (PopStarGame.Current.Language == PopStarGame.Lan.ch ? "花费" : "cost"),
            });

            // Filled by setUndoLabelInfo; unlike the save-me cost label it has no Width or
            // Alignment.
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
                Text = (PopStarGame.Current.Language == PopStarGame.Lan.ch ? "金币总数" : "total coins"),
            });

            // The x position depends on language: 220 for Chinese, 260 otherwise.
            coinsLblUndo = new Label
            {
                Alignment = AlignmentType.Center,
                Position = new Vector2((PopStarGame.Current.Language == PopStarGame.Lan.ch ? 220 : 260), 336),
                Font = fontRockoUltraFLF20,
                Color = Color.White,
            };

            UndoLayer.AddChild(coinsLblUndo);

            // Loads ElectricPoint1, ElectricPoint2 and ElectricPoint3 into electricPointTextures,
            // in that order.
            for (int i = 1; i < 4; i++)
            {
                var electricPoint = contentManager.Load<Texture2D>(@"Textures\explosions\ElectricPoint" + i.ToString());
                electricPointTextures.Add(electricPoint);
            }

            // Three starts: continuing rebuilds the board and resumes in the saved state;
            // restoring rebuilds it but leaves variableBank.state as it is; otherwise the state
            // becomes LevelClear and setRestartStatus prepares a new game.
            if (this.isContinue)
            {
                initGame();
                resetJewels(this.variableBank.lastState);
                // A dialog's labels are filled only for the saved state that shows that dialog, so
                // its cost and totals are current when it appears.
                if (variableBank.lastState == GameState.ToSaveMe)
                {
                    setSaveMeLabelInfo();
                }
                else if (variableBank.lastState == GameState.Undo)
                {
                    setUndoLabelInfo();
                }

                variableBank.state = variableBank.lastState;

                // Clears the saved continue flag so a later start does not resume the same game
                // again.
                StateManager.Shared.Set<bool>("continueGame", false);
            }
            else if (PopStarGame.Current.restore)
            {
                initGame();
                resetJewels(this.variableBank.lastState);
                if (variableBank.lastState == GameState.ToSaveMe)
                {
                    setSaveMeLabelInfo();
                }
                else if (variableBank.lastState == GameState.Undo)
                {
                    setUndoLabelInfo();
                }
            }
            else
            {
                // A new game also clears the continue flag, as nothing is left to resume.
                variableBank.state = GameState.LevelClear;

                StateManager.Shared.Set<bool>("continueGame", false);
                setRestartStatus();
            }

            // Restarts the looping tornado sound when the saved status says it was playing.
            if (this.variableBank.tonadoSoundStatus)
            {
                AudioManager.Current.PlaySoundEffect("tonado", true);
            }

            // Undo is enabled only while playing or in the undo dialog, with at least one step
            // taken, IsHandledClear false and bomb mode off; every other case shows the off
            // texture and disables it. Example: steps 2, IsHandledClear false, isBomb true gives
            // the off button.
            if (variableBank.state == GameState.Playing || variableBank.state == GameState.Undo)
            {
                if (variableBank.steps > 0 && !variableBank.IsHandledClear)
                {
                    if (variableBank.isBomb)
                    {
                        this.UndoButton.Background = undoOff;
                        this.UndoButton.Enabled = false;
                    }
                    else
                    {
                        this.UndoButton.Background = undo;
                        this.UndoButton.Enabled = true;
                    }
                }
                else
                {
                    this.UndoButton.Background = undoOff;
                    this.UndoButton.Enabled = false;
                }
            }
            else
            {
                this.UndoButton.Background = undoOff;
                this.UndoButton.Enabled = false;
            }
            // While a dialog state is active the button layer is disabled; HandleInput skips
            // disabled layers, so its buttons cannot be pressed under the dialog.
            if (variableBank.state == GameState.Undo || variableBank.state == GameState.ToSaveMe)
            {
                ButtonLayer.Enabled = false;
            }
            else
            {
                ButtonLayer.Enabled = true;
            }

            // A level of 0 gets the target score of level 1.
            if (variableBank.level == 0)
            {
                setLevelScore(1);
            }
            // The base method is empty; the call keeps the override chain intact.
            base.LoadContent();
        }

        /// <summary>
        /// Undoes the back-key and GameCenter subscriptions from LoadContent, frees everything
        /// loaded through contentManager, and disposes the two textures made at run time.
        /// </summary>
        public override void UnloadContent()
        {
            BackKeyPressed -= GamePlayScreen_BackKeyPressed;
            global::MelraRel.Android.GameFramework.XNA.GameCenter.GameCenterManager.Current.LoginSucceed -= Current_LoginSucceed;
            contentManager.Unload();
            lightBg.Dispose();
            maskBg.Dispose();
            base.UnloadContent();
        }

        private void SocialButton_Pressed(object sender, TouchEventArgs e)
        {
            AudioManager.Current.PlaySoundEffect("button_click");
        }

        private void SocialButton_Released(object sender, TouchEventArgs e)
        {
        }

        private void SoundButton_Pressed(object sender, TouchEventArgs e)
        {
            AudioManager.Current.PlaySoundEffect("button_click");
        }

        /// <summary>
        /// The sound setting is kept in variableBank and copied to AudioManager, then the icon is
        /// refreshed to match.
        /// </summary>
        private void SoundButton_Released(object sender, TouchEventArgs e)
        {
            variableBank.IsPlaySounds = !variableBank.IsPlaySounds;
            AudioManager.Current.IsPlaySounds = variableBank.IsPlaySounds;
            setSoundButtonStatus();
        }

        /// <summary>
        /// Picks the texture from the current flag; repeated loads of the same asset come from
        /// contentManager's cache.
        /// </summary>
        public void setSoundButtonStatus()
        {
            if (variableBank.IsPlaySounds)
            {
                this.SoundButton.Background = contentManager.Load<Texture2D>(@"Textures\GameScreen\btn_sound");
            }
            else
            {
                this.SoundButton.Background = contentManager.Load<Texture2D>(@"Textures\GameScreen\btn_sound_off");
            }
        }

        /// <summary>
        /// Pressed shows the lit texture and Released restores it before opening the payment screen
        /// on top, so the button does not stay lit.
        /// </summary>
        private void ShopButton_Pressed(object sender, TouchEventArgs e)
        {
            AudioManager.Current.PlaySoundEffect("button_click");
            (sender as Button).Background = contentManager.Load<Texture2D>(@"Textures\GameScreen\btn_cion_on");
        }

        private void ShopButton_Released(object sender, TouchEventArgs e)
        {
            (sender as Button).Background = contentManager.Load<Texture2D>(@"Textures\GameScreen\btn_cion");
            Popup(new IAPPaymentScreen());
        }

        private void LevelButton_Pressed(object sender, TouchEventArgs e)
        {
            AudioManager.Current.PlaySoundEffect("button_click");
            (sender as Button).Background = contentManager.Load<Texture2D>(@"Textures\GameScreen\" + PopStarGame.Current.Language + @"\btn_level_on");
        }

        /// <summary>
        /// Sets isStepPause before showing StepScreen on top; isAutoClose is passed as false.
        /// </summary>
        private void LevelButton_Released(object sender, TouchEventArgs e)
        {
            (sender as Button).Background = contentManager.Load<Texture2D>(@"Textures\GameScreen\" + PopStarGame.Current.Language + @"\btn_level");
            variableBank.isStepPause = true;
            Popup(new StepScreen(), new NavigationParameter("isAutoClose", false));
        }

        /// <summary>
        /// Toggles bomb mode. Turning it on disables undo; turning it off re-enables undo only when
        /// a step has been taken, so with steps 0 undo stays disabled.
        /// </summary>
        private void BompButton_Released(object sender, TouchEventArgs e)
        {
            if (!variableBank.isBomb)
            {
                (sender as Button).Background = contentManager.Load<Texture2D>(@"Textures\GameScreen\btn_bomb_on");

                variableBank.isBomb = true;
                this.UndoButton.Enabled = false;
                this.UndoButton.Background = undoOff;
            }
            else
            {
                variableBank.isBomb = false;
                (sender as Button).Background = contentManager.Load<Texture2D>(@"Textures\GameScreen\btn_bomb");

                if (variableBank.steps > 0)
                {
                    this.UndoButton.Enabled = true;
                    this.UndoButton.Background = undo;
                }
            }
        }


        /// <summary>
        /// Applies a pending bomb to the first jewel of the current selection; with nothing
        /// selected it does nothing and bomb mode stays on.
        /// </summary>
        public void setBompParam()
        {
            if (findJewelsClick.Count > 0)
            {
                findJewelsClick[0].isBomb = true;
                // Marks the first selected jewel as the bomb and gives it Config.BOMB_DELAY
                // through setKeepTime.
                findJewelsClick[0].setKeepTime(0, -1, Config.BOMB_DELAY, 0, fontRockoUltraFLF16);

                this.variableBank.bombTimes += 1;
                variableBank.bompTimesLevel += 1;
                // The bomb counts as a step with zero coins and zero score: one entry is added to
                // each list for the one step added.
                this.variableBank.coinsSteps.Add(0);
                this.variableBank.scoreSteps.Add(0);
                this.variableBank.steps += 1;
                handleStepMove();

                addCoinMinusEffect(500);

                // Bomb mode ends after one use, and undo becomes available since a step now
                // exists.
                this.BompButton.Background = contentManager.Load<Texture2D>(@"Textures\GameScreen\btn_bomb");
                variableBank.isBomb = false;

                this.UndoButton.Enabled = true;
                this.UndoButton.Background = undo;

                // Empties both selection lists so the next touch starts a new selection.
                findJewelsClick.Clear();
                findJewelsNow.Clear();
            }
        }
    }
}
