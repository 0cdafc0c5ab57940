/*
 * Hosts a portrait game on Android that boots settings, sounds and leaderboards, keeps a shared
 * VariableBank of player state, and persists it through StateManager across activation changes.
 * Startup runs Initialize, which sets language and modes, starts a background fetch of upload
 * settings and then calls AEGame_Launching; that loads saved state, converts older per-cell board
 * saves once, and shows the splash screen. OnDeactivated writes the board, pauses play and saves,
 * and OnActivated reads those flags back. Game Center radio messages set Config fields that Draw
 * turns into a scrolling banner over the screens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.UI;
using Android.Util;
using System.Net;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using MelraRel.Android.GameFramework.XNA;
using MelraRel.Android.GameFramework.XNA.GameCenter;
using MelraRel.Android.GameFramework.XNA.GameCenter.Models;
using Android.App;
using Android.OS;
using Android.Content;
using MelraRel.Android.GameFramework.XNA.AEHighScore;

namespace MelraRel.PopStar
{
    public class PopStarGame : AEGame
    {
        /// <summary>
        /// Created on the first ShowMessageBox call and reused by every later call, so settings
        /// from one dialog stay on the builder for the next.
        /// </summary>
        private AlertDialog.Builder _builder;
        public UploadParam uParam;
        /// <summary>
        /// isLaunch is set true and restore false by AEGame_Launching.
        /// </summary>
        public bool restore, isLaunch;
        public TimeSpan timePastSinceLastGet = new TimeSpan();
        public float timeDatio;
        public float currentDatio;
        public TimeSpan timeDelayToGet = new TimeSpan();       
        public bool IsApplicationInstancePreserved;
        public bool isNeedGetPurchase = true;
        /// <summary>
        /// Assigned first in the constructor so static helpers such as ShowMessageBox can reach the
        /// running game.
        /// </summary>
        public static PopStarGame Current { get; private set; }
        public Lan Language { get; set; }
        public VariableBank variableBank { get; set; }
        /// <summary>
        /// Chosen once in Initialize and used to pick Chinese or English text for mode labels,
        /// purchase messages and dialogs.
        /// </summary>
        public enum Lan{ en, ch }
       
        public PopStarGame()
        {
            // Set before any other setup so code that goes through Current during construction
            // already sees this instance.
            Current = this;            
            Content.RootDirectory = "Content";
            
            // 333333 ticks of 100 ns each is about 33.3 ms, giving roughly 30 updates per second.
            TargetElapsedTime = TimeSpan.FromTicks(333333);
            InactiveSleepTime = TimeSpan.FromSeconds(1);        
            
            Graphics.IsFullScreen = true;
            // MultiSampleCount is set in the handler because the presentation parameters exist
            // only once the device has been created.
            Graphics.DeviceCreated += Graphics_DeviceCreated;
            Graphics.SupportedOrientations = DisplayOrientation.PortraitDown;
            Graphics.PreferMultiSampling = true;
            Graphics.PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8;
            changeGraphicsSize(DisplayOrientation.PortraitDown);

            UpdateCheck = true;

            GameCenterEnabled = true;
            // These subscriptions are made before Initialize runs; radio messages feed the banner
            // that Draw shows.
            GameCenterManager.Current.MessageReceived += Current_MessageReceived;
            GameCenterManager.Current.ErrorHandler += Current_ErrorHandler;
        }

        protected override void Initialize()
        {
            // This default bank is used only if AEGame_Launching finds no saved "variableBank"
            // entry.
            variableBank = new VariableBank();

            var culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            // Only culture names containing "zh-CN" select Chinese; for example "zh-TW" or "en-US"
            // both give English.
            if (culture.Name.Contains("zh-CN"))
                Language = Lan.ch;
            else
                Language = Lan.en;

            // Mode ids 1 and 2 pair a leaderboard key with a label in the current language, so
            // Language must be set before this array is built.
            GameModes = new[]
            {
                new GameMode(1, "AERoundyPOP_Score_Android", Language==Lan.ch?"分数":"Score", Order.Descending,ScoreFormat.Number),
                new GameMode(2, "AERoundyPOP_Level_Android", Language==Lan.ch?"关卡":"Level",Order.Descending,ScoreFormat.Number)
            };
            // The score mode is the default until something else changes CurrentGameMode.
            CurrentGameMode = GameModes[0];
            Leaderboard.Current.HighScoreAppId = 173;
            Leaderboard.Current.Initialize();
            RecommendGameManager.Initialize(GraphicsDevice, 173);
          
            // Each Config list starts empty here and is filled in order, so readers index entries
            // by position; every list begins and ends with a zero offset and alternates the sign
            // of Y between.
            Config.Vector2s.Add(new Vector2(0, 0));
            Config.Vector2s.Add(new Vector2(0, 400));
            Config.Vector2s.Add(new Vector2(0, -380));
            Config.Vector2s.Add(new Vector2(0, 260));
            Config.Vector2s.Add(new Vector2(0, -300));
            Config.Vector2s.Add(new Vector2(0, 120));
            Config.Vector2s.Add(new Vector2(0, -60));
            Config.Vector2s.Add(new Vector2(0, 0));

            Config.Vector2g.Add(new Vector2(0, 0));
            Config.Vector2g.Add(new Vector2(0, 50));
            Config.Vector2g.Add(new Vector2(0, -45));
            Config.Vector2g.Add(new Vector2(0, 40));
            Config.Vector2g.Add(new Vector2(0, -35));
            Config.Vector2g.Add(new Vector2(0, 30));
            Config.Vector2g.Add(new Vector2(0, -25));
            Config.Vector2g.Add(new Vector2(0, 20));
            Config.Vector2g.Add(new Vector2(0, -15));
            Config.Vector2g.Add(new Vector2(0, 10));
            Config.Vector2g.Add(new Vector2(0, -5));
            Config.Vector2g.Add(new Vector2(0, 0));

            Config.Vector2l.Add(new Vector2(0, 0));
            Config.Vector2l.Add(new Vector2(0, 30));
            Config.Vector2l.Add(new Vector2(0, -28));
            Config.Vector2l.Add(new Vector2(0, 25));
            Config.Vector2l.Add(new Vector2(0, -22));
            Config.Vector2l.Add(new Vector2(0, 19));
            Config.Vector2l.Add(new Vector2(0, -16));
            Config.Vector2l.Add(new Vector2(0, 13));
            Config.Vector2l.Add(new Vector2(0, -10));
            Config.Vector2l.Add(new Vector2(0, 7));
            Config.Vector2l.Add(new Vector2(0, -3));
            Config.Vector2l.Add(new Vector2(0, 0));

            base.Initialize();
            // Runs on a thread-pool thread, so uParam may still be null for a while after startup
            // and is later written from another thread.
            ThreadPool.QueueUserWorkItem(new WaitCallback(FetchRemoteFile));
          
            // Draw depends on this batch for the radio banner.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // Called last so that the language, game modes and default bank already exist when
            // saved state is loaded and the splash screen is queued.
            AEGame_Launching();
        }

        void Current_ErrorHandler(object sender, GameCenterExceptionEventArgs e)
        {
        }

        /// <summary>
        /// Only Radio messages are handled; Draw shows the text and clears Config.isRadio when the
        /// banner timer runs out.
        /// </summary>
        void Current_MessageReceived(object sender, MessageEventArgs e)
        {
            if (e.Type == MessageType.Radio)
            {
                Config.isRadio = true;
                Config.radioAwardName = e.Message;
            }
        }

        public override void OnPropertyUsed(PurchasedProperty property)
        {
            // Product names must split into exactly four dot-separated parts, the fourth being the
            // coin count; for example "a.b.c.100" grants 100 coins.
            var productIds = property.Name.Split('.');
            // A malformed name returns here, before base.OnPropertyUsed, so the base handling is
            // skipped for it.
            if (productIds.Length != 4)
            {
                Log.Warn("ae", "product id format is error after purchase, product id: " + property.Name);
                return;
            }

            int coins;
            // If parsing fails, TryParse leaves coins at 0, so the coins > 0 test below grants
            // nothing and only the base call runs.
            if (!int.TryParse(productIds[3], out coins))
            {
                Log.Error("ae", "error occurs when convert coins count, product id: " + property.Name);
            }
            // Both the spendable coins and the running historyCoins total rise by the same amount.
            if (coins > 0)
            {
                variableBank.coins += coins;
                variableBank.historyCoins += coins;
                if (Language ==PopStarGame.Lan.ch)
                {
                    // The message box is skipped when a Guide dialog is already open, but the
                    // coins are still added and saved.
                    if (!Guide.IsVisible)
                    {
                        Guide.BeginShowMessageBox("恭喜！", string.Format("你获得了{0} 金币。", coins), new List<string> { "确认" }, 0,
                                              MessageBoxIcon.None, null, null);
                    }
                }
                else
                {
                    if (!Guide.IsVisible)
                    {
                        Guide.BeginShowMessageBox("Congratulations", string.Format("You have got {0} coins.", coins), new List<string> { "OK" }, 0,
                                              MessageBoxIcon.None, null, null);
                    }
                }

                // The bank is saved straight away so a purchase is kept even if the app is closed
                // before the next deactivation save.
                StateManager.Shared.Set<VariableBank>("variableBank", variableBank);
                StateManager.Shared.Save();
            }
            base.OnPropertyUsed(property);
        }

        #region draw hengfu
        List<string> strs = new List<string>();
        SpriteBatch spriteBatch;
        Texture2D radio_texture;
        /// <summary>
        /// Start point of the banner text; Draw moves it left and resets it to
        /// Config.hengfuPosition2 once the text has scrolled off.
        /// </summary>
        public Vector2 hengfuPosition = new Vector2(50, 28);
        /// <summary>
        /// Pixels per second, scaled by frame time in Draw, so at -100 the text moves 100 pixels
        /// left each second.
        /// </summary>
        public Vector2 hengfuSpeed = new Vector2(-100, 0);
        #endregion

        private void Graphics_DeviceCreated(object sender, EventArgs e)
        {
            Graphics.GraphicsDevice.PresentationParameters.MultiSampleCount = 4;
        }

        /// <summary>
        /// Filled in LoadContent from Content/EffectData.xml.
        /// </summary>
        public SystemData.EffectList el;

        protected override void LoadContent()
        {
            DefaultFont = Content.Load<SpriteFont>("Fonts/ms24");

            // Each sound is registered under a string key that callers must use as written; for
            // example the key "bigaward" loads the asset "BigAward".
            AudioManager.Current.BackgroundSong = Content.Load<Song>("Audios\\background");
            AudioManager.Current.AddSoundEffect("button_click", Content.Load<SoundEffect>("Audios\\button_click"));
            AudioManager.Current.AddSoundEffect("clear", Content.Load<SoundEffect>("Audios\\clear"));
            AudioManager.Current.AddSoundEffect("gameover", Content.Load<SoundEffect>("Audios\\gameover"));
            AudioManager.Current.AddSoundEffect("get_target", Content.Load<SoundEffect>("Audios\\get_target"));
            AudioManager.Current.AddSoundEffect("falldown", Content.Load<SoundEffect>("Audios\\falldown"));
            AudioManager.Current.AddSoundEffect("select0", Content.Load<SoundEffect>("Audios\\select0"));
            AudioManager.Current.AddSoundEffect("select1", Content.Load<SoundEffect>("Audios\\select1"));
            AudioManager.Current.AddSoundEffect("select2", Content.Load<SoundEffect>("Audios\\select2"));
            AudioManager.Current.AddSoundEffect("SepDisapp", Content.Load<SoundEffect>("Audios\\SepDisapp"));
            AudioManager.Current.AddSoundEffect("pop_star", Content.Load<SoundEffect>("Audios\\pop_star"));
            AudioManager.Current.AddSoundEffect("bigaward", Content.Load<SoundEffect>("Audios\\BigAward"));
            AudioManager.Current.AddSoundEffect("impossible", Content.Load<SoundEffect>("Audios\\impossible"));
            AudioManager.Current.AddSoundEffect("excellent", Content.Load<SoundEffect>("Audios\\excellent"));
            AudioManager.Current.AddSoundEffect("nice", Content.Load<SoundEffect>("Audios\\nice"));
            AudioManager.Current.AddSoundEffect("omygod", Content.Load<SoundEffect>("Audios\\omygod"));
            AudioManager.Current.AddSoundEffect("perfect", Content.Load<SoundEffect>("Audios\\perfect"));
            AudioManager.Current.AddSoundEffect("tonado", Content.Load<SoundEffect>("Audios\\tonado"));
            AudioManager.Current.AddSoundEffect("candy", Content.Load<SoundEffect>("Audios\\candy"));
            AudioManager.Current.AddSoundEffect("saveme", Content.Load<SoundEffect>("Audios\\saveme"));
            AudioManager.Current.AddSoundEffect("roundy1", Content.Load<SoundEffect>("Audios\\roundy1"));
            AudioManager.Current.AddSoundEffect("roundy2", Content.Load<SoundEffect>("Audios\\roundy2"));
            AudioManager.Current.AddSoundEffect("rounie2", Content.Load<SoundEffect>("Audios\\rounie2"));
            AudioManager.Current.AddSoundEffect("walk", Content.Load<SoundEffect>("Audios\\walk"));
            AudioManager.Current.AddSoundEffect("jiao1", Content.Load<SoundEffect>("Audios\\jiao1"));
            AudioManager.Current.AddSoundEffect("jiao2", Content.Load<SoundEffect>("Audios\\jiao2"));
            AudioManager.Current.AddSoundEffect("jiao3", Content.Load<SoundEffect>("Audios\\jiao3"));
            AudioManager.Current.AddSoundEffect("pass", Content.Load<SoundEffect>("Audios\\pass"));
            AudioManager.Current.AddSoundEffect("falldowngameover", Content.Load<SoundEffect>("Audios\\falldowngameover"));
            AudioManager.Current.AddSoundEffect("splash", Content.Load<SoundEffect>("Audios\\splash"));
            AudioManager.Current.AddSoundEffect("Achievement", Content.Load<SoundEffect>("Audios\\Achievement"));

            // The effect table is read straight from the title container with XmlSerializer
            // instead of through the content pipeline.
            using (var fileStream = TitleContainer.OpenStream("Content/EffectData.xml"))
            {
                var serializer = new XmlSerializer(typeof(SystemData.EffectList));
                el = serializer.Deserialize(fileStream) as SystemData.EffectList;
            }

            radio_texture = Content.Load<Texture2D>("Textures/radio");    
        }

        protected override void UnloadContent()
        {            
        }
        
        protected override void Update(GameTime gameTime)
        {
            // Any exception from the base update is caught and dropped, so one failing frame does
            // not end the game loop.
            try
            {
                base.Update(gameTime);
            }
            catch (Exception e)
            {
            }
        }

        float DrawTime;

        protected override void Draw(GameTime gameTime)
        {
            try
            {
                // The screens draw first through base.Draw, so the banner below is drawn on top of
                // them.
                GraphicsDevice.Clear(Color.Black);
                
                base.Draw(gameTime);
                if (Config.isRadio)
                {
                    // radioTime counts down in seconds of elapsed frame time; if it starts at 30
                    // the text stays still for 5 seconds and then scrolls.
                    Config.radioTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                    if (Config.radioTime <= 25)
                    {
                        hengfuPosition += hengfuSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;

                        // The text wraps once it is fully past the left edge: with text width 200
                        // and hengfuPosition1.X of 50, the reset happens when X reaches -(200 + 60
                        // - 50) = -210.
                        if (hengfuPosition.X <= -(DefaultFont.MeasureString(Config.radioAwardName).X + 60 - Config.hengfuPosition1.X))
                        {
                            hengfuPosition = Config.hengfuPosition2;
                        }
                    }
                    // When the timer runs out it is set back to 30 for the next message and the
                    // banner is switched off; this frame still draws it.
                    if (Config.radioTime <= 0)
                    {
                        Config.radioTime = 30;
                        Config.isRadio = false;
                    }
                    spriteBatch.Begin();
                    spriteBatch.Draw(radio_texture, new Vector2(0, 0), Color.White);
                    spriteBatch.End();

                    // The scissor rectangle must be set before a Begin whose rasterizer state
                    // turns scissor testing on; text outside the 380 by 100 box at (50, 20) is
                    // clipped.
                    spriteBatch.GraphicsDevice.ScissorRectangle = new Rectangle(50, 20, 380, 100);
                    spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, new RasterizerState { ScissorTestEnable = true }, null, Matrix.Identity);

                    spriteBatch.DrawString(DefaultFont, Config.radioAwardName, hengfuPosition, Color.White);
                    spriteBatch.End();
                }
            }
            catch (Exception ex)
            { }
        }

        private static bool isMessageBoxShow;
     /// <summary>
     /// Shows an Android alert dialog with an OK button and, if requested, a Cancel button,
     /// labelled in the current language, and then runs the calling thread's message loop.
     /// </summary>
     public static  void ShowMessageBox(string message, string title = "", bool showCancelButton = false)
        {
            // While a dialog opened here is showing, later calls return at once; the DismissEvent
            // handler clears the flag.
            if (isMessageBoxShow) return;

            // Prepares a message loop on the calling thread so the dialog can be created and shown
            // from it.
            Looper.Prepare();
            var isChinese = Current.Language == Lan.ch;

            // Build a new alert dialog
            if (Current._builder == null)
            {
                Current._builder = new AlertDialog.Builder(Game.Activity);
            }
            var builder = Current._builder;
            AlertDialog dialog = null;

            // Set the title and message, we dont need a theme.
            builder.SetMessage(message);
            // An empty or null title is replaced by a default "Tips" heading in the current
            // language.
            builder.SetTitle(string.IsNullOrEmpty(title) ? (isChinese ? "提示" : "Tips") : title);

            // Use the simple confirmation
            builder.SetPositiveButton(isChinese ? "确定" : "OK", (s, e) => dialog.Dismiss());
            if (showCancelButton)
            {
                builder.SetNegativeButton(isChinese ? "取消" : "Cancel", (s, e) => dialog.Dismiss());
            }
            // The dialog local is assigned here, before any button can be clicked, so the button
            // lambdas that capture it see the created dialog.
            dialog = builder.Create();

            // clean up when dismissed the dialog
            dialog.DismissEvent += (s, e) => isMessageBoxShow = false;
            // Show the alert
            dialog.Show();
            isMessageBoxShow = true;

            // Have to unblock the UI process so that we can call show
            Looper.Loop();
        }
        
        /// <summary>
        /// Runs once at the end of Initialize: loads saved player settings, converts old board
        /// saves if needed, saves, and queues the splash screen.
        /// </summary>
        private void AEGame_Launching()
        {
            StateManager.Shared.Set<string>("FocusScreen", "MenuScreen");

            // A saved bank replaces the default one from Initialize; without one the default
            // stays.
            if (StateManager.Shared.Get<VariableBank>("variableBank") != null)
            {
                variableBank = StateManager.Shared.Get<VariableBank>("variableBank");
            }
            AudioManager.Current.IsPlaySounds = variableBank.IsPlaySounds;
            // 检查当前是否有音乐在播放，例如来自QQ音乐的应用
            // 如果有，则默认本地后台音乐不播放
            if (((BubbleActivity)Game.Activity).AudioManager.IsMusicActive)
            {
                // This also changes the stored setting, so local music stays off in later sessions
                // until the player turns it back on.
                variableBank.IsPlayMusic = false;
            }
            AudioManager.Current.IsPlayMusic = variableBank.IsPlayMusic;

            // The conversion runs only until the flag is saved as true, so each install converts
            // old data once.
            if (!StateManager.Shared.Get<bool>("RestoredFromPreviousVersion"))
            {
                RestoreFromPreviousVersion();
                StateManager.Shared.Set<bool>("RestoredFromPreviousVersion", true);
            }
            StateManager.Shared.Save();
            
            restore = false;
            isLaunch = true;
            Screens.AddScreen(new SplashScreen());
        }
        
        /// <summary>
        /// Handles a return to the foreground: rebuilds screens if they are gone, and puts back the
        /// game state that OnDeactivated replaced with Pause.
        /// </summary>
        protected override void OnActivated(object sender, EventArgs e)
        {
            base.OnActivated(sender, e);
            // If the activity is not marked paused, nothing more is done here.
            if (!((BubbleActivity)Game.Activity).isPaused)
            {
                return;
            }
            // No screens means the screen stack was not kept, so play restarts from the splash
            // screen with the bank reloaded from storage.
            if (Screens.Count == 0)
            {
                Screens.AddScreen(new SplashScreen());
                variableBank = StateManager.Shared.Get<VariableBank>("variableBank");
                AudioManager.Current.IsPlaySounds = variableBank.IsPlaySounds;
                AudioManager.Current.IsPlayMusic = variableBank.IsPlayMusic;

                // isPauseSave is written true by OnDeactivated only when it forced a Pause, so
                // restoring lastState undoes that forced pause.
                if (StateManager.Shared.Get<bool>("isPauseSave"))
                {
                    variableBank.state = variableBank.lastState;
                }
            }
            else
            {
                // With screens still present, the menu is told to refresh its recommend button and
                // IsApplicationInstancePreserved marks that the live instance was kept.
                MenuScreen menuScreen;
                if (Screens.FocusScreen is MenuScreen)
                {
                    menuScreen = Screens.FocusScreen as MenuScreen;
                    menuScreen.IsRefreshRecommendButton = true;
                }
                if (StateManager.Shared.Get<bool>("isPauseSave"))
                {
                    variableBank.state = variableBank.lastState;
                }
                IsApplicationInstancePreserved = true;
            }           
        }

        /// <summary>
        /// Runs when the app goes to the background: saves the board, forces a Pause state that
        /// OnActivated can undo, and writes the bank and focused screen name.
        /// </summary>
        protected override void OnDeactivated(object sender, EventArgs e)
        {
            base.OnDeactivated(sender, e);            
            // Marked on every deactivation, whatever caused it.
            variableBank.hasGoToStoreDeactivated = true;
            PrintScreenHelper.Current.SaveData();

            RecommendGameManager.Current.OnDeactivated();            

            // With no screens at all, neither branch runs, so continueGame and isPauseSave keep
            // their earlier stored values.
            if (Screens.Count > 0)
            {
                // GetScreen returns null when no gameplay screen exists, which takes the else
                // branch and clears isPauseSave.
                var gameplay = (GamePlayScreen)Screens.GetScreen("GamePlayScreen");
                if (gameplay != null)
                {
                    // A finished game is neither saved nor paused; the check after this block
                    // stores continueGame as false for it.
                    if (variableBank.state != GameState.GameOver)
                    {
                        StateManager.Shared.Set<bool>("continueGame", true);
                        // In Roll state the board is saved only if it has at least one jewel, and
                        // IsAllJewelsNull records which case was taken.
                        if (variableBank.state == GameState.Roll)
                        {
                            if (!gameplay.IsAllJewelsNull())
                            {
                                gameplay.saveJewels();
                                StateManager.Shared.Set<bool>("IsAllJewelsNull", false);
                            }
                            else
                            {
                                StateManager.Shared.Set<bool>("IsAllJewelsNull", true);
                            }
                        }
                        else
                        {
                            gameplay.saveJewels();
                            StateManager.Shared.Set<bool>("IsAllJewelsNull", false);
                        }

                        // A game already in Pause keeps its earlier lastState, so returning
                        // restores the state from before the player paused.
                        if (variableBank.state != GameState.Pause)
                        {
                            variableBank.lastState = variableBank.state;
                            variableBank.state = GameState.Pause;
                            StateManager.Shared.Set<bool>("isPauseSave", true);
                        }  
                    }
                }
                else
                {
                    StateManager.Shared.Set<bool>("isPauseSave", false);
                }
            }

            // Checked outside the screen test so a game-over state always clears continueGame,
            // even when no gameplay screen is found.
            if (variableBank.state == GameState.GameOver)
            {
                StateManager.Shared.Set<bool>("continueGame", false);
            }
            
            StateManager.Shared.Set<VariableBank>("variableBank", variableBank);            
            if (Screens.FocusScreen != null)
            {
                // The focused screen's type name is stored; AEGame_Launching sets it back to
                // "MenuScreen" on a fresh launch.
                StateManager.Shared.Set<string>("FocusScreen", Screens.FocusScreen.GetType().Name);
            }            
            StateManager.Shared.Save();
        }
		
		private void Game_Deactivated(object sender, EventArgs e)
		{
		}
        /// <summary>
        /// Runs on the thread pool from Initialize and asks for the upload settings with an
        /// asynchronous HTTP GET; the response is read in the callback.
        /// </summary>
        public void FetchRemoteFile(object state)
        {
            // The current tick count is appended as a query string so each request URL differs.
            var req1 = (HttpWebRequest)WebRequest.Create(new Uri("http://www.game-settings.example/gamesolutions/RoundyPopUploadSettings.xml?" + DateTime.Now.Ticks));
            req1.BeginGetResponse(new AsyncCallback(r =>
            {

                try
                {
                    var req = (HttpWebRequest)r.AsyncState;
                    // The using declarations dispose the response, stream and reader when the try
                    // block ends, after deserialization.
                    using var response = (HttpWebResponse)req.EndGetResponse(r);
                    using var stream = response.GetResponseStream();
                    var serializer = new XmlSerializer(typeof(UploadSettings));
                    // The reader prohibits DTDs and has no resolver, so the downloaded XML cannot
                    // pull in external entities.
                    using var reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
                    var setting = (UploadSettings)serializer.Deserialize(reader);
                    // uParam changes only when the document holds an Upload element; otherwise it
                    // keeps its earlier value.
                    if (setting != null && setting.Upload != null)
                    {
                        uParam = setting.Upload;
                    }


                }
                catch
                {

                }

                // Network, HTTP or parse failures are all caught above, and then the bundled
                // settings file is used if uParam is still null.
                if (uParam == null)
                {
                    getDefaultSetting();
                }
            }), req1);
        }

        /// <summary>
        /// Loads upload settings from the bundled RoundyPopUploadSettings.xml; on any error uParam
        /// stays as it was, which may be null.
        /// </summary>
        public void getDefaultSetting()
        {
            var serializer = new XmlSerializer(typeof(UploadSettings));

            try
            {
                using var stream1 = TitleContainer.OpenStream("RoundyPopUploadSettings.xml");

                var setting = (UploadSettings)serializer.Deserialize(stream1);
                if (setting != null && setting.Upload != null)
                {
                    uParam = setting.Upload;
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Deserializes the bundled EventSummary.xml into a local EventMetrics; errors opening or
        /// parsing it are caught and ignored.
        /// </summary>
        public void getDefaultLevel()
        {
            var serializer = new XmlSerializer(typeof(EventMetrics));
            try
            {
                using var stream2 = TitleContainer.OpenStream("EventSummary.xml");

                var metrics = (EventMetrics)serializer.Deserialize(stream2);
            }
            catch (Exception e)
            {
             
            }
        }
               
	    /// <summary>
	    /// Writes the current bank to StateManager and saves it.
	    /// </summary>
	    private void Current_Closing(object sender, EventArgs e)
	    {
	        StateManager.Shared.Set<VariableBank>("variableBank", variableBank);
	        StateManager.Shared.Save();
	    }

        /// <summary>
        /// get the old data to restore
        /// </summary>

        private void RestoreFromPreviousVersion()
        {
            // Old saves hold one RoundyBank per cell under "roundy_N", where N = row * 10 + column
            // runs 0 to 99; the loops visit them in that same order.
            int index = 0;
            variableBank.clickSteps = new List<Point>();
            // jews_origin holds sprites at their saved origin cell, and jews_end holds them at the
            // last cell of their step list.
            var jews_origin = new RbkSprite[10, 10];
            var jews_end = new RbkSprite[10, 10];
            bool isApplyRestore = false;
            for (int r = 0; r < 10; r++)
            {
                for (int c = 0; c < 10; c++)
                {
                    // A null entry means that cell had no saved jewel, and its slot in both grids
                    // stays empty.
                    var bank = StateManager.Shared.Get<RoundyBank>(string.Format("{0}_{1}", "roundy", index.ToString()));
                    if (bank != null)
                    {
                        var jew = new RbkSprite(bank.TextureName);
                        isApplyRestore = true;
                        jew.OriRow = bank.OriRow;
                        jew.OriCol = bank.OriCol;

                        // Old "purple" entries are renamed to "lpurple" for both texture and name;
                        // every other name is copied unchanged.
                        if ("purple".Equals(bank.TextureName))
                        {
                            jew.TextureName = "lpurple";
                            jew.jewName = "lpurple";
                        }
                        else
                        {
                            jew.TextureName = bank.TextureName;
                            jew.jewName = bank.jewName;
                        }

                        jew.blinkFrequney = bank.blinkFrequney;
                        jew.clearWaitTime = bank.clearWaitTime;
                        jew.disAppearIndex = bank.disAppearIndex;
                        jew.effected = bank.effected;
                        jew.fallDistance = bank.fallDistance;
                        jew.frameSelected = bank.frameSelected;
                        jew.initPositionY = bank.initPositionY;
                        jew.isBeginFalling = bank.isBeginFalling;
                        jew.isDispearing = bank.isDispearing;
                        jew.isFallingHandled = bank.isFallingHandled;
                        jew.isHandledClear = bank.isHandledClear;
                        jew.isBomb = bank.isBomb;
                        jew.isReadyToBeClear = bank.isReadyToBeClear;
                        jew.isSelected = bank.isSelected;
                        jew.keepTime = bank.keepTime;
                        jew.keepTimeNow = bank.keepTimeNow;
                        jew.keepTimeToBomb = bank.keepTimeToBomb;
                        jew.moveSteps = bank.moveSteps;
                        jew.moveToLeftDistance = bank.moveToLeftDistance;
                        jew.notDrawJewel = bank.notDrawJewel;
                        jew.Position = bank.Position;
                        jew.R = bank.R;
                        jew.rotateAngle = bank.rotateAngle;
                        jew.rotateAngleSelf = bank.rotateAngleSelf;
                        jew.rotateScale = bank.rotateScale;
                        jew.RP = bank.RP;
                        jew.scaleCountDown = bank.scaleCountDown;
                        jew.score = bank.score;
                        jew.shakedY = bank.shakedY;
                        jew.startSpeed = bank.startSpeed;
                        jew.state = bank.state;
                        jew.t = bank.t;  

                        // Jewels caught in an undo animation are reset to a still Normal state at
                        // scale 1 with t cleared, so the board loads without a half-finished undo.
                        if (jew.state == RoundyState.UndoScale || jew.state == RoundyState.UndoMove)
                        {
                            jew.isBomb = false;
                            jew.state = RoundyState.Normal;
                            jew.t = 0;
                            jew.rotateScale = 1;
                        }

                        jew.targetPositionY = bank.targetPositionY;
                        jews_origin[r, c] = jew;
                        // Requires variableBank.jewSteps to have a non-empty step list for each
                        // saved cell; the last entry is where the jewel ended up.
                        var jewStepList = variableBank.jewSteps[r][c];
                        var jewStepToDraw = jewStepList[jewStepList.Count - 1];
                        // (-1, -1) marks a jewel with no end cell; it is placed back at its saved
                        // Row and Col instead and left out of jews_end.
                        if (jewStepToDraw.X != -1 && jewStepToDraw.Y != -1)
                        {
                            jews_end[(int)jewStepToDraw.X, (int)jewStepToDraw.Y] = jew;
                            jew.resetCellPosition((int)jewStepToDraw.X, (int)jewStepToDraw.Y);
                            variableBank.tmpCount++;
                        }
                        else
                        {
                            jew.resetCellPosition(bank.Row, bank.Col);
                        }
                    }
                    index++;
                }
            }
            // Finding any saved jewel marks the game as continuable and sets Config.isUpdatedNow.
            if (isApplyRestore)
            {
                StateManager.Shared.Set<bool>("continueGame", true);
                Config.isUpdatedNow = true;
            }
            if (jews_origin != null)
            {
                // Collects the origin keys of jewels written in the first pass, so the second pass
                // does not overwrite them.
                List<int> keepJews = new List<int>();
                for (int r = 0; r < 10; r++)
                {
                    for (int c = 0; c < 10; c++)
                    {
                        var jew = jews_end[r, c];
                        if (jew != null)
                        {
                            // The save key comes from the jewel's origin, while jewels_row and
                            // jewels_col hold its end cell; for example a jewel from (2,3) ending
                            // at (5,3) is saved as "roundy_23" with row 5 and column 3, shown.
                            var key = jew.OriRow * 10 + jew.OriCol;
                            keepJews.Add(key);
                            var banker = new RoundyBank();
                            banker.jewels_row = r;
                            banker.jewels_col = c;
                            banker.isOnShow = true;
                            banker = saveRoundyBank(banker, jew);
                            
                            StateManager.Shared.Set(string.Format("{0}_{1}", "roundy", key.ToString()), banker);
                        }
                    }
                }
                index = 0;
                for (int r = 0; r < 10; r++)
                {
                    for (int c = 0; c < 10; c++)
                    {
                        // mm uses the same row * 10 + column scheme as the keys above, so it
                        // matches keepJews entries.
                        var mm = r * 10 + c;
                        // Origins not kept are rewritten either as hidden jewels (isOnShow false)
                        // or as null entries for empty cells.
                        if (!keepJews.Contains(mm))
                        {
                            var jew = jews_origin[r, c];
                            if (jew != null)
                            {
                                var banker = new RoundyBank();
                                banker.isOnShow = false;
                                banker = saveRoundyBank(banker, jew);
                                StateManager.Shared.Set(string.Format("{0}_{1}", "roundy", mm.ToString()), banker);
                            }
                            else
                            {
                                StateManager.Shared.Set<RoundyBank>(string.Format("{0}_{1}", "roundy", mm.ToString()), null);
                            }
                            index++;
                        }
                    }
                }
                // One save at the end commits all rewritten cells together.
                StateManager.Shared.Save();
            }           
        }

        /// <summary>
        /// Copies the sprite's cell, end, animation and score fields into rb and returns the same
        /// instance, so values the caller set first, such as isOnShow, jewels_row and jewels_col,
        /// are kept.
        /// </summary>
        private RoundyBank saveRoundyBank(RoundyBank rb, RbkSprite jew)
        {
            rb.Col = jew.Col;
            rb.Row = jew.Row;
            rb.OriRow = jew.OriRow;
            rb.OriCol = jew.OriCol;
            rb.endRow = jew.endRow;
            rb.endCol = jew.endCol;
            rb.endRowStep = jew.endRowStep;
            rb.jewName = jew.jewName;
            rb.TextureName = jew.TextureName;
            rb.blinkFrequney = jew.blinkFrequney;
            rb.clearWaitTime = jew.clearWaitTime;
            rb.disAppearIndex = jew.disAppearIndex;
            rb.effected = jew.effected;
            rb.fallDistance = jew.fallDistance;
            rb.frameSelected = jew.frameSelected;
            rb.initPositionY = jew.initPositionY;
            rb.isBeginFalling = jew.isBeginFalling;
            rb.isDispearing = jew.isDispearing;
            rb.isFallingHandled = jew.isFallingHandled;
            rb.isHandledClear = jew.isHandledClear;
            rb.isBomb = jew.isBomb;
            rb.isReadyToBeClear = jew.isReadyToBeClear;
            rb.isSelected = jew.isSelected;
            rb.keepTime = jew.keepTime;
            rb.keepTimeNow = jew.keepTimeNow;
            rb.keepTimeToBomb = jew.keepTimeToBomb;
            rb.moveSteps = jew.moveSteps;
            rb.moveToLeftDistance = jew.moveToLeftDistance;
            rb.notDrawJewel = jew.notDrawJewel;
            rb.Position = jew.Position;
            rb.R = jew.R;
            rb.rotateAngle = jew.rotateAngle;
            rb.rotateAngleSelf = jew.rotateAngleSelf;
            rb.rotateScale = jew.rotateScale;
            rb.RP = jew.RP;
            rb.scaleCountDown = jew.scaleCountDown;
            rb.score = jew.score;
            rb.shakedY = jew.shakedY;
            rb.startSpeed = jew.startSpeed;
            rb.state = jew.state;
            rb.t = jew.t;
            rb.targetPositionY = jew.targetPositionY;
            return rb;
        }
    }
}
