/*
 * Runs the main menu: it loads textures into four layers stacked by ZIndex (backdrop, falling
 * coins, character art, buttons) and hooks up touch, back-key and state-change handlers. Most
 * button Released handlers only record an action in cs and raise IsCanceled. Update carries that
 * action out later, once the popRoundy drop-and-dance intro has finished and isHolded is true.
 * Each frame, Update also spawns and retires falling coins, advances a back-off timer on the game
 * object, and raises the two character sprites. The state-change handler resets the intro flags
 * when the screen becomes active again. UnloadContent detaches the handlers that LoadContent
 * attached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.UI;
using MelraRel.Android.GameFramework.UI.Control;
using MelraRel.Android.GameFramework.XNA;
using MelraRel.Android.GameFramework.XNA.AEHighScore;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Android.Content;

namespace MelraRel.PopStar
{
    /// <summary>
    /// Menu screen whose clicks are mostly deferred: handlers set cs and the cancel flags, and
    /// Update acts on them after the intro animation ends.
    /// </summary>
    public class MenuScreen : GameScreen
    {
        /// <summary>
        /// Y coordinate popRoundy must pass to end its fall; the dance curve is anchored at this
        /// height.
        /// </summary>
        private const int DANCE_HOLD_Y = 50;
        /// <summary>
        /// Length of the dance in milliseconds; holdTime divided by this gives the curve parameter,
        /// which runs from 0 to 1.
        /// </summary>
        private const int DANCE_KEEP_TIME = 800;
        private const int DANCE_STOP_TIME = 800;
        #region Field
        /// <summary>
        /// Screen-owned content manager rooted at "Content", so every texture loaded here is
        /// released by Unload in UnloadContent; the press and release handlers call Load again by
        /// asset name and get the cached asset back.
        /// </summary>
        ContentManager contentManager;

        /// <summary>
        /// Background of recommendButton; Current_Refreshed replaces it with the recommended app's
        /// icon.
        /// </summary>
        Texture2D gameImage;
        /// <summary>
        /// Texture for kind 0 falling coins.
        /// </summary>
        Texture2D coinTexture;
        /// <summary>
        /// Texture for kind 1 falling coins.
        /// </summary>
        Texture2D coinTextureFrame;

        Button recommendButton;
        /// <summary>
        /// Mirrors the children of coinLayer; a finished coin is removed from both together.
        /// </summary>
        List<CoinFallingWSprite> coinFallingList;
        /// <summary>
        /// Milliseconds since the last coin spawn; Update resets it to 0 each time it passes 300.
        /// </summary>
        int coinElapsedTime;
        /// <summary>
        /// Grows only until it exceeds 500 ms; after that Update runs the intro animation instead
        /// of adding to it.
        /// </summary>
        int introElapsedTime;        
        Layer coinLayer;
        Label PurchasedCountLabel;
        /// <summary>
        /// Drop speed of popRoundy in pixels per second.
        /// </summary>
        float fallingSpeed = 0;
        /// <summary>
        /// Milliseconds since popRoundy reached DANCE_HOLD_Y; it times the dance and also gates the
        /// characters' rise once it passes 300.
        /// </summary>
        float holdTime = 0;
        /// <summary>
        /// True once the dance has finished; only then does Update act on a pending cs.
        /// </summary>
        bool isHolded = false;
        /// <summary>
        /// False while popRoundy is falling; clearing it from outside restarts the fall and dance.
        /// </summary>
        public bool isOnPosition = false;
        /// <summary>
        /// When true and isHolded is set, Update performs the action in cs and then resets cs to
        /// None.
        /// </summary>
        public bool IsCanceled = false;
        /// <summary>
        /// When true, Update returns before moving roundyBoy and roundyGirl, so they stay where
        /// they are.
        /// </summary>
        public bool IsRoundyCanceled = false;
        Label popRoundy;
        /// <summary>
        /// Pending menu action recorded by a handler and consumed in Update; None means nothing is
        /// pending.
        /// </summary>
        enum ClickState
        {
            Highscore,
            Play,
            RestartConfirm,
            MoreGame,
            RateUs,
            Recommand,
            Setting,
            Achieve,
            Shop,
            Quit,
            Continue,
            None
        }
        ClickState cs = ClickState.None;
        /// <summary>
        /// Sender and args saved by recommendMenuEntry_Released and passed to AppDownload when the
        /// deferred action runs.
        /// </summary>
        object sender;
        TouchEventArgs e;
        /// <summary>
        /// Set by playGame, so the state-change handler ignores later activations while the game
        /// screen is being opened.
        /// </summary>
        bool isRestarted = false;
        /// <summary>
        /// Polled in Update; when set, it is cleared and the next recommendation is requested.
        /// </summary>
        public bool IsRefreshRecommendButton
        {
            get;
            set;
        }
        /// <summary>
        /// Starts off-screen at y 800 and rises to y 200; the tap handlers play sounds only when
        /// its Y is exactly 200.
        /// </summary>
        private WinkSprite roundyBoy;
        private WinkSprite roundyGirl;
        private bool hasPro = false;
        #endregion
        public MenuScreen()
        {
            Orientation = Microsoft.Xna.Framework.DisplayOrientation.PortraitDown;
            MovedDetectionDisabled = true;
        }       
        /// <summary>
        /// Builds the whole menu; the layer ZIndex values decide draw order, so coins appear behind
        /// the character art and the buttons.
        /// </summary>
        protected override void LoadContent()
        {
            contentManager = new ContentManager(PopStarGame.Current.Services, "Content");
            cs = ClickState.None;

            AudioManager.Current.PlayBackgroundSong();            
            coinFallingList = new List<CoinFallingWSprite>();

            // Both handlers are removed again in UnloadContent.
            BackKeyPressed += new EventHandler<CancelEventArgs>(MenuScreen_BackKeyPressed);
            StateChanged += new EventHandler<ScreenStateChangedEventArgs>(MenuScreen_StateChanged);
            Layer bgLayerBg = new Layer() { ZIndex = 0 };
            coinLayer = new Layer() { ZIndex = 1 };
            Layer bgLayer = new Layer() { ZIndex = 2 };
            Layer uiLayer = new Layer() { ZIndex = 3 };
            AddLayer(bgLayerBg);
            AddLayer(coinLayer);
            AddLayer(bgLayer);
            AddLayer(uiLayer);

            #region bgLayerBg
            Label bgBackground = new Label();
            bgBackground.Background = contentManager.Load<Texture2D>("Textures/MenuScreen/bg_homepage1");
            bgLayerBg.AddChild(bgBackground);
            #endregion
            #region bgLayer
            coinTexture = contentManager.Load<Texture2D>("Textures/MenuScreen/jingbi");
            coinTextureFrame = contentManager.Load<Texture2D>("Textures/GameScreen/goldcoin");
            Label bgBackground1 = new Label();
            bgBackground1.Background = contentManager.Load<Texture2D>("Textures/MenuScreen/bg_homepage2");
            bgLayer.AddChild(bgBackground1);
            popRoundy = new Label();
            // Starts 300 px above the top edge; Update drops it from here once the intro delay
            // passes.
            popRoundy.Position = new Vector2(103, -300);
            // The headline texture comes from a per-language folder.
            popRoundy.Background = contentManager.Load<Texture2D>(string.Format("Textures/MenuScreen/{0}/bg_homepage3", PopStarGame.Current.Language));
            bgLayer.AddChild(popRoundy);
            // Both characters start below the visible area at y 800 and are raised in Update.
            roundyBoy = new WinkSprite(new Vector2(0, 800), contentManager.Load<Texture2D>("Textures/MenuScreen/bg_roundy_boy"));
            roundyGirl = new WinkSprite(new Vector2(233, 800), contentManager.Load<Texture2D>("Textures/MenuScreen/bg_roundy_girl"));
            bgLayer.AddChild(roundyBoy);
            bgLayer.AddChild(roundyGirl);
            Label bgBackground2 = new Label();
            bgBackground2.Position = new Vector2(0, 479);
            bgBackground2.Background = contentManager.Load<Texture2D>("Textures/MenuScreen/bg_homepage5");
            bgLayer.AddChild(bgBackground2);
            #endregion
            #region uiLayer
            Button startBtn = new Button();
            startBtn.Name = "Classic";
            startBtn.Background = contentManager.Load<Texture2D>("Textures/MenuScreen/btn_start");
            startBtn.Pressed += new EventHandler<TouchEventArgs>(button_Play_Pressed);
            startBtn.Released += new EventHandler<TouchEventArgs>(button_Play_Released);
            uiLayer.AddChild(startBtn);
            // The continue button appears only when a saved game is flagged; the start button then
            // moves left to x 91 to share the row, otherwise it sits at x 170.
            if (StateManager.Shared.Get<bool>("continueGame"))
            {
                Button continueBtn = new Button();
                continueBtn.Name = "Continue";
                continueBtn.Background = contentManager.Load<Texture2D>("Textures/MenuScreen/btn_continue");
                continueBtn.Position = new Vector2(265, 476);
                continueBtn.Pressed += new EventHandler<TouchEventArgs>(button_continue_Pressed);
                continueBtn.Released += new EventHandler<TouchEventArgs>(button_continue_Released);
                uiLayer.AddChild(continueBtn);
                startBtn.Position = new Vector2(91, 476);
            }
            else
            {
                startBtn.Position = new Vector2(170, 476);
            }

            ButtonC rateUs = new ButtonC();
            rateUs.Name = "rateUs";
            Texture2D texture = contentManager.Load<Texture2D>(string.Format("Textures/MenuScreen/{0}/btn_rateus", PopStarGame.Current.Language));
            rateUs.Background = texture;
            if (PopStarGame.Current.Language == PopStarGame.Lan.ch)
            {
                // Origin is set to the texture centre below, so Position names the centre; adding
                // half the size keeps the top-left at (360, 80). For example, a 100×60 texture
                // gets Position (410, 110).
                rateUs.Position = new Vector2(360 + texture.Width / 2, 80 + texture.Height / 2);
            }
            else
            {
                rateUs.Position = new Vector2(222 + texture.Width / 2, 176 + texture.Height / 2);
            }
            rateUs.Origin = new Vector2(texture.Width/2, texture.Height/2);
           
            rateUs.Pressed += new EventHandler<TouchEventArgs>(rateUs_Pressed);
            rateUs.Released += new EventHandler<TouchEventArgs>(rateUs_Released);
            uiLayer.AddChild(rateUs);

            ButtonC moreGame = new ButtonC();
            moreGame.Name = "moreGame";
            texture = contentManager.Load<Texture2D>("Textures/MenuScreen/btn_moregame");
            moreGame.Background = texture;
            moreGame.Position = new Vector2(134 + texture.Width / 2, 232 + texture.Height / 2);
            moreGame.Origin = new Vector2(texture.Width / 2, texture.Height / 2);
            moreGame.Pressed += new EventHandler<TouchEventArgs>(moreGame_Pressed);
            moreGame.Released += new EventHandler<TouchEventArgs>(moreGame_Released);
            uiLayer.AddChild(moreGame);

            Button highScoreButton = new Button();
            highScoreButton.Name = "highScore";
            highScoreButton.Background = contentManager.Load<Texture2D>("Textures/MenuScreen/btn_leaderboard");
            highScoreButton.Position = new Vector2(25, 635);
            highScoreButton.Pressed += new EventHandler<TouchEventArgs>(highScore_Pressed);
            highScoreButton.Released += new EventHandler<TouchEventArgs>(highScore_Released);
            uiLayer.AddChild(highScoreButton);

            Button achieveBtn = new Button();
            achieveBtn.Name = "achieve";
            achieveBtn.Background = contentManager.Load<Texture2D>("Textures/MenuScreen/btn_achievement");
            achieveBtn.Position = new Vector2(141, 635);
            achieveBtn.Pressed += new EventHandler<TouchEventArgs>(achieve_Pressed);
            achieveBtn.Released += new EventHandler<TouchEventArgs>(achieve_Released);
            uiLayer.AddChild(achieveBtn);

            Button settingButton = new Button();
            settingButton.Name = "setting";
            settingButton.Background = contentManager.Load<Texture2D>("Textures/MenuScreen/btn_seting");
            settingButton.Position = new Vector2(264, 635);
            settingButton.Pressed += new EventHandler<TouchEventArgs>(setting_Pressed);
            settingButton.Released += new EventHandler<TouchEventArgs>(setting_Released);
            uiLayer.AddChild(settingButton);

            Button buyCar = new Button();
            buyCar.Name = "buyCar";
            buyCar.Background = contentManager.Load<Texture2D>("Textures/MenuScreen/btn_shoping");
            buyCar.Position = new Vector2(378, 635);
            buyCar.Pressed += new EventHandler<TouchEventArgs>(buyCar_Pressed);
            buyCar.Released += new EventHandler<TouchEventArgs>(buyCar_Released);
            uiLayer.AddChild(buyCar);

            // Invisible hot spot with no background, only ClickBounds, laid over the boy
            // character.
            Button roundy = new Button();
            roundy.Name = "roundy1";
            roundy.ClickBounds = new Rectangle(5, 300, 200, 180);
            roundy.Released += new EventHandler<TouchEventArgs>(roundy_Released);
            uiLayer.AddChild(roundy);

            // Invisible hot spot over the girl character.
            Button rounie = new Button();
            rounie.Name = "rounie";
            rounie.ClickBounds = new Rectangle(270, 330, 220, 130);
            rounie.Released += new EventHandler<TouchEventArgs>(rounie_Released);
            uiLayer.AddChild(rounie);

            PurchasedCountLabel = new Label();
            PurchasedCountLabel.Background = contentManager.Load<Texture2D>(@"Textures\number_gifts");
            PurchasedCountLabel.Text = "";
            PurchasedCountLabel.Color = Color.White;
            PurchasedCountLabel.Scale = 1;
            PurchasedCountLabel.Visible = false;
            PurchasedCountLabel.Alignment = AlignmentType.Middle;
            PurchasedCountLabel.Font = contentManager.Load<SpriteFont>(@"Fonts\ms17");
            // Places the count badge 30 px in from the right edge of the shop button and 15 px
            // above its top.
            PurchasedCountLabel.Position = new Vector2(buyCar.Position.X + buyCar.Background.Width - 30, buyCar.Position.Y - 15);
            uiLayer.AddChild(PurchasedCountLabel);

            #region Recommend Button
            gameImage = contentManager.Load<Texture2D>(@"Textures\QuitScreen\btn_recommand");
            recommendButton = new Button();
            recommendButton.Position = Vector2.Zero;
            recommendButton.Background = gameImage;
            recommendButton.Released += new EventHandler<TouchEventArgs>(recommendMenuEntry_Released);
            uiLayer.AddChild(recommendButton);
            // Detached in UnloadContent; the handler swaps the recommend button's texture when a
            // new recommendation arrives.
            RecommendGameManager.Current.Refreshed += new RecommendGameManager.RefreshHandle(Current_Refreshed);
            // Cycles to the next recommendation only when one already exists.
            if(RecommendGameManager.Current.Recommend!= null)
            RecommendGameManager.Current.NextRecommend();
            #endregion
                        
            #endregion
            base.LoadContent();

            // A separate store named "__GameService" supplies LaunchCount, while the flags live in
            // StateManager.Shared.
            StateManager gsm = new StateManager("__GameService");
            // Shows a rating prompt once, on a load where the launch count is at least 5; the flag
            // is saved before the popup, so it is not offered again.
            if (!StateManager.Shared.Get<bool>("RateScreenShown")
                && gsm.Get<int>("LaunchCount") >= 5)
            {
                StateManager.Shared.Set<bool>("RateScreenShown", true);
                StateManager.Shared.Save();
                
                // Raising both flags keeps the characters down; because cs is None, Update's
                // switch does nothing except reset cs.
                IsCanceled = true;
                IsRoundyCanceled = true; 
                // Users already marked RatedUs get RateScreen; everyone else gets RateCoinScreen.
                if (StateManager.Shared.Get<bool>("RatedUs"))
                {
                    Popup(new RateScreen());
                }
                else
                {
                    Popup(new RateCoinScreen());
                }  
            }
        }

        /// <summary>
        /// Only activation matters here: depending on the last action, it decides whether the intro
        /// replays and whether the characters may rise again.
        /// </summary>
        void MenuScreen_StateChanged(object sender, ScreenStateChangedEventArgs e)
        {
            if (e.CurrentState == ScreenState.Active)
            {
                // After playGame the screen is leaving, so no reset is wanted.
                if (isRestarted) { return; }
                if (cs == ClickState.Achieve)
                {
                }
                else if (cs == ClickState.Setting)
                {

                }
                else if (cs == ClickState.Quit)
                {
                }
                else if (cs == ClickState.RestartConfirm)
                {
                    // Leaves cs and the flags untouched while the restart prompt is open; if the
                    // player confirms, r_handleRestart overwrites cs through playGame.
                    return;
                }
                else if (cs == ClickState.Shop)
                {
                    // Sends the characters and headline back to their start positions, so the
                    // whole intro plays again.
                    roundyBoy.Position = new Vector2(0, 800);
                    roundyGirl.Position = new Vector2(233, 800);
                    popRoundy.Position = new Vector2(103, -300);
                }
                else
                {
                }
                // Except for Achieve, Setting and Quit, clearing isOnPosition restarts the fall
                // and dance, and clearing the cancel flags lets the characters rise and stops any
                // pending action.
                if (cs != ClickState.Achieve && cs != ClickState.Setting && cs != ClickState.Quit)
                {
                    isOnPosition = false;
                    IsCanceled = false;
                    IsRoundyCanceled = false;
                }
            }            
        }

        /// <summary>
        /// Defers the download: it stores the touch data and lets Update call AppDownload once the
        /// dance has finished.
        /// </summary>
        void recommendMenuEntry_Released(object sender, TouchEventArgs e)
        {
            cs = ClickState.Recommand;
            IsCanceled = true;
            IsRoundyCanceled = true; 
            this.sender = sender;
            this.e = e;
        }
        /// <summary>
        /// Each press handler swaps in the "_on" texture and plays the click sound; the matching
        /// release handler restores the normal texture.
        /// </summary>
        void achieve_Pressed(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            AudioManager.Current.PlaySoundEffect("button_click");
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/MenuScreen/btn_achievement_on");
        }
        /// <summary>
        /// Unlike most buttons, this opens its popup at once instead of waiting for Update.
        /// </summary>
        void achieve_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/MenuScreen/btn_achievement");
            cs = ClickState.Achieve;
            Popup(new AchievementListScreen());
        }
        void setting_Pressed(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            AudioManager.Current.PlaySoundEffect("button_click");
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/MenuScreen/btn_seting_on");
        }
        void setting_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/MenuScreen/btn_seting");
            cs = ClickState.Setting;
            Popup(new SettingScreen());
        }
        /// <summary>
        /// Raises only IsCanceled, so the characters keep rising while the shop action waits in
        /// Update.
        /// </summary>
        void buyCar_Pressed(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            IsCanceled = true;
            AudioManager.Current.PlaySoundEffect("button_click");
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/MenuScreen/btn_shoping_on");
        }
        void buyCar_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/MenuScreen/btn_shoping");
            cs = ClickState.Shop;
        }
        /// <summary>
        /// Reacts only when roundyBoy has fully risen to y 200; a roll of 1 or 2 picks "roundy1" or
        /// "roundy2", and any other value plays "select1".
        /// </summary>
        void roundy_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            if (roundyBoy.Position.Y == 200)
            {
                int i = RandomFactory.ARandomB(1, 4);
                if (i == 1 || i == 2)
                    AudioManager.Current.PlaySoundEffect("roundy" + i);
                else
                    AudioManager.Current.PlaySoundEffect("select1");
            }
        }
        /// <summary>
        /// Uses roundyBoy's position as its risen test; a roll of 1 plays "rounie2", and any other
        /// value plays "select0".
        /// </summary>
        void rounie_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            if (roundyBoy.Position.Y == 200)
            {
                int i = RandomFactory.ARandomB(1, 3);
                if (i == 1)
                    AudioManager.Current.PlaySoundEffect("rounie2");
                else
                    AudioManager.Current.PlaySoundEffect("select0");
            }
        }
        void highScore_Pressed(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            IsCanceled = true;
            IsRoundyCanceled = true;
            AudioManager.Current.PlaySoundEffect("button_click");
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/MenuScreen/btn_leaderboard_on");
        }
        void highScore_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/MenuScreen/btn_leaderboard");
            cs = ClickState.Highscore;
        }

        /// <summary>
        /// Leaves the high-score screen by navigating to a fresh MenuScreen, which runs LoadContent
        /// again.
        /// </summary>
        void highscoreScreen_BackKeyPressed(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            (sender as GameScreen).Navigate(new MenuScreen());
        }

        /// <summary>
        /// Submits two scores: the highest score under the current mode's name, and the level under
        /// GameModes[1]'s name. Only the first callback tells the HighScoreScreen that submission
        /// succeeded.
        /// </summary>
        void highscoreScreen_SubmitBtn_Released(object sender, TouchEventArgs e)
        {
            //Submit to LeaderBoard
            Leaderboard.Current.SubmitScore(PopStarGame.Current.CurrentGameMode.ModeName,
                PopStarGame.Current.variableBank.highestScore,
                (gsr) =>
                {
                    if (gsr.Error == null)
                    {
                        //提交成功
                        (sender as HighScoreScreen).SubmitScoreSuccess();
                    }
                    else
                    {
                        //提交失败
                    }
                });
            Leaderboard.Current.SubmitScore(PopStarGame.Current.GameModes[1].ModeName,
                PopStarGame.Current.variableBank.level,
                (gsr) =>
                {
                    if (gsr.Error == null)
                    {
                        //提交成功
                    }
                    else
                    {
                        //提交失败
                    }
                });
        }

        void rateUs_Pressed(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            IsCanceled = true;
            IsRoundyCanceled = true;
            AudioManager.Current.PlaySoundEffect("button_click");
            (sender as Button).Background = contentManager.Load<Texture2D>(string.Format("Textures/MenuScreen/{0}/btn_rateus_on", PopStarGame.Current.Language));
        }
        void rateUs_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background = contentManager.Load<Texture2D>(string.Format("Textures/MenuScreen/{0}/btn_rateus", PopStarGame.Current.Language));
            cs = ClickState.RateUs;
        }

        void moreGame_Pressed(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            IsCanceled = true;
            IsRoundyCanceled = true;
            AudioManager.Current.PlaySoundEffect("button_click");
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/MenuScreen/btn_moregame_on");
        }
        /// <summary>
        /// Opens the page at once; Update's switch has no MoreGame case, so later it only resets
        /// cs.
        /// </summary>
        void moreGame_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/MenuScreen/btn_moregame");
            cs = ClickState.MoreGame;
            // A random number below 10000 is appended as a query value.
            Navigate("http://www.games-site.example/moregames/?b=" + RandomManager.Current.Next(10000));
        }

        /// <summary>
        /// Message-box callback: it exits the game only when the chosen button index is greater
        /// than 0; a null result fails that test.
        /// </summary>
        private void ExitGame(IAsyncResult Ir)
        {
            int? button = Guide.EndShowMessageBox(Ir);
            if(button > 0 && button != null)
            {
                PopStarGame.Current.Exit();
            }
        }

        /// <summary>
        /// Replaces the default back action with a quit-confirmation popup; cs = Quit makes the
        /// activation handler keep the flags as they are.
        /// </summary>
        void MenuScreen_BackKeyPressed(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            cs = ClickState.Quit;

            Popup(new QuitConfirmScreen());
        }

        void button_Play_Pressed(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            AudioManager.Current.PlaySoundEffect("button_click");
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/MenuScreen/btn_start_on");
        }

        /// <summary>
        /// Three paths: on the first play it grants 200 coins, saves the HelpScreenShown flag and
        /// shows help; with a saved game it asks for restart confirmation; otherwise it starts at
        /// once through r_handleRestart.
        /// </summary>
        void button_Play_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;


            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/MenuScreen/btn_start");

            if (!StateManager.Shared.Get<bool>("HelpScreenShown"))
            {
                // The bonus is added to both the spendable and the historical coin totals.
                PopStarGame.Current.variableBank.coins += 200;
                PopStarGame.Current.variableBank.historyCoins += 200;
                // Saved before the popup, so the bonus and help are given only once.
                StateManager.Shared.Set<bool>("HelpScreenShown", true);
                StateManager.Shared.Save();

                var helpScreen = new HelpScreen(true);
                helpScreen.handleRestart += new EventHandler<EventArgs>(h_handleRestart);
                Popup(helpScreen);
                return;
            }

            if (StateManager.Shared.Get<bool>("continueGame"))
            {
                cs = ClickState.RestartConfirm;
                var rc = new RestartConfirmScreen();
                rc.handleRestart += new EventHandler<EventArgs>(r_handleRestart);
                Popup(rc);
                return;
            }

            IsCanceled = true;
            IsRoundyCanceled = true; 
            r_handleRestart(sender, e);
        }

        /// <summary>
        /// Detaches itself only when e is the EventArgs.Empty instance; removal with a new delegate
        /// works because delegates with the same target and method compare equal.
        /// </summary>
        void h_handleRestart(object sender, EventArgs e)
        {
            if (e == EventArgs.Empty) (sender as HelpScreen).handleRestart -= new EventHandler<EventArgs>(h_handleRestart);
            playGame();
        }
        void r_handleRestart(object sender, EventArgs e)
        {
            if (e == EventArgs.Empty) (sender as RestartConfirmScreen).handleRestart -= new EventHandler<EventArgs>(r_handleRestart);
            playGame();
        }

        /// <summary>
        /// Does not navigate itself; it queues Play, and Update opens GamePlayScreen after the
        /// dance. isRestarted stops the activation handler from undoing this.
        /// </summary>
        private void playGame()
        {
            cs = ClickState.Play;
            isRestarted = true;
            IsCanceled = true;
            IsRoundyCanceled = true; 
            PopStarGame.Current.restore = false;
        }

        void button_continue_Pressed(object sender, TouchEventArgs e)
        {
            e.Cancel = true; 
            IsCanceled = true;
            IsRoundyCanceled = true; 
            AudioManager.Current.PlaySoundEffect("button_click");
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/MenuScreen/btn_continue_on");
        }

        /// <summary>
        /// Queues Continue; Update later shows StepScreen, whose handleContinue event opens the
        /// game with isContinue true.
        /// </summary>
        void button_continue_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            PopStarGame.Current.restore = false;
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/MenuScreen/btn_continue");
            cs = ClickState.Continue;
        }       
        /// <summary>
        /// Per frame: refresh the recommendation, spawn and move coins, advance the back-off timer,
        /// run the intro, perform a pending action, and raise the characters.
        /// </summary>
        public override void Update(TimeSpan elapsedTime, TimeSpan totalTime)
        {
            base.Update(elapsedTime, totalTime);                      

            if (IsRefreshRecommendButton)
            {
                IsRefreshRecommendButton = false;               
                if (RecommendGameManager.Current.Recommend != null)
                    RecommendGameManager.Current.NextRecommend();
            }
            // Milliseconds is the sub-second part of the TimeSpan, so a frame of one second or
            // more adds only that part.
            coinElapsedTime += elapsedTime.Milliseconds;
            // Spawns one coin per 300 ms or more; resetting to 0 drops the overshoot.
            if (coinElapsedTime > 300)
            {
                coinElapsedTime = 0;
                int kind = 0;
                // Next(5) yields 0 to 4, so only a 4 picks kind 1, which is a 1 in 5 chance of the
                // framed coin texture.
                if (RandomFactory.random.Next(5) > 3)
                    kind = 1;
                // New coins start above the screen, at a random X from ARandomB(-10, 490) and a
                // random Y from ARandomB(-300, -50).
                CoinFallingWSprite cfone= new CoinFallingWSprite(new Vector2(RandomFactory.ARandomB(-10, 490), RandomFactory.ARandomB(-300, -50)), kind == 0 ? coinTexture : coinTextureFrame,kind);
                
                coinLayer.AddChild(cfone);
                coinFallingList.Add(cfone);
            }

            // Walks backwards, so removing a finished coin does not skip the next one; Update on a
            // coin returns true when it is done.
            for (int i = coinFallingList.Count - 1; i >= 0; i--)
            {
                CoinFallingWSprite cf = coinFallingList[i];

                if (cf.Update(elapsedTime, totalTime))
                {
                    coinFallingList.Remove(cf);
                    coinLayer.RemoveChild(cf);
                }
            }

            // Exponential back-off: once timePastSinceLastGet reaches the delay, currentDatio
            // grows and the delay becomes 5·2^currentDatio seconds. For example, 1 gives 10 s, 2
            // gives 20 s and 3 gives 40 s. Only the counter and timer change here.
            if ((Context as PopStarGame).isNeedGetPurchase)
            {
                if ((Context as PopStarGame).timePastSinceLastGet < (Context as PopStarGame).timeDelayToGet)
                {
                    (Context as PopStarGame).timePastSinceLastGet += elapsedTime;
                }
                else
                {
                    (Context as PopStarGame).currentDatio++;
                    (Context as PopStarGame).timePastSinceLastGet = TimeSpan.Zero;
                    (Context as PopStarGame).timeDelayToGet = TimeSpan.FromSeconds(5 * Math.Pow(2, (Context as PopStarGame).currentDatio));
                }
            }
            // The intro starts only after more than 500 ms have accumulated.
            if (introElapsedTime > 500)
            { 
                if (!isOnPosition)
                {
                    // The subtracted term is tiny: for a 16 ms frame it is 20·256/1,000,000, about
                    // 0.005. The speed therefore stays near 3000 px/s, which moves popRoundy about
                    // 48 px per frame.
                    fallingSpeed = 3000 - 20 * elapsedTime.Milliseconds * elapsedTime.Milliseconds / 1000f / 1000f;
                    popRoundy.Position += new Vector2(0, fallingSpeed * elapsedTime.Milliseconds / 1000f);
                    // From y -300, passing y 50 takes about 350 px, roughly eight 16 ms frames;
                    // then the dance phase starts with holdTime at 0.
                    if (popRoundy.Position.Y > DANCE_HOLD_Y)
                    {
                        isOnPosition = true;
                        holdTime = 0;
                        isHolded = false;
                    }
                }
                else
                {
                    holdTime += elapsedTime.Milliseconds;
                    if (!isHolded)
                    {
                        // For the first 800 ms, the position is rebuilt each frame from the base
                        // point (83, 50). Each offset in Config.Vector2s is added, weighted by
                        // Maths.Bernstein(i, count-1, t), where t = holdTime/800; holdTime 400
                        // gives t 0.5.
                        if (holdTime <DANCE_KEEP_TIME)
                        {
                            popRoundy.Position = new Vector2(83,DANCE_HOLD_Y);
                            for(int i = 0;i < Config.Vector2s.Count;i ++)
                            {
                                popRoundy.Position += Maths.Bernstein(i, Config.Vector2s.Count - 1, holdTime / DANCE_KEEP_TIME) * Config.Vector2s[i];
                            }
                        }
                        else
                        {
                            isHolded = true;
                        }
                        if (holdTime > DANCE_KEEP_TIME && Math.Abs(popRoundy.Position.Y - DANCE_HOLD_Y) < 10)
                        {
                            isHolded = true;
                        }
                    }
                    else
                    {
                        // Pending actions run only after the dance; resetting cs afterwards means
                        // each click acts only once.
                        if (IsCanceled)
                        {
                            switch (cs)
                            {
                                case ClickState.Highscore:
                                    HighScoreScreen hss = new HighScoreScreen
                                    {
                                        HSModeFont = Get<SpriteFont>("Shared", "highscoreFont"),
                                        Name = "highscoreScreen",
                                        Orientation = Microsoft.Xna.Framework.DisplayOrientation.PortraitDown
                                    };
                                    hss.BackKeyPressed += new EventHandler<CancelEventArgs>(highscoreScreen_BackKeyPressed);
                                    hss.SubmitBtn_Released += new EventHandler<TouchEventArgs>(highscoreScreen_SubmitBtn_Released);

                                    // For the Lan.ch language, the screen uses the zh-CN culture.
                                    if (PopStarGame.Current.Language == PopStarGame.Lan.ch)
                                    {
                                        hss.HSModeFont = Get<SpriteFont>("Shared", "highscoreFont");
                                        hss.CurrentUICulture = new System.Globalization.CultureInfo("zh-CN");
                                    }
                                    Navigate(hss);
                                    break;
                                case ClickState.Play:
                                    // Starts a new game; isContinue false tells GamePlayScreen not
                                    // to resume.
                                    Navigate(new GamePlayScreen(), new NavigationParameter("isContinue", false));
                                    break;
                                // Not yet rated shows the coin-reward rating popup; already rated
                                // opens the store page directly.
                                case ClickState.RateUs:
                                    if (!StateManager.Shared.Get<bool>("RatedUs"))
                                    {
                                        Popup(new RateCoinScreen());
                                    }
                                    else
                                    {
                                        Navigate("market://details?id=com.example.games.roundypop");  
                                    }
                                    break;
                                // Uses the current recommendation's download with the stored touch
                                // data; with no recommendation, it opens a fixed store page
                                // through an Android Intent.
                                case ClickState.Recommand:
                                    if (RecommendGameManager.Current.Recommend != null)
                                    {
                                        RecommendGameManager.Current.Recommend.AppDownload(sender, e);
                                    }
                                    else
                                    {
                                        Intent marketIntent = Intent.ParseUri("market://details?id=com.example.games.coinmania", IntentUriType.None);
                                        Microsoft.Xna.Framework.Game.Activity.StartActivity(marketIntent);
                                    }
                                    break;
                                case ClickState.Continue:
                                    var ss = new StepScreen();
                                    ss.handleContinue += new EventHandler<EventArgs>(s_handleContinue);
                                    // The isAutoClose parameter is passed to StepScreen; its
                                    // handleContinue event leads to s_handleContinue.
                                    Popup(ss, new NavigationParameter("isAutoClose", true));
                                    break;
                                case ClickState.Shop:
                                    Popup(new IAPPaymentScreen());
                                    break;
                                default:
                                    break;
                            }
                            cs = ClickState.None;
                        }
                    }
                }
        #region 犀牛跳舞
                // With this flag set, the characters stay where they are.
                if (IsRoundyCanceled) return;
                // The characters start rising 300 ms into the hold, 45 px per frame. The boy goes
                // 800 → 215 in 13 steps, then snaps to 200 instead of 170. The girl goes 800 → 305
                // in 11 steps, then snaps to 289. The snap makes the exact y 200 test in the tap
                // handlers succeed.
                if (holdTime > 300 )
                {
                    if(roundyBoy.Position.Y != 200)
                    {
                        if (roundyBoy.Position.Y < 200)
                        {
                            roundyBoy.Position = new Vector2(0, 200);
                        }
                        else
                        {
                            roundyBoy.Position = new Vector2(0, roundyBoy.Position.Y - 45);
                        }
                    }
                    if(roundyGirl.Position.Y != 289)
                     {
                        if (roundyGirl.Position.Y < 289)
                        {
                            roundyGirl.Position = new Vector2(233, 289);
                        }
                        else
                        {
                            roundyGirl.Position = new Vector2(233, roundyGirl.Position.Y - 45);
                        }
                    }
                }
            }
            else
            {
                // Accumulates only until the 500 ms threshold is passed.
                introElapsedTime+=elapsedTime.Milliseconds;
            }
            #endregion
        }

        /// <summary>
        /// Detaches itself when e is EventArgs.Empty, then resumes the saved game.
        /// </summary>
        void s_handleContinue(object sender, EventArgs e)
        {
            if (e == EventArgs.Empty) (sender as StepScreen).handleContinue -= new EventHandler<EventArgs>(s_handleContinue);
            Navigate(new GamePlayScreen(), new NavigationParameter("isContinue", true));
        }

        /// <summary>
        /// Detaches the handlers attached in LoadContent; RecommendGameManager.Current outlives
        /// this screen, so a handler left on Refreshed would keep updating this unloaded screen's
        /// button.
        /// </summary>
        public override void UnloadContent()
        {
            contentManager.Unload();

            RecommendGameManager.Current.Refreshed -= new RecommendGameManager.RefreshHandle(Current_Refreshed);
            recommendButton.Released -= new EventHandler<TouchEventArgs>(recommendMenuEntry_Released);
            BackKeyPressed -= new EventHandler<CancelEventArgs>(MenuScreen_BackKeyPressed);
            StateChanged -= new EventHandler<ScreenStateChangedEventArgs>(MenuScreen_StateChanged);

            contentManager.Unload();

            base.UnloadContent();
        }
        /// <summary>
        /// Shows the icon of the newly refreshed recommendation on the recommend button.
        /// </summary>
        void Current_Refreshed(RecommendApp recommend)
        {
            gameImage = recommend.IconTexture;
            recommendButton.Background = gameImage;
        }
    }
}
