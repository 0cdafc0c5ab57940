/*
 * Shows a modal rating prompt that offers a 100-coin reward. The prompt slides down into view,
 * settles along a curve, waits for a choice, then slides back up. Touch events and the back key
 * set clickState and IsCanceled. Update reads those two fields only after the panel has settled,
 * plays the exit slide, and then acts on the choice. Choosing OK sets the "RatedUs" flag, adds 100
 * coins, saves shared state, navigates to a store URI and exits. Choosing Cancel or pressing back
 * only exits.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.XNA;
using MelraRel.Android.GameFramework.XNA.Graphics;
using MelraRel.Android.GameFramework.XNA.Graphics.Graphic2D;
using MelraRel.Android.GameFramework.XNA.GameServiceModels;
using MelraRel.Android.GameFramework.UI;
using MelraRel.Android.GameFramework.UI.Control;

namespace MelraRel.PopStar
{
    public class RateCoinScreen : GameScreen
    {
        Microsoft.Xna.Framework.Content.ContentManager contentManager;
        string inputNickName;
        float fallingSpeed = 0.0f;
        /// <summary>
        /// Milliseconds since the panel first crossed Y = 0. For the first 500 ms it drives the
        /// settle curve; after that it gates the exit slide.
        /// </summary>
        float holdTime = 0.0f;
        /// <summary>
        /// False while the panel is sliding in, true once its Y has passed 0.
        /// </summary>
        bool isOnPosition = false;
        /// <summary>
        /// Set by the OK release, the Cancel release and the back key alike; it starts the exit
        /// slide, and clickState decides what happens once the panel is off screen.
        /// </summary>
        bool IsCanceled;
        /// <summary>
        /// Background opacity. It starts at 1 and drops by 0.05 per exit frame, so it reaches zero
        /// after 20 frames.
        /// </summary>
        float alpha = 1.0f;
        SpriteFont fontRockoUltraFLF30;
        Texture2D bk;

        Layer buttonLayer;

        Texture2D chips_texture;
        enum ClickState { OK, Cancel, None };
        /// <summary>
        /// Starts at OK, the enum's zero value. Each handler that sets IsCanceled assigns this
        /// field first, so the default is never acted on.
        /// </summary>
        ClickState clickState;

        int effectFrame = 0;


        public RateCoinScreen()
        {
            this.Orientation = Microsoft.Xna.Framework.DisplayOrientation.PortraitDown;
            this.Name = "RateScreen";
        }


        protected override void LoadContent()
        {
            // Routes the back key into the same exit path as Cancel. UnloadContent removes the
            // handler again.
            this.BackKeyPressed += new EventHandler<System.ComponentModel.CancelEventArgs>(Screen_BackKeyPressed);

            // A screen-owned ContentManager means Unload in UnloadContent releases only this
            // screen's textures and fonts.
            contentManager = new Microsoft.Xna.Framework.Content.ContentManager(PopStarGame.Current.Services, "Content");

            chips_texture = contentManager.Load<Texture2D>(@"Textures\chips");

            // Builds a 480×800 overlay from a dark colour with alpha 180 of 255. Draw fades it
            // with alpha.
            bk = new Microsoft.Xna.Framework.Color(7, 8, 18, 180).ToTexture2D((Context as AEGame).GraphicsDevice, 480, 800);

            // Starts one full screen height (800) above the view, so the first Update frames slide
            // it down to Y = 0. Every child below is placed relative to this layer and moves with
            // it.
            buttonLayer = new Layer()
            {
                ZIndex = 1,
                Position = new Vector2(0, -800),
                Width = 480,
                Height = 800
            };

            // The background art is chosen per language by putting PopStarGame.Current.Language
            // into the path.
            Label label = new Label()
            {
                Background = contentManager.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(string.Format(@"Textures/RateScreen/{0}/bg_rating1", PopStarGame.Current.Language)),
                Position = new Vector2(55, 136)
            };
            buttonLayer.AddChild(label);


            // A different font is loaded for Lan.ch, since the labels below switch their text on
            // the same test.
            SpriteFont bigFont = contentManager.Load<SpriteFont>(PopStarGame.Current.Language == PopStarGame.Lan.ch ? @"Fonts\Huakang20" : @"Fonts\RockoUltraFLF20");

            label = new Label()
            {
                Alignment = AlignmentType.CenterTop,
                Position = new Vector2(90, 254),
                Font = bigFont,
                Color = Microsoft.Xna.Framework.Color.White,
                Text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "如果您喜欢" : "if you like"
            };
            buttonLayer.AddChild(label);
            label = new Label()
            {
                Alignment = AlignmentType.CenterTop,
                Position = new Vector2(90, 285),
                Font = bigFont,
                Color = Microsoft.Xna.Framework.Color.White,
                Text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "" : "please rate us"
            };
            buttonLayer.AddChild(label);
            label = new Label()
            {
                Alignment = AlignmentType.CenterTop,
                Position = new Vector2(90, 339),
                Font = bigFont,
                Color = Microsoft.Xna.Framework.Color.White,
                Text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "给我们打" : "with"
            };
            buttonLayer.AddChild(label);
            label = new Label()
            {
                Alignment = AlignmentType.CenterTop,
                Position = new Vector2(90, 383),
                Font = bigFont,
                Color = Microsoft.Xna.Framework.Color.White,
                Text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "将获得100金币！" : "to get 100 coins."
            };
            buttonLayer.AddChild(label);


            // The Pressed and Released handlers only swap textures and record the choice. Update
            // acts on that choice after the exit slide.
            Button buttonOk = new Button();
            buttonOk.Background = contentManager.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"Textures/GameScreen/btn_ok");
            buttonOk.Position = new Vector2(122, 409);
            buttonOk.Pressed += new EventHandler<TouchEventArgs>(buttonOk_Pressed);
            buttonOk.Released += new EventHandler<TouchEventArgs>(buttonOk_Released);
            buttonLayer.AddChild(buttonOk);

            Button buttonCancel = new Button();
            buttonCancel.Background = contentManager.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"Textures/GameScreen/btn_cancel");
            buttonCancel.Position = new Vector2(260, 409);
            buttonCancel.Pressed += new EventHandler<TouchEventArgs>(buttonCancel_Pressed);
            buttonCancel.Released += new EventHandler<TouchEventArgs>(buttonCancel_Released);
            buttonLayer.AddChild(buttonCancel);

            AddLayer(buttonLayer);

            base.LoadContent();
        }

        public override void UnloadContent()
        {
            // A fresh delegate still removes the handler, because delegate equality compares
            // target and method.
            this.BackKeyPressed -= new EventHandler<System.ComponentModel.CancelEventArgs>(Screen_BackKeyPressed);
            contentManager.Unload();
            // bk was created outside contentManager, so it must be disposed separately.
            bk.Dispose();
            base.UnloadContent();
        }

        public override void Update(TimeSpan elapsedTime, TimeSpan totalTime)
        {
            base.Update(elapsedTime, totalTime);

            if (!isOnPosition)
            {
                // At a 16 ms frame this is 3000 − 20·16·16/1e6 ≈ 2999.99 px/s. The next line turns
                // it into about 48 px of movement, so crossing the 800 px drop takes roughly 17
                // frames.
                fallingSpeed = 3000 - 20f * elapsedTime.Milliseconds * elapsedTime.Milliseconds / 1000 / 1000;
                buttonLayer.Position += new Vector2(0, fallingSpeed * elapsedTime.Milliseconds / 1000);
                // The panel may overshoot slightly past 0. The settle branch overwrites the
                // position from the next frame on, so the overshoot does not persist.
                if (buttonLayer.Position.Y > 0)
                {
                    isOnPosition = true;
                    holdTime = 0.0f;
                }
            }
            else
            {
                holdTime += elapsedTime.Milliseconds;
                // A choice made during the settle curve is held until these 500 ms have passed.
                if (holdTime > 500)
                {
                    if (IsCanceled)
                    {
                        alpha -= 0.05f;
                        // Upward speed. At 16 ms this is about −32 px per frame, so the panel
                        // needs roughly 25 frames from Y = 0 to pass −800.
                        fallingSpeed = -2000 - 20f * elapsedTime.Milliseconds * elapsedTime.Milliseconds / 1000 / 1000;
                        buttonLayer.Position += new Vector2(0, fallingSpeed * elapsedTime.Milliseconds / 1000);
                        if (buttonLayer.Position.Y < -800)
                        {
                            switch (clickState)
                            {
                                case ClickState.OK:
                                    // The flag, the coin total and the bank are written and saved
                                    // before Navigate hands control to the store URI.
                                    StateManager.Shared.Set<bool>("RatedUs", true);
                                    PopStarGame.Current.variableBank.coins += 100;
                                    StateManager.Shared.Set<VariableBank>("variableBank", PopStarGame.Current.variableBank);
                                    StateManager.Shared.Save();
                                    List<Goods> goods = new List<Goods>();
                                    goods.Add(new Goods() { Amount = 100, Id = 1 });

                                    this.Navigate("market://details?id=com.example.games.roundypop");
                                    ExitScreen();

                                    break;
                                case ClickState.Cancel:
                                    ExitScreen();
                                    break;
                            }

                            // Resetting these fields stops the switch from firing again on later
                            // frames.
                            clickState = ClickState.None;
                            isOnPosition = false;
                        }
                    }
                    else
                    {
                        // With no choice made yet, the panel is pinned at the origin after the
                        // curve ends.
                        if (buttonLayer.Position != Vector2.Zero)
                            buttonLayer.Position = Vector2.Zero;
                    }
                }
                else
                {
                    // Settle phase: the position is rebuilt from zero each frame. Each point in
                    // Config.Vector2s is weighted by Maths.Bernstein(i, n, t), with n = count − 1
                    // and t = holdTime/500 running from 0 to 1, and the weighted points are
                    // summed.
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
            // The overlay is drawn before base.Draw, so the layers render on top of it.
            spriteBatch.Begin();
            spriteBatch.Draw(bk, new Vector2(0, 0), Microsoft.Xna.Framework.Color.White * alpha);
            spriteBatch.End();

            base.Draw(spriteBatch, elapsedTime, totalTime);
            spriteBatch.Begin();
            // A 2 px vertical line runs from the panel's top area (layer Y + 156) to just above
            // the screen edge. It is recomputed from the layer's Y every frame, so it follows the
            // panel in both slides.
            spriteBatch.DrawLine(BrushType.Paint, Microsoft.Xna.Framework.Color.White, 2, new Vector2(240, buttonLayer.Position.Y + 156), new Vector2(240, -1));
            spriteBatch.End();
        }



        /// <summary>
        /// Swaps in the pressed texture and plays the click sound. Setting Cancel on the args stops
        /// further handling of this touch.
        /// </summary>
        void buttonOk_Pressed(object sender, TouchEventArgs e)
        {
            e.Cancel = true;

            AudioManager.Current.PlaySoundEffect("button_click");

            (sender as Button).Background = contentManager.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"Textures/GameScreen/btn_ok_on");
        }

        /// <summary>
        /// Records OK and starts the exit slide, then restores the normal texture. ContentManager
        /// caches each asset by name, so reloading it returns the already-loaded texture.
        /// </summary>
        void buttonOk_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;

            clickState = ClickState.OK;
            IsCanceled = true;


            (sender as Button).Background = contentManager.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"Textures/GameScreen/btn_ok");
        }

        void buttonCancel_Pressed(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            AudioManager.Current.PlaySoundEffect("button_click");

            (sender as Button).Background = contentManager.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"Textures/GameScreen/btn_cancel_on");
        }

        /// <summary>
        /// Records Cancel, starts the exit slide, and restores the unpressed texture.
        /// </summary>
        void buttonCancel_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;

            clickState = ClickState.Cancel;
            IsCanceled = true;

            (sender as Button).Background = contentManager.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"Textures/GameScreen/btn_cancel");
        }

        /// <summary>
        /// Cancelling the back-key event keeps the press on this screen. The panel then leaves
        /// through the same path as the Cancel button.
        /// </summary>
        void Screen_BackKeyPressed(object sender, System.ComponentModel.CancelEventArgs e)
        {
            clickState = ClickState.Cancel;
            e.Cancel = true;
            IsCanceled = true;
        }
    }
}
