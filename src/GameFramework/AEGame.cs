using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MelraRel.Android.GameFramework.UI;
using MelraRel.Android.GameFramework.XNA.GameCenter;
using MelraRel.Android.GameFramework.XNA.GameCenter.Models;
using MelraRel.Android.GameFramework.XNA.Graphics;

namespace MelraRel.Android.GameFramework
{
    /// <summary>
    /// The base of the maker's games: a 480×800 portrait game whose Update and Draw drive its screens.
    /// </summary>
    public class AEGame : Game
    {
        private const int VirtualWidth = 480;
        private const int VirtualHeight = 800;

        private static AEGame current;
        private AESpriteBatch spriteBatch;

        public AEGame()
        {
            current = this;
            Graphics = new GraphicsDeviceManager(this);
            // DesktopGL: the phone's full screen is a 480×800 window here, and an X server may have no multisampled
            // GL visual (Xvfb has none), so the device is made without one.
            Graphics.PreparingDeviceSettings += (sender, e) =>
            {
                Graphics.IsFullScreen = false;
                e.GraphicsDeviceInformation.PresentationParameters.IsFullScreen = false;
                e.GraphicsDeviceInformation.PresentationParameters.MultiSampleCount = 0;
            };
            Screens = new ScreenManager(this);
            BackgroundContent = new BackgroundContentLoader(this);
        }

        /// <summary>From the 480×800 coordinates the screens are laid out in to the device's back buffer.</summary>
        public static Matrix ScreenMatrix
        {
            get
            {
                PresentationParameters pp = current.GraphicsDevice.PresentationParameters;
                return Matrix.CreateScale((float)pp.BackBufferWidth / VirtualWidth, (float)pp.BackBufferHeight / VirtualHeight, 1f);
            }
        }

        public GraphicsDeviceManager Graphics { get; private set; }

        public ScreenManager Screens { get; private set; }

        /// <summary>The content the screens share by group and key.</summary>
        public BackgroundContentLoader BackgroundContent { get; private set; }

        public SpriteFont DefaultFont { get; set; }

        public GameMode[] GameModes { get; set; }

        public GameMode CurrentGameMode { get; set; }

        public bool UpdateCheck { get; set; }

        public bool GameCenterEnabled { get; set; }

        /// <summary>Sets the back buffer for the orientation: 480×800 in portrait, 800×480 in landscape.</summary>
        protected void changeGraphicsSize(DisplayOrientation orientation)
        {
            bool landscape = (orientation & (DisplayOrientation.Portrait | DisplayOrientation.PortraitDown)) == 0
                && (orientation & (DisplayOrientation.LandscapeLeft | DisplayOrientation.LandscapeRight)) != 0;
            Graphics.PreferredBackBufferWidth = landscape ? VirtualHeight : VirtualWidth;
            Graphics.PreferredBackBufferHeight = landscape ? VirtualWidth : VirtualHeight;
        }

        /// <summary>Called when a bought item is delivered.</summary>
        public virtual void OnPropertyUsed(PurchasedProperty property)
        {
        }

        protected override void Initialize()
        {
            spriteBatch = new AESpriteBatch(GraphicsDevice);
            base.Initialize();

            if (GameCenterEnabled)
            {
                GameCenterManager.Current.Start();
            }

            StateManager service = new StateManager("__GameService");
            service.Set<int>("LaunchCount", service.Get<int>("LaunchCount") + 1);
            service.Save();
        }

        protected override void Update(GameTime gameTime)
        {
            Screens.Update(gameTime);
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            Screens.Draw(spriteBatch, gameTime);
            base.Draw(gameTime);
        }
    }
}
