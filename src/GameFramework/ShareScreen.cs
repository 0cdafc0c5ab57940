/*
 * A full-screen overlay for sharing: it dims everything below it with a translucent mask, shows
 * PrintScreenHelper's current text, and offers Share and Cancel buttons. LoadContent builds the
 * mask, label and buttons and hooks the back key, and UnloadContent undoes each of these. Each
 * Update copies the helper's text into the label. Every way out calls the helper first (Share or
 * Finish) and then ExitScreen. PublicShareScreen adds the screenshot, drawn last so it sits above
 * the mask and the controls.
 */
using System;
using System.ComponentModel;
using MelraRel.Android.GameFramework.UI;
using MelraRel.Android.GameFramework.UI.Control;
using MelraRel.Android.GameFramework.XNA.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MelraRel.Android.GameFramework
{
    /// <summary>
    /// PrintScreenHelper's share screen: the caption to share, Share (OK) and Cancel; the back key cancels.
    /// </summary>
    public class ShareScreen : GameScreen
    {
        /// <summary>
        /// The screen has its own content manager, so Unload frees these button textures without
        /// touching the game's Content.
        /// </summary>
        private ContentManager contentManager;
        /// <summary>
        /// Black at alpha 200 of 255, about 78% opaque, covering the whole 480×800 layout.
        /// </summary>
        private Texture2D mask;
        private Label caption;

        public ShareScreen()
        {
            Name = GetType().Name;
            Orientation = DisplayOrientation.PortraitDown;
        }

        protected override void LoadContent()
        {
            // UnloadContent removes it with a new delegate for the same method and target, which
            // compares equal, so handlers do not pile up when the screen loads again.
            BackKeyPressed += new EventHandler<CancelEventArgs>(Screen_BackKeyPressed);
            contentManager = new ContentManager((Context as AEGame).Services, "Content");
            mask = new Color(0, 0, 0, 200).ToTexture2D((Context as AEGame).GraphicsDevice, 480, 800);

            Layer layer = new Layer()
            {
                ZIndex = 1,
                Width = 480,
                Height = 800
            };

            // Full width, so Center alignment centres the caption; its text is set on each Update.
            caption = new Label()
            {
                Color = Color.White,
                Width = 480,
                Alignment = AlignmentType.Center,
                Position = new Vector2(0, 580)
            };
            layer.AddChild(caption);

            // Share sits on the right at x 261 and Cancel on the left at x 123, both at y 660.
            Button buttonShare = new Button()
            {
                Background = contentManager.Load<Texture2D>("Textures/GameScreen/btn_ok"),
                BackgroundOn = contentManager.Load<Texture2D>("Textures/GameScreen/btn_ok_on"),
                Position = new Vector2(261, 660)
            };
            buttonShare.Released += new EventHandler<TouchEventArgs>(buttonShare_Released);
            layer.AddChild(buttonShare);

            Button buttonCancel = new Button()
            {
                Background = contentManager.Load<Texture2D>("Textures/GameScreen/btn_cancel"),
                BackgroundOn = contentManager.Load<Texture2D>("Textures/GameScreen/btn_cancel_on"),
                Position = new Vector2(123, 660)
            };
            buttonCancel.Released += new EventHandler<TouchEventArgs>(buttonCancel_Released);
            layer.AddChild(buttonCancel);

            AddLayer(layer);

            base.LoadContent();
        }

        public override void UnloadContent()
        {
            BackKeyPressed -= new EventHandler<CancelEventArgs>(Screen_BackKeyPressed);
            contentManager.Unload();
            // The mask did not come from contentManager, so Unload leaves it alone, and it is
            // disposed here.
            mask.Dispose();
            base.UnloadContent();
        }

        public override void Update(TimeSpan elapsedTime, TimeSpan totalTime)
        {
            caption.Text = PrintScreenHelper.Current.Text;
            base.Update(elapsedTime, totalTime);
        }

        public override void Draw(AESpriteBatch spriteBatch, TimeSpan elapsedTime, TimeSpan totalTime)
        {
            // The mask is drawn first in its own batch, so whatever base.Draw draws lands on top
            // of it.
            spriteBatch.Begin();
            spriteBatch.Draw(mask, Vector2.Zero, Color.White);
            spriteBatch.End();

            base.Draw(spriteBatch, elapsedTime, totalTime);
        }

        private void buttonShare_Released(object sender, TouchEventArgs e)
        {
            // Marks the touch as taken; the helper then runs before the screen leaves.
            e.Cancel = true;
            PrintScreenHelper.Current.Share();
            ExitScreen();
        }

        private void buttonCancel_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            PrintScreenHelper.Current.Finish();
            ExitScreen();
        }

        private void Screen_BackKeyPressed(object sender, CancelEventArgs e)
        {
            // Marks the back key as handled, so it does only what the Cancel button does.
            e.Cancel = true;
            PrintScreenHelper.Current.Finish();
            ExitScreen();
        }
    }

    /// <summary>
    /// The share screen with the screenshot above the caption. With no screenshot kept, it takes one of what is
    /// drawn under it the first time it draws.
    /// </summary>
    public class PublicShareScreen : ShareScreen
    {
        private Texture2D screenshot;

        protected override void LoadContent()
        {
            screenshot = PrintScreenHelper.Current.GetScreenshot((Context as AEGame).GraphicsDevice);
            base.LoadContent();
        }

        public override void Draw(AESpriteBatch spriteBatch, TimeSpan elapsedTime, TimeSpan totalTime)
        {
            if (screenshot == null)
            {
                screenshot = PrintScreenHelper.Current.TakeScreenshot((Context as AEGame).GraphicsDevice);
            }
            base.Draw(spriteBatch, elapsedTime, totalTime);

            spriteBatch.Begin();
            // The 288×480 box is the 480×800 layout at 0.6 scale, centred across the screen: 96 +
            // 288 + 96 = 480.
            spriteBatch.Draw(screenshot, new Rectangle(96, 60, 288, 480), Color.White);
            spriteBatch.End();
        }
    }
}
