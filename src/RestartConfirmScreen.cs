/*
 * Shows a prompt asking whether to start a new game, on a panel that drops in from above the
 * screen, wobbles, and slides back up before the choice is acted on. LoadContent builds a
 * full-screen layer 800 px above the view holding the dialog art, two text lines and the OK and
 * Cancel buttons. Update then runs a three-stage animation driven by isOnPosition, holdTime and
 * IsCanceled. The buttons and the back key only record the choice in clickState and set
 * IsCanceled. The choice is applied in Update once the panel has left the screen, where OK clears
 * the "continueGame" state, raises handleRestart and exits.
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
    public class RestartConfirmScreen : GameScreen
    {
        private enum ClickState
        {
            OK,
            Cancel,
            None
        }

        /// <summary>
        /// Raised only after OK was chosen and the panel has slid fully off screen, just before
        /// ExitScreen; subscribers must be attached before then.
        /// </summary>
        public event EventHandler<EventArgs> handleRestart;

        private ContentManager contentManager;
        private string inputNickName;
        private float alpha = 1f;
        private float fallingSpeed;
        private float holdTime;
        private bool isOnPosition;
        /// <summary>
        /// Set by either button or the back key, not only by Cancel; it means a dismissal was
        /// requested, and it starts the exit animation once the 500 ms hold is over.
        /// </summary>
        private bool IsCanceled;
        private SpriteFont fontRockoUltraFLF30;
        private Layer buttonLayer;
        /// <summary>
        /// Holds which choice to apply when the exit animation ends; it is only read after a
        /// Released handler or the back key has assigned it together with IsCanceled.
        /// </summary>
        private ClickState clickState;
        private int effectFrame;
        private Texture2D bk;

        public RestartConfirmScreen()
        {
            Orientation = DisplayOrientation.PortraitDown;
            Name = "RestartConfirmScreen";
        }

        protected override void LoadContent()
        {
            BackKeyPressed += Screen_BackKeyPressed;

            contentManager = new ContentManager(
                          PopStarGame.Current.Services,
                          "Content");

            // Full-screen 480×800 dimming texture of a translucent dark color; it is created here
            // rather than by contentManager, so UnloadContent disposes it separately.
            bk = new Color(7, 8, 18, 180).ToTexture2D((Context as AEGame).GraphicsDevice, 480, 800);

            // Starts one full screen height (800) above the view; Update moves it down until its Y
            // passes 0.
            buttonLayer = new Layer()
            {
                ZIndex = 1,
                Position = new Vector2(0f, -800),
                Width = 480,
                Height = 800,
            };

            // The Chinese language value selects its own font asset and text; any other language
            // value falls back to the English font and strings.
            SpriteFont textFont = contentManager.Load<SpriteFont>(PopStarGame.Current.Language == PopStarGame.Lan.ch ? "Fonts\\Huakang20" : "Fonts\\RockoUltraFLF20");
            buttonLayer.AddChild(new Label
            {
                Background = contentManager.Load<Texture2D>("Textures/PauseScreen/bg_start"),
                Position = new Vector2(56, 142)
            });
            buttonLayer.AddChild(new Label
            {
                Alignment = AlignmentType.CenterX,
                Position = new Vector2(105, 250),
                Font = textFont,
                Color = Color.White,
                Text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "你确定要重新开始一局" : "Do you want to start"
            });
            buttonLayer.AddChild(new Label
            {
                Alignment = AlignmentType.CenterX,
                Position = new Vector2(105, 288),
                Font = textFont,
                Color = Color.White,
                Text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "新的游戏吗？" : "a new game?"
            });

            // Both buttons only swap textures on press; the decision is recorded on release and
            // applied later by Update.
            Button buttonOk = new Button();
            buttonOk.Background = contentManager.Load<Texture2D>("Textures/GameScreen/btn_ok");
            buttonOk.Position = new Vector2(265, 351);
            buttonOk.Pressed += buttonOk_Pressed;
            buttonOk.Released += buttonOk_Released;
            buttonLayer.AddChild(buttonOk);

            Button buttonCancel = new Button();
            buttonCancel.Background = contentManager.Load<Texture2D>("Textures/GameScreen/btn_cancel");
            buttonCancel.Position = new Vector2(127, 352);
            buttonCancel.Pressed += buttonCancel_Pressed;
            buttonCancel.Released += buttonCancel_Released;
            buttonLayer.AddChild(buttonCancel);

            AddLayer(buttonLayer);
            base.LoadContent();
        }

        public override void UnloadContent()
        {
            BackKeyPressed -= Screen_BackKeyPressed;

            // Releases every asset loaded through this screen's own ContentManager, including the
            // button textures swapped in by the handlers.
            contentManager.Unload();
            bk.Dispose();
            base.UnloadContent();
        }

        public override void Update(TimeSpan elapsedTime, TimeSpan totalTime)
        {
            base.Update(elapsedTime, totalTime);

            // Milliseconds is the 0–999 component of the TimeSpan, so only frames shorter than one
            // second are measured in full.
            if (!isOnPosition)
            {
                // Drop-in stage at about 3000 px/s, because the squared term is tiny: at a 16 ms
                // frame it subtracts 20·256/10⁶ ≈ 0.005. Each 16 ms frame then moves the layer
                // about 48 px, so from -800 it passes 0 after 17 frames (-800 + 17·48 = 16).
                fallingSpeed = 3000f - 20f * elapsedTime.Milliseconds * elapsedTime.Milliseconds / 1000f / 1000f;
                buttonLayer.Position += new Vector2(0, fallingSpeed * elapsedTime.Milliseconds / 1000);
                // Overshoot past 0 is not clamped here; the wobble stage rewrites the position on
                // the next frame anyway.
                if (buttonLayer.Position.Y > 0)
                {
                    isOnPosition = true;
                    holdTime = 0f;
                }
            }
            else
            {
                holdTime += elapsedTime.Milliseconds;
                if (holdTime > 500)
                {
                    // A choice made during the wobble waits here until the 500 ms have passed.
                    if (IsCanceled)
                    {
                        // Exit stage: the backdrop fades by 0.05 per frame while the layer rises
                        // at about 2000 px/s. At 16 ms per frame that is 32 px, so leaving from 0
                        // takes 26 frames to get below -800.
                        alpha -= 0.05f;
                        fallingSpeed = -2000f - 20f * elapsedTime.Milliseconds * elapsedTime.Milliseconds / 1000f / 1000f;
                        buttonLayer.Position += new Vector2(0, fallingSpeed * elapsedTime.Milliseconds / 1000);
                        if (buttonLayer.Position.Y < -800)
                        {
                            // The stored choice is applied only now, after the panel is off
                            // screen.
                            switch (clickState)
                            {
                                case ClickState.OK:
                                    // The flag is cleared before handleRestart is raised, so
                                    // handlers that read it see false.
                                    StateManager.Shared.Set<bool>("continueGame", false);
                                    if (handleRestart != null)
                                        handleRestart(this, EventArgs.Empty);

                                    ExitScreen();
                                    break;

                                case ClickState.Cancel:
                                    ExitScreen();
                                    break;
                            }

                            // Resetting clickState means a further pass through this branch
                            // matches neither case.
                            clickState = ClickState.None;
                            isOnPosition = false;
                        }
                    }
                    else
                    {
                        // With no dismissal requested, the panel is held at the origin after the
                        // wobble.
                        if (buttonLayer.Position != Vector2.Zero)
                            buttonLayer.Position = Vector2.Zero;
                    }
                }
                else
                {
                    // Wobble stage for the first 500 ms: the offset is the sum of Config.Vector2s
                    // weighted by Bernstein(i, count − 1, t) with t = holdTime / 500, the form of
                    // a Bézier curve through those points. For example, at 250 ms t = 0.5, and at
                    // exactly 500 ms this branch still runs with t = 1.
                    buttonLayer.Position = Vector2.Zero;
                    for (int i = 0; i < Config.Vector2s.Count; i++)
                    {
                        buttonLayer.Position += Maths.Bernstein(i, Config.Vector2s.Count - 1, holdTime / 500) * Config.Vector2s[i];
                    }
                }
            }
        }

        public override void Draw(AESpriteBatch spriteBatch, TimeSpan elapsedTime, TimeSpan totalTime)
        {
            spriteBatch.Begin();
            // The backdrop's opacity follows alpha, which only the exit stage lowers.
            spriteBatch.Draw(bk, new Vector2(0, 0), Color.White * alpha);
            spriteBatch.End();

            base.Draw(spriteBatch, elapsedTime, totalTime);

            spriteBatch.Begin();
            // A 2 px vertical line at x = 242 runs from 170 px below the layer's top edge up to
            // just above the screen, so it moves with the panel.
            Line.DrawLine(
                   spriteBatch,
                   BrushType.Solid,
                   Color.White,
                   2,
                   new Vector2(242, buttonLayer.Position.Y + 170),
                   new Vector2(242, -1));
            spriteBatch.End();
        }

        private void buttonOk_Pressed(object sender, TouchEventArgs e)
        {
            // Press plays the click sound and shows the highlighted texture; e.Cancel is set on
            // the touch args.
            e.Cancel = true;
            AudioManager.Current.PlaySoundEffect("button_click");
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/GameScreen/btn_ok_on");
        }

        private void buttonOk_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            // Release records the choice, starts the exit, and restores the normal texture.
            clickState = ClickState.OK;
            IsCanceled = true;
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/GameScreen/btn_ok");
        }

        private void buttonCancel_Pressed(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            AudioManager.Current.PlaySoundEffect("button_click");
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/GameScreen/btn_cancel_on");
        }

        private void buttonCancel_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            clickState = ClickState.Cancel;
            IsCanceled = true;
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/GameScreen/btn_cancel");
        }

        private void Screen_BackKeyPressed(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The back key is handled as Cancel, with e.Cancel set, so it dismisses the panel
            // through the same exit animation.
            clickState = ClickState.Cancel;
            e.Cancel = true;
            IsCanceled = true;
        }
    }
}
