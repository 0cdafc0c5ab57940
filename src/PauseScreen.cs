/*
 * Shows the pause panel over the running game: a dimmed full-screen overlay plus a layer of
 * buttons that slides down from above the screen, follows a curve for 500 ms, then waits.
 * LoadContent builds the layer and wires the touch handlers. The handlers either toggle settings
 * in the shared variableBank or record a choice in IsCanceled and clickState. Update then plays
 * the exit slide and carries out the recorded choice once the layer is off screen. The
 * GamePlayScreen passed to the constructor receives the restart, sound-button and save callbacks.
 * UnloadContent releases the back-key handler, the loaded textures and the overlay texture.
 */
using System;

using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.UI;
using MelraRel.Android.GameFramework.XNA.Graphics;
using MelraRel.Android.GameFramework.XNA.Graphics.Graphic2D;
using MelraRel.Android.GameFramework.UI.Control;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace MelraRel.PopStar
{
    public class PauseScreen : GameScreen
    {
        /// <summary>
        /// Which action Update performs once the exit animation has carried the button layer above
        /// the screen.
        /// </summary>
        private enum ClickState
        {
            Restart,
            Play
        }
	
		private Layer buttonLayer;
		private ContentManager contentManager;
		private VariableBank variableBank;
		private Texture2D bk;
		
		/// <summary>
		/// Opacity multiplier for the dark overlay; Update lowers it by 0.05 on every frame of the
		/// exit animation.
		/// </summary>
		private float alpha = 1f;
		/// <summary>
		/// Vertical speed in pixels per second, recomputed each frame; positive moves the layer
		/// down, negative moves it up.
		/// </summary>
		private float fallingSpeed;
		/// <summary>
		/// Milliseconds counted since the layer first passed Y = 0; the first 500 drive the curve
		/// animation, and after that the panel waits for a choice.
		/// </summary>
		private float holdTime;
		/// <summary>
		/// False while the layer is sliding in and again after the exit finishes; true once it has
		/// reached the screen.
		/// </summary>
		private bool isOnPosition;
		/// <summary>
		/// Set by Play, the back key or a confirmed restart; it starts the exit animation once
		/// holdTime passes 500.
		/// </summary>
		private bool IsCanceled;
		private ClickState clickState;
		/// <summary>
		/// Game screen that receives the restart, sound-button and save callbacks.
		/// </summary>
		private GamePlayScreen s;

        public PauseScreen(GamePlayScreen s) : base()
        {
            Name = "PauseScreen";
			this.s = s;
			Orientation = DisplayOrientation.PortraitDown;
        }

        protected override void LoadContent()
        {
			variableBank = PopStarGame.Current.variableBank;
			// Update's Play branch undoes this by restoring variableBank.lastState.
			variableBank.state = GameState.Pause;
			
			contentManager = new ContentManager(PopStarGame.Current.Services, "Content");

            this.BackKeyPressed += new EventHandler<System.ComponentModel.CancelEventArgs>(Screen_BackKeyPressed);
            // The "tonado" effect is stopped while paused and started again in Update's Play
            // branch if tonadoSoundStatus is still true.
            if (variableBank.tonadoSoundStatus == true)
                AudioManager.Current.StopSoundEffect("tonado");

			// A 480x800 black texture with alpha 200, built from the graphics device rather than
			// the content manager, so UnloadContent has to dispose it separately.
			bk = new Color(0, 0, 0, 200).ToTexture2D(((AEGame)Context).GraphicsDevice, 480, 800);
            // Layer
            buttonLayer = new Layer()
            {
                ZIndex = 1,
                Position = new Vector2(0, -800),
                Width = 480, Height = 800
            };
            // The layer starts at Y = -800, one full screen height above view, and Update slides
            // it down.
            AddLayer(buttonLayer);
			Label backgroundLabel = new Label
			{
				Background = contentManager.Load<Texture2D>(string.Format("Textures/PauseScreen/{0}/bg_pause", PopStarGame.Current.Language)),
				Position = new Vector2(41, 83)
			};
			buttonLayer.AddChild(backgroundLabel);
			
            // Button
            Button playButton = new Button();
            // ContentManager caches assets by name, so the repeated Load calls in the press and
            // release handlers reuse the same textures.
            playButton.Background = contentManager.Load<Texture2D>(string.Format("Textures/PauseScreen/btn_start"));
            playButton.Position = new Vector2(180, 177);
            playButton.Pressed += new EventHandler<TouchEventArgs>(PlayButton_Pressed);
            playButton.Released += new EventHandler<TouchEventArgs>(PlayButton_Released);
			
			buttonLayer.AddChild(playButton);
			
			Button restartButton = new Button();
			restartButton.Background = contentManager.Load<Texture2D>(string.Format("Textures/PauseScreen/btn_newgame"));
			restartButton.Position = new Vector2(180, 301);
			restartButton.Pressed += new EventHandler<TouchEventArgs>(RestartButton_Pressed);
			restartButton.Released += new EventHandler<TouchEventArgs>(RestartButton_Released);
			buttonLayer.AddChild(restartButton);
			
			Button menuButton = new Button();
			menuButton.Background = contentManager.Load<Texture2D>(string.Format("Textures/PauseScreen/btn_menu"));
			menuButton.Position = new Vector2(180, 427);
			menuButton.Pressed += new EventHandler<TouchEventArgs>(MenuButton_Pressed);
			menuButton.Released += new EventHandler<TouchEventArgs>(MenuButton_Released);			
			
			buttonLayer.AddChild(menuButton);
			Button soundButton = new Button();
            // Each toggle button's starting texture mirrors the current setting in variableBank;
            // its Released handler flips the setting and swaps the texture to match.
            if (variableBank.IsPlaySounds == true)
                soundButton.Background = contentManager.Load<Texture2D>(string.Format("Textures/PauseScreen/btn_sound"));
            else
                soundButton.Background = contentManager.Load<Texture2D>(string.Format("Textures/PauseScreen/btn_sound_off"));

			soundButton.Position = new Vector2(64, 568);
			// The four toggle buttons have no Pressed handler; they play the click sound and
			// change state on release only.
			soundButton.Released += new EventHandler<TouchEventArgs>(SoundButton_Released);
			
			buttonLayer.AddChild(soundButton);
			Button musicButton = new Button();
            if (variableBank.IsPlayMusic == true)
                musicButton.Background = contentManager.Load<Texture2D>(string.Format("Textures/PauseScreen/btn_music"));
            else
                musicButton.Background = contentManager.Load<Texture2D>(string.Format("Textures/PauseScreen/btn_music_off"));
			
			musicButton.Position = new Vector2(154, 568);
			musicButton.Released += new EventHandler<TouchEventArgs>(MusicButton_Released);
			
			buttonLayer.AddChild(musicButton);
			Button vibrateButton = new Button();
            if (variableBank.IsWaSound == true)
                vibrateButton.Background = contentManager.Load<Texture2D>(string.Format("Textures/PauseScreen/btn_vibrate"));
            else
                vibrateButton.Background = contentManager.Load<Texture2D>(string.Format("Textures/PauseScreen/btn_vibrate_off"));
			
			vibrateButton.Position = new Vector2(243, 568);
			vibrateButton.Released += new EventHandler<TouchEventArgs>(VibrateButton_Released);
			
			buttonLayer.AddChild(vibrateButton);
			Button effectButton = new Button();
            if (variableBank.IsPlayEffect == true)
                effectButton.Background = contentManager.Load<Texture2D>(string.Format("Textures/PauseScreen/btn_effect"));
            else
                effectButton.Background = contentManager.Load<Texture2D>(string.Format("Textures/PauseScreen/btn_effect_off"));

			effectButton.Position = new Vector2(335, 568);
			effectButton.Released += new EventHandler<TouchEventArgs>(EffectButton_Released);
			buttonLayer.AddChild(effectButton);
			
            base.LoadContent();
        }

        public override void UnloadContent()
        {
            // Removing with a new delegate instance works because delegate equality compares the
            // target and the method.
            this.BackKeyPressed -= new EventHandler<System.ComponentModel.CancelEventArgs>(Screen_BackKeyPressed);
            contentManager.Unload();
            // bk is not owned by contentManager, so Unload would not free it.
            bk.Dispose();
            base.UnloadContent();
        }

		
        /// <summary>
        /// The back key acts like Play: it only records the choice, and the exit animation in
        /// Update then resumes the game.
        /// </summary>
        private void Screen_BackKeyPressed(Object sender, System.ComponentModel.CancelEventArgs e)
        {
			clickState = ClickState.Play;
			IsCanceled = true;
			e.Cancel = true;
        }

        /// <summary>
        /// Pressed shows the highlighted texture; the matching Released handler restores the normal
        /// one.
        /// </summary>
        private void PlayButton_Pressed(Object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background
                = contentManager.Load<Texture2D>(string.Format("Textures/PauseScreen/btn_start_on"));
			AudioManager.Current.PlaySoundEffect("button_click");//无论开关都可以听到的声音
        }

        private void PlayButton_Released(Object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background
                = contentManager.Load<Texture2D>(string.Format("Textures/PauseScreen/btn_start"));
			// Only records the choice; Update resumes the game after the layer has left the
			// screen.
			IsCanceled = true;
			clickState = ClickState.Play;
        }

		private void RestartButton_Pressed(Object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background
                = contentManager.Load<Texture2D>(string.Format("Textures/PauseScreen/btn_newgame_on"));
			AudioManager.Current.PlaySoundEffect("button_click");//无论开关都可以听到的声音
        }

        private void RestartButton_Released(Object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background
                = contentManager.Load<Texture2D>(string.Format("Textures/PauseScreen/btn_newgame"));
            // The restart happens only if the confirmation screen raises handleRestart; otherwise
            // the pause panel stays as it is.
            RestartConfirmScreen r = new RestartConfirmScreen();
            r.handleRestart += new EventHandler<EventArgs>(r_handleRestart);
            Popup(r);
        }

        /// <summary>
        /// Unsubscribes itself so one confirmation screen can trigger the restart only once, then
        /// queues the Restart exit.
        /// </summary>
        void r_handleRestart(object sender, EventArgs e)
        {
            (sender as RestartConfirmScreen).handleRestart -= new EventHandler<EventArgs>(r_handleRestart);
            IsCanceled = true;
			clickState = ClickState.Restart;
        }

		private void MenuButton_Pressed(Object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background
                = contentManager.Load<Texture2D>(string.Format("Textures/PauseScreen/btn_menu_on"));
			AudioManager.Current.PlaySoundEffect("button_click");//无论开关都可以听到的声音
        }

        private void MenuButton_Released(Object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background
                = contentManager.Load<Texture2D>(string.Format("Textures/PauseScreen/btn_menu"));
			// Unlike Play, the menu choice navigates immediately instead of waiting for the exit
			// animation.
			IsCanceled = true;
			// Stores continuation data before leaving; see saveDataForContinue for the cases.
			saveDataForContinue();
			Navigate(new MenuScreen());
        }

		
		private void SoundButton_Released(Object sender, TouchEventArgs e)
        {
			e.Cancel = true;
			AudioManager.Current.PlaySoundEffect("button_click");
			
			// Flips the stored setting and copies it to AudioManager so both hold the same value.
			variableBank.IsPlaySounds = !variableBank.IsPlaySounds;
			AudioManager.Current.IsPlaySounds = variableBank.IsPlaySounds;
			
			if(variableBank.IsPlaySounds==true)
                (sender as Button).Background = contentManager.Load<Texture2D>(string.Format("Textures/PauseScreen/btn_sound"));
			else
				(sender as Button).Background = contentManager.Load<Texture2D>(string.Format("Textures/PauseScreen/btn_sound_off"));
			// Lets the game screen update its own sound button to the new value.
			s.setSoundButtonStatus();
        }
		
		private void MusicButton_Released(Object sender, TouchEventArgs e)
		{
			e.Cancel = true;
			AudioManager.Current.PlaySoundEffect("button_click");
			
			variableBank.IsPlayMusic = !variableBank.IsPlayMusic;
			AudioManager.Current.IsPlayMusic = variableBank.IsPlayMusic;
			
			// Turning music on starts the background song again; turning it off pauses it.
			if(variableBank.IsPlayMusic == true)
			{
				AudioManager.Current.PlayBackgroundSong();
				(sender as Button).Background = contentManager.Load<Texture2D>(string.Format("Textures/PauseScreen/btn_music"));
			}
			else{
				AudioManager.Current.PauseMusic();

				(sender as Button).Background = contentManager.Load<Texture2D>(string.Format("Textures/PauseScreen/btn_music_off"));
			}
			
		}
		
		private void VibrateButton_Released(Object sender, TouchEventArgs e)
		{
			e.Cancel = true;
			AudioManager.Current.PlaySoundEffect("button_click");//无论开关都可以听到的声音
			
			// The vibrate and effect toggles change only the flag in variableBank; nothing else is
			// called.
			variableBank.IsWaSound = !variableBank.IsWaSound;
			if(variableBank.IsWaSound == true)
				(sender as Button).Background = contentManager.Load<Texture2D>(string.Format("Textures/PauseScreen/btn_vibrate"));
			else
				(sender as Button).Background = contentManager.Load<Texture2D>(string.Format("Textures/PauseScreen/btn_vibrate_off"));
		}
		
		private void EffectButton_Released (Object sender, TouchEventArgs e)
		{
			e.Cancel = true;
			AudioManager.Current.PlaySoundEffect("button_click");//无论开关都可以听到的声音
			
			variableBank.IsPlayEffect = !variableBank.IsPlayEffect;
			if(variableBank.IsPlayEffect == true)
				(sender as Button).Background = contentManager.Load<Texture2D>(string.Format("Textures/PauseScreen/btn_effect"));
			else
				(sender as Button).Background = contentManager.Load<Texture2D>(string.Format("Textures/PauseScreen/btn_effect_off"));
		}
		
		public override void Update(TimeSpan elapsedTime, TimeSpan totalTime)
		{
			base.Update(elapsedTime, totalTime);
			if(!isOnPosition)
			{
				// The subtracted term is tiny: with a 16 ms frame it is 20*16*16/1,000,000 ≈
				// 0.005, so the speed stays about 3000 px/s, the layer moves about 48 px that
				// frame and covers the 800 px in roughly 17 frames.
				fallingSpeed = 3000f - 20f*elapsedTime.Milliseconds*elapsedTime.Milliseconds/1000f/1000f;
				
				// Uses the Milliseconds component of the frame time, so the step is computed from
				// whole milliseconds.
				buttonLayer.Position += new Vector2(0, fallingSpeed*elapsedTime.Milliseconds/1000);
				
				// The layer usually ends a little past Y = 0; the curve phase below rebuilds its
				// position anyway.
				if(buttonLayer.Position.Y > 0)
				{
					isOnPosition = true;
					holdTime = 0;
				}
			}
			else
			{
				// Also uses the Milliseconds component, so 500 ms of holdTime is reached after
				// about 31 frames of 16 ms.
				holdTime += elapsedTime.Milliseconds;
				
				if(holdTime > 500)//Waiting Time for display
				{
					//Falling animation of control(exit the PauseScreen)
					if(IsCanceled)
					{
						// The overlay fades while the layer leaves: 0.05 less each frame until the
						// layer is above -800.
						alpha -= 0.05f;
						
						// About 2000 px/s upward; with 16 ms frames that is 32 px per frame, about
						// 25 frames to move from Y = 0 to past -800.
						fallingSpeed = -2000f - 20f*elapsedTime.Milliseconds*elapsedTime.Milliseconds/1000f/1000f;
						
						buttonLayer.Position += new Vector2(0, fallingSpeed*elapsedTime.Milliseconds/1000);
						
						// Once the layer is fully off screen, act on the recorded choice.
						if(buttonLayer.Position.Y < -800)
						{
							switch (clickState)
							{
								case ClickState.Play:
									// Resume: restart the stopped effect, and restore the state
									// saved before pausing unless it is None.
									if (variableBank.tonadoSoundStatus == true)
                                        AudioManager.Current.PlaySoundEffect("tonado", true);
									//Go back to game
                                    if (variableBank.lastState != GameState.None)
                                        variableBank.state = variableBank.lastState;
									ExitScreen();
									break;
								case ClickState.Restart:
									// Restart: the state becomes LevelClear and the game screen is
									// told to restart.
									variableBank.state = GameState.LevelClear;
									s.setRestartStatus();
									ExitScreen();
									break;
							}
							// Clearing isOnPosition sends later Updates back to the slide-in
							// branch.
							isOnPosition = false;
						}
					}
					else if(buttonLayer.Position != Vector2.Zero)
					{
						// With no choice pending after 500 ms, the layer is pinned at the origin.
						buttonLayer.Position = Vector2.Zero;
					}
				}
				else
				{
					// During the first 500 ms the position is rebuilt each frame as the sum of the
					// Config.Vector2s points, each weighted by Maths.Bernstein with t =
					// holdTime/500 running from 0 to 1.
					buttonLayer.Position = Vector2.Zero;
					for(Int32 i = 0; i < Config.Vector2s.Count; i++)
						buttonLayer.Position
							+= Maths.Bernstein(i, Config.Vector2s.Count-1, holdTime/500)*Config.Vector2s[i];
				}
				
			}
		}
		
		public override void Draw (AESpriteBatch spriteBatch, TimeSpan elapsedTime, TimeSpan totalTime)
		{
			spriteBatch.Begin();
			// The overlay is drawn first so the button layer drawn by base.Draw appears on top of
			// it.
			spriteBatch.Draw(bk, new Vector2(0, 0), Color.White*alpha);
			spriteBatch.End();
			base.Draw(spriteBatch, elapsedTime, totalTime);
			
			spriteBatch.Begin();
			
			// Two vertical lines run from just above the top of the screen to 106 px below the
			// layer's top edge, so their lower ends follow the layer as it moves.
			Line.DrawLine(spriteBatch, BrushType.BackInOut, Color.White, 2, new Vector2(75, buttonLayer.Position.Y + 106), new Vector2(75, -1));
			Line.DrawLine(spriteBatch, BrushType.BackInOut, Color.White, 2, new Vector2(400, buttonLayer.Position.Y + 106), new Vector2(400, -1));
			
			spriteBatch.End();
		}

        private void saveDataForContinue()
        {
            // Nothing is marked for continuing when the last state was GameOver, and the jewels
            // are saved only when the game was in the Playing state.
            if (variableBank.lastState != GameState.GameOver)
            {
                StateManager.Shared.Set<Boolean>("continueGame", true);
                if (variableBank.lastState == GameState.Playing)
                    s.saveJewels();
            }
        }
    }
}
