
/*
 * Shows the quit confirmation: a background label on one layer and four buttons on a layer above
 * it. Exit closes the game, and Cancel or the back key closes only this screen. The download
 * button and the recommendation image share one handler, which opens the current recommended app's
 * download or, with none, a fixed store page. The recommendation image follows the
 * RecommendGameManager Refreshed event, which LoadContent subscribes and the Cancel and back-key
 * handlers remove before closing.
 */
using System;

using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.UI;
using MelraRel.Android.GameFramework.XNA.Graphics;
using MelraRel.Android.GameFramework.UI.Control;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Content;


namespace MelraRel.PopStar
{	
	public class QuitConfirmScreen : GameScreen
	{
		private ContentManager contentManager;

        private Button button_yes;
		private Button button_download;
        private Button button_no;
        private Button button_recommend;

		private Boolean isShown;
		
		public QuitConfirmScreen() : base()
		{
			Orientation = DisplayOrientation.PortraitDown;
		}
		
		protected override void LoadContent ()
		{
            contentManager = new ContentManager(PopStarGame.Current.Services, "Content");   

            BackKeyPressed += QuitConfirmScreen_BackKeyPressed;
			
			// The background sits on ZIndex 1 and the buttons on ZIndex 2, so the buttons are
			// drawn above the background.
			Layer layer1 = new Layer()
			{
				ZIndex = 1,
			};
			
			Layer layer2 = new Layer()
			{
				ZIndex = 2,
			};

			Label label1 = new Label
			{
				Background
                    = contentManager.Load<Texture2D>(string.Format("Textures/QuitScreen/{0}/quit_confirm_background", PopStarGame.Current.Language))
			};
			
            layer1.AddChild(label1);
			
			button_yes = new Button();
            button_yes.Background
                = contentManager.Load<Texture2D>(string.Format("Textures/QuitScreen/{0}/button_exit", PopStarGame.Current.Language));
			button_yes.Position = new Vector2(188, 524);
			button_yes.Pressed += button_yes_Pressed;
			button_yes.Released += button_yes_Released;

			layer2.AddChild(button_yes);

			button_download = new Button();
			button_download.Background
				= contentManager.Load<Texture2D>(string.Format("Textures/QuitScreen/{0}/button_try", PopStarGame.Current.Language));
			button_download.Position = new Vector2(60, 524);
			button_download.Released += button_download_Released;
			
			layer2.AddChild(button_download);
			
			button_no = new Button();
            button_no.Background
                = contentManager.Load<Texture2D>(string.Format("Textures/QuitScreen/{0}/button_cancel", PopStarGame.Current.Language));
			button_no.Position = new Vector2(324, 524);
			button_no.Pressed += button_no_Pressed;
			button_no.Released += button_no_Released;
			
			layer2.AddChild(button_no);

			// Uses a bundled texture when no recommendation is loaded yet; Current_Refreshed
			// replaces it later.
			button_recommend = new Button();
			button_recommend.Background
				= RecommendGameManager.Current.Recommend == null
					? contentManager.Load<Texture2D>("Textures/QuitScreen/quit_recommand")
					: RecommendGameManager.Current.Recommend.Icon346x200Texture;
			button_recommend.Position = new Vector2(67, 305);
			button_recommend.Released += button_download_Released;//Download button event is same.
			
			layer2.AddChild(button_recommend);

            AddLayer(layer1);
			AddLayer(layer2);

			// Subscribing before NextRecommend means a Refreshed event raised for the next
			// recommendation updates the image.
			RecommendGameManager.Current.Refreshed += Current_Refreshed;
			RecommendGameManager.Current.NextRecommend();

			base.LoadContent ();
		}
		
		public override void UnloadContent ()
		{
            contentManager.Unload();
			base.UnloadContent ();
		}

        private void QuitConfirmScreen_BackKeyPressed(Object sender, System.ComponentModel.CancelEventArgs e)
        {
			// Unsubscribing before leaving stops the manager from changing a button on a closed
			// screen.
			RecommendGameManager.Current.Refreshed -= Current_Refreshed;

		    ExitScreen();
            e.Cancel = true;
        }

		#region Yes_button

		private void button_yes_Pressed(Object sender, TouchEventArgs e)
		{
			e.Cancel = true;
			AudioManager.Current.PlaySoundEffect("button_click");//无论开关都可以听到的声音
			button_yes.Background
				= contentManager.Load<Texture2D>(string.Format("Textures/QuitScreen/{0}/button_exit_on", PopStarGame.Current.Language));
		}

		private void button_yes_Released(Object sender, TouchEventArgs e)
		{
			e.Cancel = true;
			// The exit happens on release only; Pressed just shows the highlighted texture.
			PopStarGame.Current.Exit();
		}

		#endregion


		
		private void button_download_Released (object sender, TouchEventArgs e)
		{
            e.Cancel = true;
			AudioManager.Current.PlaySoundEffect("button_click");//无论开关都可以听到的声音
			
			// With no recommendation, a fixed store address is parsed into an Android intent and
			// started from the game's activity.
			if (RecommendGameManager.Current.Recommend != null)
			{
				RecommendGameManager.Current.Recommend.AppDownload(null, null);
			}
			else
			{
				var marketIntent = global::Android.Content.Intent.ParseUri("market://details?id=com.melrarel.games.coinmania", global::Android.Content.IntentUriType.None);
				Game.Activity.StartActivity(marketIntent);
			}
		}

		/// <summary>
		/// Called by RecommendGameManager with the new recommendation; only the image changes, and
		/// the download handler reads the current recommendation at click time.
		/// </summary>
		void Current_Refreshed (RecommendApp recommend)
		{
			button_recommend.Background = recommend.Icon346x200Texture;
		}


        #region No_button

        private void button_no_Pressed(Object sender, TouchEventArgs e)
        {
            e.Cancel = true;
			AudioManager.Current.PlaySoundEffect("button_click");//无论开关都可以听到的声音
            button_no.Background
                = contentManager.Load<Texture2D>(string.Format("Textures/QuitScreen/{0}/button_cancel_on", PopStarGame.Current.Language));
        }

        private void button_no_Released(Object sender, TouchEventArgs e)
        {
            e.Cancel = true;

			// The same unsubscription as the back key, then the screen closes.
			RecommendGameManager.Current.Refreshed -= Current_Refreshed;

            ExitScreen();
        }

        #endregion		
	}
}
