/*
 * Shows a splash layer with a background label and two frame-animated sprites, plays a sound, and
 * queues preloading of shared textures and fonts while also filling the Config route and coin
 * lists. Update counts elapsed time each frame and leaves the splash only when three conditions
 * hold together: more than three seconds have passed, the logo animation sits on its last cell,
 * and the game's background content has stopped loading. It then reads the "FocusScreen" value
 * from shared state to rebuild an earlier screen stack on a new GamePlayScreen or MenuScreen, and
 * sets PopStarGame.Current.restore on most paths. Pressing back at any point exits the game.
 */
using System;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MelraRel.Android.GameFramework.UI;
using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.UI.Control;
using MelraRel.Android.GameFramework.Sprite;

namespace MelraRel.PopStar
{
    /// <summary>
    /// First screen of the game; it decides which screen the player lands on after startup.
    /// </summary>
    public class SplashScreen : GameScreen
    {
        /// <summary>
        /// Owned by this screen alone; the background, logo and url textures come from it and are
        /// released together in UnloadContent.
        /// </summary>
        private ContentManager contentManager;

        public SplashScreen()
        {
            // LoadContent compares against this value to pick sprite positions, so whatever
            // Orientation holds when LoadContent runs decides the layout.
            Orientation = DisplayOrientation.PortraitDown;
        }

        /// <summary>
        /// Total milliseconds spent on this screen, summed from each Update's elapsed time and
        /// compared against 3000.
        /// </summary>
        private double loadingTime;

        /// <summary>
        /// Update reads this sprite's CurrentFrame to tell when the logo animation is done, so it
        /// must be set before the first Update.
        /// </summary>
        private SingleAutomaticSprite LogoSprite;
        private SingleAutomaticSprite webSprite;

        protected override void LoadContent()
        {
            // Back is handled from the moment content loads, so the player can quit without
            // waiting for the splash to end.
            BackKeyPressed += new EventHandler<CancelEventArgs>(SplashScreen_BackKeyPressed);
            // Uses the game's service provider with "Content" as the root, so the asset paths
            // below are relative to that folder.
            contentManager = new ContentManager(PopStarGame.Current.Services, "Content");
            Layer layer = new Layer { ZIndex = 1 };
            AddLayer(layer);

            // The label is added before the sprites so it is the first child of the layer.
            layer.AddChild(new Label() { 
                Background = contentManager.Load<Texture2D>("Textures\\SplashScreen\\bg")
            });
            LogoSprite = new SingleAutomaticSprite();
            LogoSprite.Texture = contentManager.Load<Texture2D>("Textures\\SplashScreen\\logo");
            // The logo sheet is a 7 by 3 grid, which gives 21 cells.
            LogoSprite.SheetSize = new Point(7, 3);
            // Cell size is the texture size divided by the grid; for example, a 700 by 300 texture
            // gives 100 by 100 cells. Integer division drops any remainder pixels at the right or
            // bottom edge.
            LogoSprite.FrameSize = new Point(LogoSprite.Texture.Width / LogoSprite.SheetSize.X, LogoSprite.Texture.Height / LogoSprite.SheetSize.Y);
            LogoSprite.CurrentFrame = new Point(0, 0);
            LogoSprite.Position = new Vector2(104, 258);
            LogoSprite.Scale = 1f;
            // At 100 ms a cell, the 21 cells take about 2.1 seconds, which is less than the 3000
            // ms minimum that Update enforces.
            LogoSprite.TimeSpanPerFrame = TimeSpan.FromMilliseconds(100);
            // With looping off, the sprite is meant to rest on its final cell. Update waits for
            // that cell, (6, 2), before it leaves.
            LogoSprite.IsFrameLoop = false;

            layer.AddChild(LogoSprite);

            webSprite = new SingleAutomaticSprite();
            webSprite.Texture = contentManager.Load<Texture2D>("Textures\\SplashScreen\\url");
            // One column and seven rows, so each cell spans the full texture width and one seventh
            // of its height.
            webSprite.SheetSize = new Point(1, 7);
            // As with the logo, integer division sets the cell size; a texture 350 pixels tall
            // gives cells 50 pixels high.
            webSprite.FrameSize = new Point(webSprite.Texture.Width / webSprite.SheetSize.X, webSprite.Texture.Height / webSprite.SheetSize.Y);
            webSprite.CurrentFrame = new Point(0, 0);
            webSprite.Position = new Vector2(100, 732);
            webSprite.Scale = 1f;
            webSprite.TimeSpanPerFrame = TimeSpan.FromMilliseconds(100);
            webSprite.IsFrameLoop = false;
            layer.AddChild(webSprite);

            // The coordinates above fit PortraitDown. Any other orientation moves both sprites to
            // the second set of positions.
            if (Orientation != DisplayOrientation.PortraitDown)
            {
                LogoSprite.Position = new Vector2(264, 108);
                webSprite.Position = new Vector2(258, 420);
            }
            // The sound starts, PreLoad queues assets, and base.LoadContent runs last, after the
            // layer and its children are in place.
            AudioManager.Current.PlaySoundEffect("splash");
            PreLoad();
            base.LoadContent();
        }

        void SplashScreen_BackKeyPressed(object sender, CancelEventArgs e)
        {
            // Exits the whole game, not just this screen.
            PopStarGame.Current.Exit();
        }

        /// <summary>
        /// Passes group, key and path to LoadSync unchanged, so every PreLoad asset goes through
        /// this single call site.
        /// </summary>
        private void Load<T>(string group, string key, string path) {
            LoadSync<T>(group, key, path);
        }

        public override void Update(TimeSpan elapsedTime, TimeSpan totalTime)
        {
            // Accumulates in milliseconds; a double keeps fractional frame times.
            this.loadingTime += elapsedTime.TotalMilliseconds;

            // All conditions must hold on the same frame. If the logo finishes at about 2.1 s, the
            // screen still waits until loadingTime passes 3000; exactly 3000 does not pass because
            // the test is strict. If background loading is still running after three seconds, the
            // splash keeps showing until it finishes.
            if (this.loadingTime > 3000 && LogoSprite.CurrentFrame.X == LogoSprite.SheetSize.X - 1 && LogoSprite.CurrentFrame.Y == LogoSprite.SheetSize.Y - 1 && !PopStarGame.Current.BackgroundContent.IsLoading)
            {
                // Gets a reference to game's state manager and switches state to game screen.
                // NOTE: use Navigate to navigate to next screen and Popup to popup next screen.
                string value;
                // A null value means no earlier screen was recorded, so the else branch opens the
                // menu.
                if ((value = StateManager.Shared.Get<string>("FocusScreen")) != null)
                {
                    switch (value)
                    {
                        // Rebuilds a game in progress and then re-shows step-related UI on it,
                        // chosen by variableBank.lastState.
                        case "StepScreen":
                            PopStarGame.Current.restore = true;
                            // The new screen is navigated to before PopStepForAnime is called on
                            // it, so the popup is raised on a screen that is already current.
                            if (PopStarGame.Current.variableBank.lastState == GameState.ShowAnime)
                            {
                                PopStarGame.Current.variableBank.state = GameState.ShowAnime;
                                GamePlayScreen gameScreen = new GamePlayScreen();
                                Navigate(gameScreen, new NavigationParameter("isContinue", false));
                                gameScreen.PopStepForAnime();
                            }
                            else if (PopStarGame.Current.variableBank.lastState == GameState.GameOver)
                            {
                                GamePlayScreen screen = new GamePlayScreen();
                                Navigate(screen, new NavigationParameter("isContinue", false));
                                screen.PopStepGameover();
                            }
                            else if (PopStarGame.Current.variableBank.lastState == GameState.Playing)
                            {
                                PopStarGame.Current.variableBank.state = GameState.Playing;
                                GamePlayScreen screen = new GamePlayScreen();
                                Navigate(screen, new NavigationParameter("isContinue", false));
                                // The step popup is opened with isAutoClose set to false.
                                screen.Popup(new StepScreen(), new NavigationParameter("isAutoClose", false));
                            }
                            break;
                        // Both stored values end up in the same place: a fresh game screen with a
                        // pause popup over it.
                        case "GamePlayScreen":
                        case "PauseScreen":
                            PopStarGame.Current.restore = true;
                            GamePlayScreen screen2 = new GamePlayScreen();
                            Navigate(screen2, new NavigationParameter("isContinue", false));
                            // The pause popup receives the game screen it sits over.
                            screen2.Popup(new PauseScreen(screen2));
                            break;
                        case "PublicShareScreen":
                            // The ohMyGodShare flag is checked first, so when it is set it wins
                            // over whatever screenShare holds.
                            if (PopStarGame.Current.variableBank.ohMyGodShare)
                            {
                                PopStarGame.Current.restore = true;
                                GamePlayScreen screen3 = new GamePlayScreen();
                                Navigate(screen3, new NavigationParameter("isContinue", false));
                                PrintScreenHelper.Current.setText(PopStarGame.Current.variableBank.titleForShare);
                                PrintScreenHelper.Current.popupScreen(screen3);
                            }
                            else if ("AchievementListScreen".Equals(PopStarGame.Current.variableBank.screenShare))
                            {
                                PopStarGame.Current.restore = false;
                                MenuScreen to = new MenuScreen();
                                Navigate(to);
                                AchievementListScreen achievementListScreen = new AchievementListScreen();
                                to.Popup(achievementListScreen);
                                // In every share path setText runs before popupScreen, so the
                                // title is set before the share popup appears over the rebuilt
                                // screen.
                                PrintScreenHelper.Current.setText(PopStarGame.Current.variableBank.titleForShare);
                                PrintScreenHelper.Current.popupScreen(achievementListScreen);
                            }
                            else if ("StepScreen".Equals(PopStarGame.Current.variableBank.screenShare))
                            {
                                GamePlayScreen gameScreen = new GamePlayScreen();
                                Navigate(gameScreen, new NavigationParameter("isContinue", false));
                                StepScreen stepScreen = new StepScreen();
                                gameScreen.Popup(stepScreen);
                                PrintScreenHelper.Current.setText(PopStarGame.Current.variableBank.titleForShare);
                                PrintScreenHelper.Current.popupScreen(stepScreen);
                            }
                            else if ("GameoverScreen".Equals(PopStarGame.Current.variableBank.screenShare))
                            {
                                GamePlayScreen gameScreen = new GamePlayScreen();
                                Navigate(gameScreen, new NavigationParameter("isContinue", false));
                                GameoverScreen gameoverScreen = new GameoverScreen();
                                gameScreen.Popup(gameoverScreen);
                                PrintScreenHelper.Current.setText(PopStarGame.Current.variableBank.titleForShare);
                                PrintScreenHelper.Current.popupScreen(gameoverScreen);
                            }
                            else
                            {
                                // Fallback for any other screenShare value: the share popup goes
                                // straight onto a new game screen.
                                GamePlayScreen screen7 = new GamePlayScreen();
                                Navigate(screen7, new NavigationParameter("isContinue", false));
                                PrintScreenHelper.Current.setText(PopStarGame.Current.variableBank.titleForShare);
                                PrintScreenHelper.Current.popupScreen(screen7);
                            }
                            break;
                        case "ShareScreen":
                            // A finished game is not rebuilt; the player returns to the menu with
                            // restore cleared.
                            if (PopStarGame.Current.variableBank.lastState == GameState.GameOver)
                            {
                                PopStarGame.Current.restore = false;
                                MenuScreen to = new MenuScreen();
                                Navigate(to);
                            }
                            else
                            {
                                PopStarGame.Current.restore = true;
                                GamePlayScreen screen8 = new GamePlayScreen();
                                Navigate(screen8, new NavigationParameter("isContinue", false));
                                PrintScreenHelper.Current.setText(PopStarGame.Current.variableBank.titleForShare);
                                // This path uses popupScreenOnly, not popupScreen as the
                                // PublicShareScreen cases do.
                                PrintScreenHelper.Current.popupScreenOnly(screen8);
                            }
                            break;
                        case "CoinNotEnoughScreen":
                            // The coin popup receives the game screen it is shown over.
                            PopStarGame.Current.restore = true;
                            GamePlayScreen screen9 = new GamePlayScreen();
                            Navigate(screen9, new NavigationParameter("isContinue", false));
                            screen9.Popup(new CoinNotEnoughScreen(screen9));
                            break;
                        default:
                            // Any unrecognized stored value is treated like no value: menu with
                            // restore cleared.
                            PopStarGame.Current.restore = false;
                            Navigate(new MenuScreen());
                            break;
                    }
                }
                else
                {
                    // Same result as the default case above, reached when no FocusScreen value is
                    // stored.
                    PopStarGame.Current.restore = false;
                    Navigate(new MenuScreen());
                }
            }
            // Runs on every frame, including the frame on which navigation was just requested, so
            // the sprites keep animating while waiting.
            base.Update(elapsedTime, totalTime);
        }

        /// <summary>
        /// Fills static Config collections and queues asset loads; LoadContent calls it once, after
        /// the sprites are set up.
        /// </summary>
        private void PreLoad()
        {
            // Appends 106 points in a fixed order, from (109, 1865) down to (83, 259). The y
            // values trend downward along the list, so the index order is what defines the
            // sequence of points.
            Config.ROUTE_POINTS.Add(new Vector2(109, 1865));
            Config.ROUTE_POINTS.Add(new Vector2(152, 1819));
            Config.ROUTE_POINTS.Add(new Vector2(175, 1782));
            Config.ROUTE_POINTS.Add(new Vector2(215, 1766));
            Config.ROUTE_POINTS.Add(new Vector2(253, 1783));
            Config.ROUTE_POINTS.Add(new Vector2(271, 1819));
            Config.ROUTE_POINTS.Add(new Vector2(294, 1855));
            Config.ROUTE_POINTS.Add(new Vector2(333, 1876));
            Config.ROUTE_POINTS.Add(new Vector2(382, 1879));
            Config.ROUTE_POINTS.Add(new Vector2(415, 1806));
            Config.ROUTE_POINTS.Add(new Vector2(431, 1749));
            Config.ROUTE_POINTS.Add(new Vector2(416, 1705));
            Config.ROUTE_POINTS.Add(new Vector2(386, 1674));
            Config.ROUTE_POINTS.Add(new Vector2(340, 1674));
            Config.ROUTE_POINTS.Add(new Vector2(298, 1689));
            Config.ROUTE_POINTS.Add(new Vector2(256, 1708));
            Config.ROUTE_POINTS.Add(new Vector2(205, 1717));
            Config.ROUTE_POINTS.Add(new Vector2(153, 1709));
            Config.ROUTE_POINTS.Add(new Vector2(114, 1687));
            Config.ROUTE_POINTS.Add(new Vector2(76, 1635));
            Config.ROUTE_POINTS.Add(new Vector2(108, 1577));
            Config.ROUTE_POINTS.Add(new Vector2(149, 1562));
            Config.ROUTE_POINTS.Add(new Vector2(187, 1582));
            Config.ROUTE_POINTS.Add(new Vector2(201, 1619));
            Config.ROUTE_POINTS.Add(new Vector2(236, 1645));
            Config.ROUTE_POINTS.Add(new Vector2(282, 1649));
            Config.ROUTE_POINTS.Add(new Vector2(323, 1632));
            Config.ROUTE_POINTS.Add(new Vector2(365, 1608));
            Config.ROUTE_POINTS.Add(new Vector2(398, 1571));
            Config.ROUTE_POINTS.Add(new Vector2(408, 1501));
            Config.ROUTE_POINTS.Add(new Vector2(406, 1438));
            Config.ROUTE_POINTS.Add(new Vector2(368, 1417));
            Config.ROUTE_POINTS.Add(new Vector2(324, 1431));
            Config.ROUTE_POINTS.Add(new Vector2(285, 1453));
            Config.ROUTE_POINTS.Add(new Vector2(247, 1475));
            Config.ROUTE_POINTS.Add(new Vector2(201, 1495));
            Config.ROUTE_POINTS.Add(new Vector2(149, 1504));
            Config.ROUTE_POINTS.Add(new Vector2(101, 1494));
            Config.ROUTE_POINTS.Add(new Vector2(70, 1460));
            Config.ROUTE_POINTS.Add(new Vector2(65, 1393));
            Config.ROUTE_POINTS.Add(new Vector2(46, 1335));
            Config.ROUTE_POINTS.Add(new Vector2(62, 1289));
            Config.ROUTE_POINTS.Add(new Vector2(105, 1271));
            Config.ROUTE_POINTS.Add(new Vector2(153, 1274));
            Config.ROUTE_POINTS.Add(new Vector2(193, 1295));
            Config.ROUTE_POINTS.Add(new Vector2(221, 1329));
            Config.ROUTE_POINTS.Add(new Vector2(248, 1363));
            Config.ROUTE_POINTS.Add(new Vector2(294, 1377));
            Config.ROUTE_POINTS.Add(new Vector2(342, 1371));
            Config.ROUTE_POINTS.Add(new Vector2(399, 1306));
            Config.ROUTE_POINTS.Add(new Vector2(361, 1231));
            Config.ROUTE_POINTS.Add(new Vector2(317, 1216));
            Config.ROUTE_POINTS.Add(new Vector2(268, 1217));
            Config.ROUTE_POINTS.Add(new Vector2(220, 1231));
            Config.ROUTE_POINTS.Add(new Vector2(173, 1223));
            Config.ROUTE_POINTS.Add(new Vector2(127, 1206));
            Config.ROUTE_POINTS.Add(new Vector2(93, 1176));
            Config.ROUTE_POINTS.Add(new Vector2(83, 1139));
            Config.ROUTE_POINTS.Add(new Vector2(87, 1100));
            Config.ROUTE_POINTS.Add(new Vector2(111, 1034));
            Config.ROUTE_POINTS.Add(new Vector2(172, 1019));
            Config.ROUTE_POINTS.Add(new Vector2(207, 1044));
            Config.ROUTE_POINTS.Add(new Vector2(212, 1086));
            Config.ROUTE_POINTS.Add(new Vector2(239, 1121));
            Config.ROUTE_POINTS.Add(new Vector2(284, 1133));
            Config.ROUTE_POINTS.Add(new Vector2(328, 1118));
            Config.ROUTE_POINTS.Add(new Vector2(363, 1088));
            Config.ROUTE_POINTS.Add(new Vector2(393, 1053));
            Config.ROUTE_POINTS.Add(new Vector2(408, 1011));
            Config.ROUTE_POINTS.Add(new Vector2(405, 932));
            Config.ROUTE_POINTS.Add(new Vector2(359, 892));
            Config.ROUTE_POINTS.Add(new Vector2(318, 891));
            Config.ROUTE_POINTS.Add(new Vector2(291, 926));
            Config.ROUTE_POINTS.Add(new Vector2(306, 964));
            Config.ROUTE_POINTS.Add(new Vector2(288, 1004));
            Config.ROUTE_POINTS.Add(new Vector2(242, 1008));
            Config.ROUTE_POINTS.Add(new Vector2(206, 980));
            Config.ROUTE_POINTS.Add(new Vector2(175, 946));
            Config.ROUTE_POINTS.Add(new Vector2(155, 911));
            Config.ROUTE_POINTS.Add(new Vector2(129, 852));
            Config.ROUTE_POINTS.Add(new Vector2(153, 792));
            Config.ROUTE_POINTS.Add(new Vector2(191, 782));
            Config.ROUTE_POINTS.Add(new Vector2(228, 802));
            Config.ROUTE_POINTS.Add(new Vector2(261, 829));
            Config.ROUTE_POINTS.Add(new Vector2(302, 835));
            Config.ROUTE_POINTS.Add(new Vector2(339, 817));
            Config.ROUTE_POINTS.Add(new Vector2(369, 783));
            Config.ROUTE_POINTS.Add(new Vector2(366, 739));
            Config.ROUTE_POINTS.Add(new Vector2(331, 710));
            Config.ROUTE_POINTS.Add(new Vector2(353, 655));
            Config.ROUTE_POINTS.Add(new Vector2(292, 643));
            Config.ROUTE_POINTS.Add(new Vector2(264, 672));
            Config.ROUTE_POINTS.Add(new Vector2(236, 702));
            Config.ROUTE_POINTS.Add(new Vector2(199, 725));
            Config.ROUTE_POINTS.Add(new Vector2(161, 717));
            Config.ROUTE_POINTS.Add(new Vector2(142, 679));
            Config.ROUTE_POINTS.Add(new Vector2(165, 640));
            Config.ROUTE_POINTS.Add(new Vector2(199, 611));
            Config.ROUTE_POINTS.Add(new Vector2(238, 579));
            Config.ROUTE_POINTS.Add(new Vector2(291, 510));
            Config.ROUTE_POINTS.Add(new Vector2(273, 433));
            Config.ROUTE_POINTS.Add(new Vector2(258, 389));
            Config.ROUTE_POINTS.Add(new Vector2(212, 352));
            Config.ROUTE_POINTS.Add(new Vector2(161, 344));
            Config.ROUTE_POINTS.Add(new Vector2(118, 311));
            Config.ROUTE_POINTS.Add(new Vector2(83, 259));

            // Eight amounts in fixed order; the last two are both 100, so index order, not value,
            // tells them apart.
            Config.achievementCoins.Add(5);
            Config.achievementCoins.Add(20);
            Config.achievementCoins.Add(30);
            Config.achievementCoins.Add(50);
            Config.achievementCoins.Add(60);
            Config.achievementCoins.Add(80);
            Config.achievementCoins.Add(100);
            Config.achievementCoins.Add(100);

            // Each call names a group ("Shared" or "Game"), a lookup key and a content path. This
            // first path keeps its file extension, while the others below leave it off.
            Load<Texture2D>("Shared", "icon", "Textures\\icon.png");
            Load<SpriteFont>("Shared", "highscoreFont", "Fonts\\Huakang20");
            Load<SpriteFont>("Shared", "MiddleMoneyFont", "Fonts\\money_middle_font");
            Load<Texture2D>("Game", "kuang", "Textures\\GameScreen\\kuang");
            Load<Texture2D>("Game", "levelup_star", "Textures\\GameScreen\\levelup_star");
            // The folder name comes from Language turned into a string. With Lan.ch this gives
            // "Textures\\GameScreen\\ch\\levelclear", and any other value uses its own name as the
            // folder.
            Load<Texture2D>("Game", "levelclear", "Textures\\GameScreen\\" + PopStarGame.Current.Language + "\\levelclear");
            Load<Texture2D>("Game", "guang", "Textures\\GameScreen\\guang");
            Load<Texture2D>("Game", "goldcoin", "Textures\\GameScreen\\goldcoin");
            Load<Texture2D>("Game", "star1", "Textures\\explosions\\star1");
            Load<Texture2D>("Game", "star2", "Textures\\explosions\\star2");
            Load<Texture2D>("Game", "nice", "Textures\\GameScreen\\nice");
            Load<Texture2D>("Game", "nice_light", "Textures\\GameScreen\\nice_light");
            Load<Texture2D>("Game", "perfect1", "Textures\\GameScreen\\perfect1");
            Load<Texture2D>("Game", "perfect2", "Textures\\GameScreen\\perfect2");
            Load<Texture2D>("Game", "mask_squar", "Textures\\GameScreen\\mask_squar");
            Load<Texture2D>("Game", "ohmygod", "Textures\\GameScreen\\ohmygod");
            Load<Texture2D>("Game", "rondy_electricity", "Textures\\GameScreen\\rondy_electricity");
            Load<Texture2D>("Game", "rondy_electricity2", "Textures\\GameScreen\\rondy_electricity2");
            Load<Texture2D>("Game", "impossible", "Textures\\GameScreen\\impossible");
            Load<Texture2D>("Game", "impossible2", "Textures\\GameScreen\\impossible2");
            Load<Texture2D>("Game", "rondy_surprise", "Textures\\GameScreen\\rondy_surprise");
            Load<Texture2D>("Game", "excllent", "Textures\\GameScreen\\excllent");
            Load<Texture2D>("Game", "excllent2", "Textures\\GameScreen\\excllent2");
            Load<Texture2D>("Game", "rotate", "Textures\\GameScreen\\rotate");
            Load<Texture2D>("Game", "hd_scale", "Textures\\GameScreen\\hd_scale");
            Load<Texture2D>("Game", "hd_scroll", "Textures\\GameScreen\\hd_scroll");
            // Unlike levelclear, this path maps Lan.ch to "ch" and every other language to "en". A
            // language with no folder of its own still resolves to an existing one here.
            Load<Texture2D>("Game", "btn_undo", "Textures\\GameScreen\\" + (PopStarGame.Current.Language == PopStarGame.Lan.ch ? "ch" : "en") + "\\btn_undo");
            Load<Texture2D>("Game", "btn_undo_off", "Textures\\GameScreen\\" + (PopStarGame.Current.Language == PopStarGame.Lan.ch ? "ch" : "en") + "\\btn_undo_off");
        }

        public override void UnloadContent()
        {
            // Releases only the textures loaded through this screen's own ContentManager. Assets
            // queued in PreLoad go through LoadSync, not this private field.
            contentManager.Unload();
            base.UnloadContent();
        }
    }
}
