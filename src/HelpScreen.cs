/*
 * Shows a four-page help screen with swipe and button navigation. LoadContent builds one layer
 * holding a background, a caption, menu/previous/next/contact buttons, a version label and six
 * text labels, then calls showHelp to fill them for page showIndex. Pages change through the
 * previous and next buttons, or through horizontal swipes: FreeDrag deltas add up in dragX and are
 * acted on at DragComplete. isFirstTime, fixed in the constructor, decides whether the menu button
 * appears and whether leaving raises handleRestart. Each button handler swaps in a pressed texture
 * and plays a click on press, then restores the texture and acts on release.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using System;
using System.ComponentModel;
using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.Input;
using MelraRel.Android.GameFramework.UI;
using MelraRel.Android.GameFramework.UI.Control;

namespace MelraRel.PopStar
{
    public class HelpScreen : GameScreen
    {
        /// <summary>
        /// Current page, from 1 to 4; each path that changes it clamps it to that range.
        /// </summary>
        private int showIndex = 1;
        /// <summary>
        /// Raised by Screen_BackKeyPressed only when isFirstTime is set, and by nextButton_Released
        /// when it fires on page 4.
        /// </summary>
        public event EventHandler<EventArgs> handleRestart;
        private Label background;
        ContentManager contentManager;
        private Texture2D help1;
        private Texture2D help2;
        private Texture2D help3;
        private Texture2D help4;
        
        private Label l1, l2, l3, l4, l5, l6;
        private Button menuButton;
        private Button previousButton;
        private Button nextButton;
        private Button contactUs;
        private Label version;
        /// <summary>
        /// Sum of horizontal FreeDrag movement since the last DragComplete; positive means a
        /// rightward drag.
        /// </summary>
        private float dragX;
        /// <summary>
        /// When set, the menu button stays hidden, and the back key raises handleRestart before the
        /// screen exits.
        /// </summary>
        private bool isFirstTime;

        #region Initialization

        public HelpScreen(bool isFirstTime)
        {
            this.Name = "HelpScreen";
            Orientation = DisplayOrientation.PortraitDown;
            // HandleInput acts only on these two gesture types.
            this.EnabledGestures = GestureType.DragComplete | GestureType.FreeDrag;
            this.isFirstTime = isFirstTime;
        }

        // Load graphics content for the screen
        protected override void LoadContent()
        {
            // Subscribed here and removed in UnloadContent, so the handler lives only while the
            // content is loaded.
            this.BackKeyPressed += new EventHandler<CancelEventArgs>(Screen_BackKeyPressed);
            // A ContentManager owned by this screen, so that UnloadContent releases every texture
            // and font loaded here. That includes the pressed-state textures the button handlers
            // load later; ContentManager returns the cached asset when the same name is loaded
            // again.
            contentManager = new ContentManager(PopStarGame.Current.Services, "Content");
            help1 = contentManager.Load<Texture2D>("Textures/HelpScreen/help1");
            help2 = contentManager.Load<Texture2D>("Textures/HelpScreen/help2");
            help3 = contentManager.Load<Texture2D>("Textures/HelpScreen/help3");
            help4 = contentManager.Load<Texture2D>("Textures/HelpScreen/help4");

            Layer layer = new Layer() { ZIndex = 1 };
            this.AddLayer(layer);

            // Starts on the first page image; showHelp reassigns the background on every page
            // change.
            background = new Label() { Background = contentManager.Load<Texture2D>("Textures/HelpScreen/help1") };
            layer.AddChild(background);

            Label caption = new Label();
            caption.Position = new Vector2(168, 26);
            // The caption texture comes from a folder named after the current language.
            caption.Background = contentManager.Load<Texture2D>("Textures/HelpScreen/"+PopStarGame.Current.Language+"/bg_help");
            layer.AddChild(caption);
            
            menuButton = new Button();
            menuButton.Background = contentManager.Load<Texture2D>("Textures/HelpScreen/btn_menu");
            menuButton.Position = new Vector2(10, 641);
            menuButton.Pressed += new EventHandler<TouchEventArgs>(backButton_Pressed);
            menuButton.Released += new EventHandler<TouchEventArgs>(backButton_Released);
            layer.AddChild(menuButton);
            menuButton.Visible = true;

            previousButton = new Button();
            previousButton.Background = contentManager.Load<Texture2D>("Textures/HelpScreen/previous");
            // The previous button shares the menu button's spot at (10, 641). showHelp never shows
            // both at once: page 1 hides previous, and pages 2 to 4 either hide menu or move it to
            // (407, 641).
            previousButton.Position = new Vector2(10, 641);
            previousButton.Pressed += new EventHandler<TouchEventArgs>(previousButton_Pressed);
            previousButton.Released += new EventHandler<TouchEventArgs>(previousButton_Released);
            previousButton.Visible = false;
            layer.AddChild(previousButton);

            nextButton = new Button();
            nextButton.Background = contentManager.Load<Texture2D>("Textures/HelpScreen/next");
            // Next sits at (407, 641), the same spot the menu button takes on page 4 when next is
            // hidden.
            nextButton.Position = new Vector2(407, 641);
            nextButton.Pressed += new EventHandler<TouchEventArgs>(nextButton_Pressed);
            nextButton.Released += new EventHandler<TouchEventArgs>(nextButton_Released);
            layer.AddChild(nextButton);

            contactUs = new Button();
            contactUs.Background = contentManager.Load<Texture2D>("Textures/HelpScreen/btn_contactus");
            contactUs.Position = new Vector2(376, 0);
            contactUs.Pressed += new EventHandler<TouchEventArgs>(contactUs_Pressed);
            contactUs.Released += new EventHandler<TouchEventArgs>(contactUs_Released);
            layer.AddChild(contactUs);

            version = new Label();
            version.Position = new Vector2(380, 720);
            version.Visible = false;
            version.Text = "v 1.0.0.0";
            version.Color = Color.White;
            version.Font = contentManager.Load<SpriteFont>("Fonts\\RockoUltraFLF16");
            layer.AddChild(version);

            // Each load starts again on page 1.
            this.showIndex = 1;

            // Language Lan.ch uses a different 25-point font; every other language uses the other
            // one.
            SpriteFont font = contentManager.Load<SpriteFont>(PopStarGame.Current.Language == PopStarGame.Lan.ch ? "Fonts\\Huakang25" : "Fonts\\RockoUltraFLF25");  
            
            // All six labels share one font. showHelp gives them their positions and text for each
            // page, and an empty string blanks a line.
            l1 = new Label();
            l1.Color = Color.White;
            l1.Font = font;
            layer.AddChild(l1);
            l2 = new Label();
            l2.Color = Color.White;
            l2.Font = font;
            layer.AddChild(l2);
            l3 = new Label();
            l3.Color = Color.White;
            l3.Font = font;
            layer.AddChild(l3);
            l4 = new Label();
            l4.Color = Color.White;
            l4.Font = font;
            layer.AddChild(l4);
            l5 = new Label();
            l5.Color = Color.White;
            l5.Font = font;
            layer.AddChild(l5);
            l6 = new Label();
            l6.Color = Color.White;
            l6.Font = font;
            layer.AddChild(l6);
            
            // Must run after every control exists, because showHelp writes to all of them.
            showHelp();

            base.LoadContent();
        }

        #endregion

        #region Update

        #endregion

        #region HandleInput
        public override bool HandleInput(InputState input)
        {
            // The base class handles input first; this screen then always reports the input as
            // handled by returning true.
            base.HandleInput(input);
            foreach (GestureSample sample in input.Gestures)
            {
                switch (sample.GestureType)
                {
                    case GestureType.DragComplete:
                        // The swipe threshold is 20 units on the summed drag. For example, deltas
                        // of +8, +9 and +6 sum to 23, so the page goes back one; a sum between -20
                        // and 20 changes nothing. Swipes stop at pages 1 and 4 and, unlike the
                        // next button, never exit the screen or raise handleRestart.
                        if (this.dragX > 20.0)
                        {
                            if (showIndex > 1)
                            {
                                this.showIndex--;
                            }
                            this.showHelp();
                        }
                        else if (this.dragX < -20.0)
                        {
                            if (showIndex < 4)
                            {
                                this.showIndex++;
                            }
                            this.showHelp();
                        }
                        // Reset after every DragComplete, even below the threshold, so a short
                        // drag does not carry into the next one.
                        this.dragX = 0f;
                        break;
                    case GestureType.FreeDrag:
                        this.dragX += sample.Delta.X;
                        break;
                    default:
                        break;
                }
            }
            return true;
        }
        #endregion

        #region Draw
        // Unload graphics content for the screen.
        public override void UnloadContent()
        {
            // Detaches the back-key handler, then releases everything this screen's ContentManager
            // loaded.
            BackKeyPressed -= Screen_BackKeyPressed;
            contentManager.Unload();
            base.UnloadContent();
        }
        #endregion

        #region Events

        private void Screen_BackKeyPressed(object sender, CancelEventArgs e)
        {
            // When this is not the first time, the back key sets Cancel and leaves the screen
            // without raising handleRestart.
            if (!this.isFirstTime)
            {
                e.Cancel = true;
                base.ExitScreen();
                return;
            }

            // In first-time mode, listeners are told before the screen exits, and Cancel is left
            // unset.
            if (this.handleRestart != null)
            {
                this.handleRestart(this, EventArgs.Empty);
            }
            
            base.ExitScreen();
        }

        private void backButton_Pressed(object sender, TouchEventArgs e)
        {
            // Each Pressed handler sets Cancel, plays the click sound and shows the highlighted
            // texture; the matching Released handler restores the normal texture before acting.
            e.Cancel = true;
            AudioManager.Current.PlaySoundEffect("button_click");
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/HelpScreen/btn_menu_on");
        }

        private void backButton_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/HelpScreen/btn_menu");
            // Releasing the menu button navigates to a new MenuScreen and does not raise
            // handleRestart.
            Navigate(new MenuScreen());
        }

        private void previousButton_Pressed(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            AudioManager.Current.PlaySoundEffect("button_click");
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/HelpScreen/previous_on");
        }

        private void previousButton_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/HelpScreen/previous");
            // Moves back one page, but not below page 1, and redraws even when already on page 1.
            if (this.showIndex > 1)
            {
                this.showIndex--;
            }
            this.showHelp();
        }

        private void contactUs_Pressed(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            AudioManager.Current.PlaySoundEffect("button_click");
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/HelpScreen/btn_contactus_on");
        }

        private void contactUs_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/HelpScreen/btn_contactus");

            // Opens the platform's send chooser with a plain-text message to a fixed support
            // recipient. The subject holds the OS version, the device id and the device name; the
            // Intent is started from PopStarGame.Activity.
            var emailIntent = new global::Android.Content.Intent(global::Android.Content.Intent.ActionSend);
            emailIntent.SetType("text/plain");
            emailIntent.PutExtra(global::Android.Content.Intent.ExtraEmail, new[] { "support@studio.example" });
            emailIntent.PutExtra(global::Android.Content.Intent.ExtraSubject, "Roundy POP " + EnvironmentInformation.OSVersion + " support-" + GetDeviceUniqueID() + "-1.0.0.0-" + EnvironmentInformation.DeviceName);
            global::Android.App.Activity currentActivity = PopStarGame.Activity;
            currentActivity.StartActivity(emailIntent);
        }

        public static string GetDeviceUniqueID()
        {
            return EnvironmentInformation.DeviceId;
        }

        /// <summary>
        /// Sets button visibility, the background image and all six label positions and texts for
        /// showIndex. Every page writes all six labels in both language branches, so no text from
        /// the previous page is left on screen. A value outside 1 to 4 changes nothing.
        /// </summary>
        private void showHelp()
        {
            switch(showIndex)
            {
                case 1: 
                    // On page 1, the menu button appears at the left slot only outside first-time
                    // mode; previous is always hidden here.
                    if (!this.isFirstTime)
                    {
                        menuButton.Visible = true;
                        menuButton.Position = new Vector2(10, 641);
                    }
                    else
                        menuButton.Visible = false;
                    previousButton.Visible = false;
                    nextButton.Visible = true;
                    version.Visible = true;
                    
                    background.Background = help1;

                    // Lan.ch has its own text and line positions; every other language gets the
                    // English lines.
                    if (PopStarGame.Current.Language == PopStarGame.Lan.ch)
                    {
                        l1.Position = new Vector2(25, 155);
                        l1.Text = "消除2个或以上同色衔接“朗";  
                        l2.Position = new Vector2(25, 195);
                        l2.Text = "迪”可获得分数。";
                        l3.Position = new Vector2(25, 235);
                        l3.Text = "";

                        l4.Position = new Vector2(25, 425);
                        l4.Text = "一次性消除越多，得分越高，";
                        l5.Position = new Vector2(25, 460);
                        l5.Text = "还能获得额外金币。";
                        l6.Position = new Vector2(25, 495);
                        l6.Text = "";
                    }
                    else
                    {
                        l1.Position = new Vector2(25, 125);
                        l1.Text = "Pop two or more Roundies";
                        l2.Position = new Vector2(25, 165);
                        l2.Text = "with the same color to get";
                        l3.Position = new Vector2(25, 205);
                        l3.Text = "points.";

                        l4.Position = new Vector2(25, 395);
                        l4.Text = "The more Roundies popped";
                        l5.Position = new Vector2(25, 430);
                        l5.Text = "at the same time, the more";
                        l6.Position = new Vector2(25, 465);
                        l6.Text = "bonus points you will get.";
                    }
                    break;
                case 2:
                    // Pages 2 and 3 always show both previous and next, and keep the menu button
                    // hidden.
                    menuButton.Visible = false;

                    background.Background = help2;
                    
                    version.Visible = true;
                    previousButton.Visible = true;
                    nextButton.Visible = true;

                    if (PopStarGame.Current.Language == PopStarGame.Lan.ch)
                    {
                        l1.Position = new Vector2(25, 130);
                        l1.Text = "一关结束剩余的“朗迪”越少";  
                        l2.Position = new Vector2(25, 165);
                        l2.Text = "，额外奖励就越多！";
                        l3.Position = new Vector2(25, 200);
                        l3.Text = "";
                        l4.Position = new Vector2(25, 235);
                        l4.Text = "";

                        l5.Position = new Vector2(25, 455);
                        l5.Text = "撤销：撤销上一步操作，需要";
                        l6.Position = new Vector2(25, 490);
                        l6.Text = "消耗金币";
                    }
                    else
                    {
                        l1.Position = new Vector2(25, 100);
                        l1.Text = "Earn extra bonus if you";
                        l2.Position = new Vector2(25, 135);
                        l2.Text = "have less than 10 Roundies";
                        l3.Position = new Vector2(25, 170);
                        l3.Text = "left at the end. The less";
                        l4.Position = new Vector2(25, 205);
                        l4.Text = "Roundy, the more points.";

                        l5.Position = new Vector2(25, 445);
                        l5.Text = "Undo: Undo the last pop,";
                        l6.Position = new Vector2(25, 480);
                        l6.Text = "need coins.";
                    }
                     break;
                case 3:
                    menuButton.Visible = false;
                    previousButton.Visible = true;
                    nextButton.Visible = true;
                    version.Visible = true;
                    
                    background.Background = help3;

                    if (PopStarGame.Current.Language == PopStarGame.Lan.ch)
                    {
                        l1.Position = new Vector2(25, 400);
                        l1.Text = "点击炸弹选中该道具，再选择";
                        l2.Position = new Vector2(25, 435);
                        l2.Text = "任意一个你要消除的“朗迪”";
                        l3.Position = new Vector2(25, 470);
                        l3.Text = "，就可以消除它；需要消耗金";
                        l4.Position = new Vector2(25, 505);
                        l4.Text = "币。";

                        l5.Position = new Vector2(25, 540);
                        l5.Text = "";
                        l6.Position = new Vector2(25, 570);
                        l6.Text = "";
                    }
                    else
                    {
                        l1.Position = new Vector2(25, 400);
                        l1.Text = "Tap the bomb to change it ";
                        l2.Position = new Vector2(25, 435);
                        l2.Text = "to red color state. Then";
                        l3.Position = new Vector2(25, 470);
                        l3.Text = "select one Roundy in any";
                        l4.Position = new Vector2(25, 505);
                        l4.Text = "place to clear it.";

                        l5.Position = new Vector2(25, 540);
                        l5.Text = "Need coins.";
                        l6.Position = new Vector2(25, 570);
                        l6.Text = "";
                    }
                    break;
                case 4:
                    // On page 4 outside first-time mode, the menu button replaces next in the
                    // right slot. In first-time mode, next stays visible, and pressing it raises
                    // handleRestart and exits.
                    if (!this.isFirstTime)
                    {
                        menuButton.Visible = true;
                        menuButton.Position = new Vector2(407, 641);
                        nextButton.Visible = false;
                    }
                    else
                    {
                        menuButton.Visible = false;
                        nextButton.Visible = true;
                    }
                   
                    previousButton.Visible = true;
                    version.Visible = true;
                    
                    background.Background = help4;

                    if (PopStarGame.Current.Language == PopStarGame.Lan.ch)
                    {
                        l1.Position = new Vector2(25, 120);
                        l1.Text = "重玩本关：到某一关游戏结束";  
                        l2.Position = new Vector2(25, 160);
                        l2.Text = "了，此时可以使用该道具重玩";
                        l3.Position = new Vector2(25, 200);
                        l3.Text = "这一关，需要消耗金币。";
                        l4.Position = new Vector2(25, 220);
                        l4.Text = "";
                    }
                    else
                    {
                        l1.Position = new Vector2(25, 100);
                        l1.Text = "Save me: Replay current";
                        l2.Position = new Vector2(25, 140);
                        l2.Text = "level, need coins.";
                        l3.Position = new Vector2(25, 180);
                        l3.Text = "";
                        l4.Position = new Vector2(25, 220);
                        l4.Text = "";
                    }
                    // l5 and l6 are blanked after both branches, since page 4 uses only four
                    // lines.
                    l5.Position = new Vector2(25, 450);
                    l5.Text = "";
                    l6.Position = new Vector2(25, 490);
                    l6.Text = "";
                    break;
            }
        }

        private void nextButton_Pressed(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            AudioManager.Current.PlaySoundEffect("button_click");
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/HelpScreen/next_on");
        }

        private void nextButton_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/HelpScreen/next");
            // Pages 1 to 3 advance by one. On page 4 the handler raises handleRestart if anyone is
            // subscribed, then calls ExitScreen. showHelp still runs afterwards, redrawing page 4.
            if (showIndex < 4)
            {
                this.showIndex++;
            }
            else
            {
                if (this.handleRestart != null)
                {
                    this.handleRestart(this, EventArgs.Empty);
                }
                base.ExitScreen();
            }
            this.showHelp();
        }
        #endregion
    }
}
