using System;
using System.IO;
using Android.Content;
using MelraRel.Android.GameFramework.UI;
using MelraRel.Android.GameFramework.UI.Control;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MelraRel.Android.GameFramework
{
    /// <summary>
    /// Shares a screenshot of the game with a caption. StartPrintScreen pops the share screen (PublicShareScreen)
    /// up over a screen; the share screen takes the screenshot of what is drawn under it the first time it draws.
    /// Sharing hands the caption and the screenshot (a PNG file) to Android's share, an ACTION_SEND intent.
    /// SaveData keeps a pending screenshot in a file, so that popupScreen can show it again after a restart.
    /// </summary>
    public sealed class PrintScreenHelper
    {
        /// <summary>
        /// There is a single shared instance, so the caption, screenshot and hidden buttons belong
        /// to the app and not to one screen.
        /// </summary>
        private static readonly PrintScreenHelper current = new PrintScreenHelper();

        private Button[] hidden = new Button[0];
        private Texture2D screenshot;

        private PrintScreenHelper()
        {
        }

        public static PrintScreenHelper Current
        {
            get { return current; }
        }

        /// <summary>
        /// The caption to share.
        /// </summary>
        internal string Text { get; private set; }

        private static string ScreenshotPath
        {
            get { return Path.Combine(StateManager.DataFolder, "PrintScreen.png"); }
        }

        /// <summary>
        /// Takes a screenshot of the screen without the given buttons and opens the share screen over it.
        /// </summary>
        public void StartPrintScreen(GameScreen screen, params Button[] hide)
        {
            // The buttons stay hidden until TakeScreenshot shows them again, so every
            // StartPrintScreen needs a screenshot taken afterwards.
            hidden = hide;
            foreach (Button button in hidden)
            {
                button.Visible = false;
            }
            screenshot = null;
            // Removes the old file so GetScreenshot cannot reload a stale image before the new one
            // is taken. File.Delete does nothing when the file is absent.
            File.Delete(ScreenshotPath);
            screen.Popup(new PublicShareScreen());
        }

        public void setText(string text)
        {
            Text = text;
        }

        /// <summary>
        /// Opens the share screen with the screenshot again (after a restart, the one SaveData kept) over the screen.
        /// </summary>
        public void popupScreen(GameScreen over)
        {
            over.Popup(new PublicShareScreen());
        }

        /// <summary>
        /// Opens the share screen without a screenshot over the screen.
        /// </summary>
        public void popupScreenOnly(GameScreen over)
        {
            over.Popup(new ShareScreen());
        }

        /// <summary>
        /// Keeps the screenshot of a share not yet done in a file.
        /// </summary>
        public void SaveData()
        {
            if (screenshot != null)
            {
                // CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(Path.GetDirectoryName(ScreenshotPath));
                using (Stream stream = File.Create(ScreenshotPath))
                {
                    screenshot.SaveAsPng(stream, screenshot.Width, screenshot.Height);
                }
            }
        }

        /// <summary>
        /// The screenshot of the share under way, or the one SaveData kept, or null.
        /// </summary>
        internal Texture2D GetScreenshot(GraphicsDevice device)
        {
            // Loads from disk only when nothing is held in memory, as after a restart or after
            // Share has dropped its copy.
            if (screenshot == null && File.Exists(ScreenshotPath))
            {
                using (Stream stream = File.OpenRead(ScreenshotPath))
                {
                    screenshot = Texture2D.FromStream(device, stream);
                }
            }
            return screenshot;
        }

        /// <summary>
        /// Copies what the back buffer holds now, then shows the buttons hidden for it again.
        /// </summary>
        internal Texture2D TakeScreenshot(GraphicsDevice device)
        {
            int width = device.PresentationParameters.BackBufferWidth;
            int height = device.PresentationParameters.BackBufferHeight;
            Color[] data = new Color[width * height];
            device.GetBackBufferData(data);
            // Forcing full alpha keeps the PNG from coming out partly transparent wherever the
            // back buffer's alpha is below opaque.
            for (int i = 0; i < data.Length; i++)
            {
                data[i].A = 255;
            }
            screenshot = new Texture2D(device, width, height);
            screenshot.SetData(data);

            // The buttons come back only after the copy, so they stay out of the image.
            foreach (Button button in hidden)
            {
                button.Visible = true;
            }
            hidden = new Button[0];
            return screenshot;
        }

        /// <summary>
        /// Shares the caption and, when there is one, the screenshot; then forgets them.
        /// </summary>
        internal void Share()
        {
            Intent intent = new Intent(Intent.ActionSend);
            intent.PutExtra("android.intent.extra.TEXT", Text);
            if (screenshot != null)
            {
                // The target app reads the image from the file, so it is written before the intent
                // is sent.
                SaveData();
                intent.SetType("image/png");
                intent.PutExtra("android.intent.extra.STREAM", global::Android.Net.Uri.Parse(new Uri(ScreenshotPath).AbsoluteUri));
            }
            else
            {
                intent.SetType("text/plain");
            }
            Microsoft.Xna.Framework.Game.Activity.StartActivity(intent);
            // The file stays behind after sharing. Only Finish deletes it.
            screenshot?.Dispose();
            screenshot = null;
        }

        /// <summary>
        /// Forgets the screenshot of a share that is over.
        /// </summary>
        internal void Finish()
        {
            screenshot?.Dispose();
            screenshot = null;
            File.Delete(ScreenshotPath);
        }
    }
}
