/*
 * Builds, when its content loads, a fixed 480×800 page: a title, one tab per game mode sharing the
 * width, a hidden Submitted note and a submit button on one layer, and the ranked scores of one
 * mode on a second layer. ShowList fills that second layer from Leaderboard.Current and recolors
 * the tabs; tapping a tab calls it again for that mode. A tap on the submit button is passed on
 * through SubmitBtn_Released, and SubmitScoreSuccess shows the note. The texts switch to Chinese
 * when the language of CurrentUICulture is zh.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using MelraRel.Android.GameFramework.UI;
using MelraRel.Android.GameFramework.UI.Control;
using MelraRel.Android.GameFramework.XNA.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MelraRel.Android.GameFramework.XNA.AEHighScore
{
    /// <summary>
    /// The high scores kept on this device for each of the game's modes (AEGame.GameModes), best first with their
    /// nicknames, one mode at a time (a tab per mode), and a button that asks the game to submit its scores
    /// (SubmitBtn_Released, sent by the screen; SubmitScoreSuccess then tells the player).
    /// </summary>
    public class HighScoreScreen : GameScreen
    {
        /// <summary>
        /// Y of the first row; each next row is ROW_HEIGHT lower.
        /// </summary>
        private const int LIST_TOP = 170;
        private const int ROW_HEIGHT = 48;

        private ContentManager contentManager;
        private Texture2D background;
        /// <summary>
        /// The game's modes; a tab's index in tabs, its Name and the index here all match.
        /// </summary>
        private GameMode[] modes;
        private Layer listLayer;
        private readonly List<Button> tabs = new List<Button>();
        private Label submittedLabel;

        public HighScoreScreen()
        {
            // Taken from the thread that builds the screen; the texts are picked in LoadContent,
            // so another culture must be set before the content loads.
            CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
        }

        /// <summary>
        /// The font of the screen's texts: the title, the modes and the lists.
        /// </summary>
        public SpriteFont HSModeFont { get; set; }

        /// <summary>
        /// The list shown first.
        /// </summary>
        public HighScoreListType highScoreListType { get; set; }

        /// <summary>
        /// The language of the screen's own texts.
        /// </summary>
        public CultureInfo CurrentUICulture { get; set; }

        /// <summary>
        /// The submit button was tapped; the sender is the screen.
        /// </summary>
        public event EventHandler<TouchEventArgs> SubmitBtn_Released;

        private bool IsChinese
        {
            get { return CurrentUICulture.TwoLetterISOLanguageName == "zh"; }
        }

        protected override void LoadContent()
        {
            AEGame game = Context as AEGame;
            // Loads the submit button's textures; UnloadContent unloads them through this manager.
            contentManager = new ContentManager(game.Services, "Content");
            // A solid 480×800 texture made here, not by the content manager, so UnloadContent
            // disposes it itself.
            background = new Color(7, 8, 18).ToTexture2D(game.GraphicsDevice, 480, 800);
            modes = game.GameModes;

            Layer layer = new Layer()
            {
                ZIndex = 1,
                Width = 480,
                Height = 800
            };

            layer.AddChild(new Label()
            {
                Font = HSModeFont,
                Text = IsChinese ? "排行榜" : "High Scores",
                Color = Color.White,
                Width = 480,
                Alignment = AlignmentType.Center,
                Position = new Vector2(0, 30)
            });

            // Integer division: 2 modes give 240-wide tabs, 3 give 160, and any remainder stays
            // empty at the right; GameModes needs at least one mode.
            int tabWidth = 480 / modes.Length;
            for (int i = 0; i < modes.Length; i++)
            {
                Button tab = new Button()
                {
                    Name = i.ToString(),
                    Font = HSModeFont,
                    Text = modes[i].DisplayName,
                    Width = tabWidth,
                    Alignment = AlignmentType.Center,
                    Position = new Vector2(i * tabWidth, 100),
                    ClickBounds = new Rectangle(i * tabWidth, 90, tabWidth, 56)
                };
                tab.Released += new EventHandler<TouchEventArgs>(Tab_Released);
                tabs.Add(tab);
                layer.AddChild(tab);
            }

            // Hidden until SubmitScoreSuccess.
            submittedLabel = new Label()
            {
                Font = HSModeFont,
                Text = IsChinese ? "提交成功" : "Submitted",
                Color = Color.Yellow,
                Width = 480,
                Alignment = AlignmentType.Center,
                Position = new Vector2(0, 650),
                Visible = false
            };
            layer.AddChild(submittedLabel);

            Texture2D submit = contentManager.Load<Texture2D>("Textures\\GameOver\\btn_submit");
            Button submitButton = new Button()
            {
                Background = submit,
                BackgroundOn = contentManager.Load<Texture2D>("Textures\\GameOver\\btn_submit_on"),
                Position = new Vector2((480 - submit.Width) / 2, 700)
            };
            submitButton.Released += new EventHandler<TouchEventArgs>(SubmitButton_Released);
            layer.AddChild(submitButton);

            // Kept apart from the fixed controls so ShowList can clear and refill it alone.
            listLayer = new Layer()
            {
                ZIndex = 2,
                Width = 480,
                Height = 800
            };

            AddLayer(layer);
            AddLayer(listLayer);

            // Score shows the first mode's list and Level the second, so the game needs more modes
            // than that index.
            ShowList((int)highScoreListType);

            base.LoadContent();
        }

        public override void UnloadContent()
        {
            contentManager.Unload();
            background.Dispose();
            base.UnloadContent();
        }

        public override void Draw(AESpriteBatch spriteBatch, TimeSpan elapsedTime, TimeSpan totalTime)
        {
            // The background is drawn in its own batch first, so the layers drawn by the base
            // class cover it.
            spriteBatch.Begin();
            spriteBatch.Draw(background, Vector2.Zero, Color.White);
            spriteBatch.End();

            base.Draw(spriteBatch, elapsedTime, totalTime);
        }

        /// <summary>
        /// Tells the player that the scores were submitted.
        /// </summary>
        public void SubmitScoreSuccess()
        {
            submittedLabel.Visible = true;
        }

        private void ShowList(int index)
        {
            for (int i = 0; i < tabs.Count; i++)
            {
                // The tab of the shown list is yellow, the others gray.
                tabs[i].Color = i == index ? Color.Yellow : Color.Gray;
            }

            // Drops the previous mode's rows.
            listLayer.Clear();
            GameMode mode = modes[index];
            // GetList returns the entries sorted by the mode's order, so row 1 holds the best
            // score.
            List<GameData> list = Leaderboard.Current.GetList(mode);
            if (list.Count == 0)
            {
                listLayer.AddChild(new Label()
                {
                    Font = HSModeFont,
                    Text = IsChinese ? "暂无记录" : "No scores yet",
                    Color = Color.White,
                    Width = 480,
                    Alignment = AlignmentType.Center,
                    Position = new Vector2(0, LIST_TOP)
                });
            }
            // Row i sits at LIST_TOP + i × 48, so the tenth (i = 9) is at 602, above the Submitted
            // note at 650; Leaderboard.Save never grows a list past ten.
            for (int i = 0; i < list.Count; i++)
            {
                float y = LIST_TOP + i * ROW_HEIGHT;
                listLayer.AddChild(new Label()
                {
                    Font = HSModeFont,
                    Text = (i + 1).ToString(),
                    Color = Color.White,
                    Position = new Vector2(30, y)
                });
                listLayer.AddChild(new Label()
                {
                    Font = HSModeFont,
                    Text = list[i].Nickname,
                    Color = Color.White,
                    Position = new Vector2(90, y)
                });
                // Placed by Right alignment in a 170-wide box from x 280 to 450; FormatScore
                // writes the score in the mode's ScoreFormat.
                listLayer.AddChild(new Label()
                {
                    Font = HSModeFont,
                    Text = Leaderboard.Current.FormatScore(mode, list[i].Score),
                    Color = Color.White,
                    Width = 170,
                    Alignment = AlignmentType.Right,
                    Position = new Vector2(280, y)
                });
            }
        }

        private void Tab_Released(object sender, TouchEventArgs e)
        {
            // Cancel keeps the touch from going on to other controls.
            e.Cancel = true;
            ShowList(int.Parse((sender as Button).Name));
        }

        private void SubmitButton_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            // Copied first, so a handler removed between the test and the call cannot leave it
            // null.
            var handler = SubmitBtn_Released;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
