/*
 * Presents the settings panel, which drops in from above, wobbles, and slides back up when closed,
 * using an isOnPosition / holdTime / IsCanceled animation. LoadContent reads the current flags
 * from the game's shared variableBank to choose an on or off texture for the music, sound, vibrate
 * and effect toggles. It also adds help and close buttons. Each toggle flips its flag in
 * variableBank on release and swaps its texture; music and sound also push the new value to
 * AudioManager. The close button or back key sets IsCanceled, and Update exits the screen once the
 * panel is off screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.XNA;
using MelraRel.Android.GameFramework.UI;
using MelraRel.Android.GameFramework.UI.Control;
using MelraRel.Android.GameFramework.XNA.Graphics;
using MelraRel.Android.GameFramework.XNA.Graphics.Graphic2D;

namespace MelraRel.PopStar
{
    public class SettingScreen : GameScreen
    {
        private enum ClickState
        {
            Menu,
            Restart,
            Play
        }

        /// <summary>
        /// The Y value the falling panel must pass to end the drop-in stage.
        /// </summary>
        private const int DANCE_HOLD_Y = 0;
        /// <summary>
        /// Length in milliseconds of the wobble stage after landing; it is also the divisor that
        /// maps holdTime to the curve parameter t.
        /// </summary>
        private const int DANCE_KEEP_TIME = 500;

        private Layer buttonLayer;
        private ContentManager contentManager;
        /// <summary>
        /// The settings store taken from PopStarGame.Current; the toggles write to it directly, so
        /// other code holding the same bank sees each change at once.
        /// </summary>
        private VariableBank variableBank;

        private float alpha = 1f;
        private float fallingSpeed;
        private float holdTime;
        private bool isOnPosition;
        /// <summary>
        /// Set by the close button or the back key; it starts the exit animation once the wobble is
        /// over.
        /// </summary>
        private bool IsCanceled;
        private Texture2D bk;

        public SettingScreen()
        {
            Orientation = DisplayOrientation.PortraitDown;
            Name = "SettingScreen";
        }

        protected override void LoadContent()
        {
            variableBank = PopStarGame.Current.variableBank;

            contentManager = new ContentManager(
                                PopStarGame.Current.Services,
                                "Content");

            BackKeyPressed += Screen_BackKeyPressed;

            // Full-screen 480×800 black texture at alpha 200, made here rather than loaded, so
            // UnloadContent disposes it itself.
            bk = new Color(0, 0, 0, 200).ToTexture2D((Context as AEGame).GraphicsDevice, 480, 800);

            // Starts 800 px above the view; it is added to the screen before its children are
            // filled in.
            buttonLayer = new Layer()
            {
                ZIndex = 1,
                Position = new Vector2(0f, -800),
                Width = 480,
                Height = 800,
            };
            AddLayer(buttonLayer);

            // The path uses the language value's string form as a folder, so each language needs
            // its own bg_setting asset.
            buttonLayer.AddChild(new Label
            {
                Background = contentManager.Load<Texture2D>("Textures/Setting/" + PopStarGame.Current.Language + "/" + "bg_setting"),
                Position = new Vector2(75, 110)
            });

            // Each toggle's starting texture reflects the stored flag, so the panel opens showing
            // the current settings.
            Button musicButton = new Button();
            if (variableBank.IsPlayMusic)
            {
                musicButton.Background = contentManager.Load<Texture2D>("Textures/PauseScreen/btn_music");
            }
            else
            {
                musicButton.Background = contentManager.Load<Texture2D>("Textures/PauseScreen/btn_music_off");
            }
            musicButton.Position = new Vector2(165, 276);
            musicButton.Released += MusicButton_Released;
            buttonLayer.AddChild(musicButton);

            Button soundButton = new Button();
            if (variableBank.IsPlaySounds)
            {
                soundButton.Background = contentManager.Load<Texture2D>("Textures/PauseScreen/btn_sound");
            }
            else
            {
                soundButton.Background = contentManager.Load<Texture2D>("Textures/PauseScreen/btn_sound_off");
            }
            soundButton.Position = new Vector2(165, 361);
            soundButton.Released += SoundButton_Released;
            buttonLayer.AddChild(soundButton);

            // This button uses the vibrate textures, but its state is the IsWaSound flag.
            Button vibrate = new Button();
            if (variableBank.IsWaSound)
            {
                vibrate.Background = contentManager.Load<Texture2D>("Textures/PauseScreen/btn_vibrate");
            }
            else
            {
                vibrate.Background = contentManager.Load<Texture2D>("Textures/PauseScreen/btn_vibrate_off");
            }
            vibrate.Position = new Vector2(165, 447);
            vibrate.Released += VibrateButton_Released;
            buttonLayer.AddChild(vibrate);

            // The effect toggle only flips variableBank.IsPlayEffect; no AudioManager call is made
            // for it.
            Button effect = new Button();
            if (variableBank.IsPlayEffect)
            {
                effect.Background = contentManager.Load<Texture2D>("Textures/PauseScreen/btn_effect");
            }
            else
            {
                effect.Background = contentManager.Load<Texture2D>("Textures/PauseScreen/btn_effect_off");
            }
            effect.Position = new Vector2(258, 276);
            effect.Released += EffectButton_Released;
            buttonLayer.AddChild(effect);

            Button help = new Button();
            help.Background = contentManager.Load<Texture2D>("Textures/Setting/btn_help");
            help.Position = new Vector2(258, 446);
            help.Released += HelpButton_Released;
            buttonLayer.AddChild(help);

            Button buttonClose = new Button();
            // Only the close button has a pressed texture (btn_close_off) and a Pressed handler.
            buttonClose.Background = contentManager.Load<Texture2D>(@"Textures\Setting\btn_close");
            buttonClose.Position = new Vector2(313, 534);
            buttonClose.Pressed += backButton_Pressed;
            buttonClose.Released += backButton_Released;
            buttonLayer.AddChild(buttonClose);

            base.LoadContent();
        }

        public override void UnloadContent()
        {
            // Unsubscribes the back-key handler added in LoadContent and releases every texture
            // loaded through contentManager, including those swapped in by the toggles. bk was
            // created directly and needs its own Dispose.
            BackKeyPressed -= Screen_BackKeyPressed;

            contentManager.Unload();
            bk.Dispose();
            base.UnloadContent();
        }

        private void Screen_BackKeyPressed(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The back key closes the panel the same way as the close button; e.Cancel is set on
            // its args.
            IsCanceled = true;
            e.Cancel = true;
        }

        private void SoundButton_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            AudioManager.Current.PlaySoundEffect("button_click");

            // The flag is flipped in variableBank, then AudioManager.Current.IsPlaySounds is set
            // to match. The texture is chosen from the new value.
            variableBank.IsPlaySounds = !variableBank.IsPlaySounds;
            AudioManager.Current.IsPlaySounds = variableBank.IsPlaySounds;

            if (variableBank.IsPlaySounds)
            {
                (sender as Button).Background = contentManager.Load<Texture2D>("Textures/PauseScreen/btn_sound");
            }
            else
            {
                (sender as Button).Background = contentManager.Load<Texture2D>("Textures/PauseScreen/btn_sound_off");
            }
        }

        private void MusicButton_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            AudioManager.Current.PlaySoundEffect("button_click");

            // Besides syncing AudioManager's flag, turning music on calls PlayBackgroundSong and
            // turning it off calls PauseMusic, so the change is heard at once.
            variableBank.IsPlayMusic = !variableBank.IsPlayMusic;
            AudioManager.Current.IsPlayMusic = variableBank.IsPlayMusic;

            if (variableBank.IsPlayMusic)
            {
                AudioManager.Current.PlayBackgroundSong();
                (sender as Button).Background = contentManager.Load<Texture2D>("Textures/PauseScreen/btn_music");
            }
            else
            {
                AudioManager.Current.PauseMusic();
                (sender as Button).Background = contentManager.Load<Texture2D>("Textures/PauseScreen/btn_music_off");
            }
        }

        private void VibrateButton_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            AudioManager.Current.PlaySoundEffect("button_click");

            // Only the stored flag and the texture change; no other object is updated here.
            variableBank.IsWaSound = !variableBank.IsWaSound;

            if (variableBank.IsWaSound)
            {
                (sender as Button).Background = contentManager.Load<Texture2D>("Textures/PauseScreen/btn_vibrate");
            }
            else
            {
                (sender as Button).Background = contentManager.Load<Texture2D>("Textures/PauseScreen/btn_vibrate_off");
            }
        }

        private void EffectButton_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            AudioManager.Current.PlaySoundEffect("button_click");

            variableBank.IsPlayEffect = !variableBank.IsPlayEffect;

            if (variableBank.IsPlayEffect)
            {
                (sender as Button).Background = contentManager.Load<Texture2D>("Textures/PauseScreen/btn_effect");
            }
            else
            {
                (sender as Button).Background = contentManager.Load<Texture2D>("Textures/PauseScreen/btn_effect_off");
            }
        }

        private void HelpButton_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            AudioManager.Current.PlaySoundEffect("button_click");
            // Opens a HelpScreen through Popup, passing false to its constructor.
            Popup(new HelpScreen(false));
        }

        private void backButton_Pressed(object sender, TouchEventArgs e)
        {
            // Press only plays the click and shows btn_close_off; closing waits for release.
            e.Cancel = true;
            AudioManager.Current.PlaySoundEffect("button_click");
            (sender as Button).Background = contentManager.Load<Texture2D>(@"Textures\Setting\btn_close_off");
        }

        private void backButton_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background = contentManager.Load<Texture2D>(@"Textures\Setting\btn_close");
            // Release starts the exit animation, which takes effect only after the 500 ms wobble.
            IsCanceled = true;
        }

        public override void Update(System.TimeSpan elapsedTime, System.TimeSpan totalTime)
        {
            base.Update(elapsedTime, totalTime);

            if (!isOnPosition)
            {
                // Drop-in stage at about 3000 px/s: the squared term is tiny (20·16²/10⁶ ≈ 0.005
                // at a 16 ms frame). Each 16 ms frame moves about 48 px, so from -800 the panel
                // passes DANCE_HOLD_Y after 17 frames. Milliseconds is the 0–999 part of the
                // TimeSpan, so only frames under one second are measured in full.
                fallingSpeed = 3000f - 20f * elapsedTime.Milliseconds * elapsedTime.Milliseconds / 1000f / 1000f;
                buttonLayer.Position += new Vector2(0, fallingSpeed * elapsedTime.Milliseconds / 1000);
                // Overshoot is left as is; the wobble stage overwrites the position on the next
                // frame.
                if (buttonLayer.Position.Y > DANCE_HOLD_Y)
                {
                    isOnPosition = true;
                    holdTime = 0f;
                }
            }
            else
            {
                // holdTime keeps growing after the wobble and is reset only when a drop-in lands.
                holdTime += elapsedTime.Milliseconds;
                if (holdTime > DANCE_KEEP_TIME)
                {
                    // A close requested mid-wobble waits here until holdTime passes
                    // DANCE_KEEP_TIME.
                    if (IsCanceled)
                    {
                        // Exit: the backdrop fades 0.05 per frame while the panel rises at about
                        // 2000 px/s, 32 px per 16 ms frame. From 0 it drops below -800 after 26
                        // frames, when the screen exits.
                        alpha -= 0.05f;
                        fallingSpeed = -2000f - 20f * elapsedTime.Milliseconds * elapsedTime.Milliseconds / 1000f / 1000f;
                        buttonLayer.Position += new Vector2(0, fallingSpeed * elapsedTime.Milliseconds / 1000);
                        if (buttonLayer.Position.Y < -800)
                        {
                            ExitScreen();
                            isOnPosition = false;
                        }
                    }
                    else
                    {
                        // Without a close request, the panel is pinned at the origin after the
                        // wobble.
                        if (buttonLayer.Position != Vector2.Zero)
                            buttonLayer.Position = Vector2.Zero;
                    }
                }
                else if (holdTime < DANCE_KEEP_TIME)
                {
                    // Wobble: the offset from the origin is the sum of Config.Vector2s weighted by
                    // Bernstein(i, count − 1, t), a Bézier-form curve with t = holdTime / 500; at
                    // 250 ms, t = 0.5. When holdTime equals DANCE_KEEP_TIME exactly, neither
                    // branch runs and the layer keeps its previous position.
                    buttonLayer.Position = Vector2.Zero;
                    for (int i = 0; i < Config.Vector2s.Count; i++)
                    {
                        buttonLayer.Position += Maths.Bernstein(i, Config.Vector2s.Count - 1, holdTime / DANCE_KEEP_TIME) * Config.Vector2s[i];
                    }
                }
            }
        }

        public override void Draw(AESpriteBatch spriteBatch, TimeSpan elapsedTime, TimeSpan totalTime)
        {
            spriteBatch.Begin();
            // Backdrop opacity tracks alpha, which only the exit stage lowers.
            spriteBatch.Draw(bk, new Vector2(0, 0), Color.White * alpha);
            spriteBatch.End();

            base.Draw(spriteBatch, elapsedTime, totalTime);

            spriteBatch.Begin();
            // Two 2 px vertical lines at x = 104 and x = 380 run from 136 px below the layer's top
            // edge up to just above the screen, so they travel with the panel.
            Line.DrawLine(
                   spriteBatch,
                   BrushType.Solid,
                   Color.White,
                   2,
                   new Vector2(104, buttonLayer.Position.Y + 136),
                   new Vector2(104, -1));
            Line.DrawLine(
                   spriteBatch,
                   BrushType.Solid,
                   Color.White,
                   2,
                   new Vector2(380, buttonLayer.Position.Y + 136),
                   new Vector2(380, -1));
            spriteBatch.End();
        }
    }
}
