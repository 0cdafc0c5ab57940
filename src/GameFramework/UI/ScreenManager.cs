/*
 * Keeps the game's screens in a list whose last entry is the top one, and each frame reads the
 * input once, hands it and the back key to the top screen, then updates and draws every screen
 * from the bottom up. Touches come from the TouchPanel or, when it has none, are built from the
 * mouse, with drag gestures made up for it. The back-key and mouse fields carry state between
 * frames, so BackKeyPressed and ReadInput are called exactly once per Update.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using MelraRel.Android.GameFramework.Input;
using MelraRel.Android.GameFramework.XNA.Effects;
using MelraRel.Android.GameFramework.XNA.Graphics;

namespace MelraRel.Android.GameFramework.UI
{
    /// <summary>
    /// The game's stack of screens. All of them are updated and drawn, the bottom one first; only the one on top
    /// (FocusScreen) takes the touches, the gestures and the back key.
    /// </summary>
    public class ScreenManager
    {
        private readonly AEGame game;
        private readonly List<GameScreen> screens = new List<GameScreen>();
        private readonly RasterizerState scissorTestEnabledRasterizerState = new RasterizerState { ScissorTestEnable = true };
        /// <summary>
        /// Whether the back key was down last frame, so a held key reports a press only on its
        /// first frame.
        /// </summary>
        private bool backWasDown;
        /// <summary>
        /// Mouse state from the previous frame: ReadInput derives Pressed, Moved and Released and
        /// the drag deltas from it.
        /// </summary>
        private bool mouseWasDown;
        private bool mouseDragged;
        private Vector2 lastMousePosition;

        public ScreenManager(AEGame game)
        {
            this.game = game;
            // The manager built last is the one Current returns.
            Current = this;
        }

        /// <summary>The screens of the game running.</summary>
        public static ScreenManager Current { get; private set; }

        public RasterizerState ScissorTestEnabledRasterizerState
        {
            get { return scissorTestEnabledRasterizerState; }
        }

        public int Count
        {
            get { return screens.Count; }
        }

        /// <summary>The screen on top, or null.</summary>
        public GameScreen FocusScreen
        {
            get { return screens.Count > 0 ? screens[screens.Count - 1] : null; }
        }

        /// <summary>The screen of that Name, or null.</summary>
        public GameScreen GetScreen(string name)
        {
            return screens.FirstOrDefault(s => s.Name == name);
        }

        /// <summary>Puts a screen on top and initializes and loads it.</summary>
        public void AddScreen(GameScreen screen)
        {
            Popup(screen, null, new NavigationParameter[0]);
        }

        internal void Navigate(GameScreen screen, NavigationParameter[] p)
        {
            // Takes off and unloads every screen, the top one included, through a copy of the list
            // so removing does not break the loop; unlike Remove, no screen is told it is active
            // again.
            foreach (GameScreen old in screens.ToArray())
            {
                screens.Remove(old);
                old.UnloadContent();
            }
            Popup(screen, null, p);
        }

        internal void Popup(GameScreen screen, AEEffect effect, NavigationParameter[] p)
        {
            // The screen joins the list before Show runs, so during Show it is already
            // FocusScreen.
            screens.Add(screen);
            screen.Show(game, p, effect);
        }

        /// <summary>Takes a screen away; the screen it uncovers is told it is active again.</summary>
        internal void Remove(GameScreen screen)
        {
            // Read before the removal, since afterwards FocusScreen is the screen below.
            bool wasFocus = FocusScreen == screen;
            // A screen not in the list, or already removed, is neither unloaded nor reported.
            if (!screens.Remove(screen))
            {
                return;
            }
            screen.UnloadContent();
            if (wasFocus && FocusScreen != null)
            {
                FocusScreen.OnStateChanged(ScreenState.Active);
            }
        }

        internal void Update(GameTime gameTime)
        {
            // The top screen is fixed for the frame: its gestures are read and only it gets the
            // input, even if that input changes the stack.
            GameScreen focus = FocusScreen;
            InputState input = ReadInput(focus, gameTime);
            // Read every frame, with or without a screen, so the down state stays current and a
            // key held while screens change is not taken as a new press.
            bool back = BackKeyPressed();
            if (focus != null && !focus.IsExiting)
            {
                focus.HandleInput(input);
                // If HandleInput pushed or removed screens, the back key goes to no screen this
                // frame rather than to one that did not get the input.
                if (back && FocusScreen == focus)
                {
                    CancelEventArgs e = new CancelEventArgs();
                    focus.OnBackKeyPressed(e);
                    // Unless the handler sets Cancel, the back key exits the top screen.
                    if (!e.Cancel)
                    {
                        focus.ExitScreen();
                    }
                }
            }

            // A copy, because updates may add or remove screens; a screen added during this loop
            // is first updated next frame.
            foreach (GameScreen screen in screens.ToArray())
            {
                // Skips screens removed earlier in this loop.
                if (!screens.Contains(screen))
                {
                    continue;
                }
                screen.UpdateEffects(gameTime.ElapsedGameTime);
                // Checked again because running the effects can remove the screen.
                if (screens.Contains(screen))
                {
                    screen.Update(gameTime.ElapsedGameTime, gameTime.TotalGameTime);
                }
            }
        }

        internal void Draw(AESpriteBatch sb, GameTime gameTime)
        {
            // Bottom screen first, so the screens above draw over it; the batch is ended after
            // each screen.
            foreach (GameScreen screen in screens.ToArray())
            {
                screen.Draw(sb, gameTime.ElapsedGameTime, gameTime.TotalGameTime);
                sb.End();
            }
        }

        /// <summary>The back key: GamePad Back or Escape, on the frame it goes down.</summary>
        private bool BackKeyPressed()
        {
            bool down = GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed
                || Keyboard.GetState().IsKeyDown(Keys.Escape);
            // A key held down over frames 1 to 3 gives true on frame 1 only.
            bool pressed = down && !backWasDown;
            backWasDown = down;
            return pressed;
        }

        /// <summary>
        /// The touches of the TouchPanel or, where there are none, the mouse's left button as finger 0, in
        /// back-buffer coordinates; the gestures the screen enabled.
        /// </summary>
        private InputState ReadInput(GameScreen screen, GameTime gameTime)
        {
            // With no screen, no gestures are enabled.
            GestureType enabled = screen != null ? screen.EnabledGestures : GestureType.None;
            TouchPanel.EnabledGestures = enabled;
            List<GestureSample> gestures = new List<GestureSample>();
            // Drains every queued gesture, so none carry over to the next frame.
            while (TouchPanel.IsGestureAvailable)
            {
                gestures.Add(TouchPanel.ReadGesture());
            }

            TouchCollection touches = TouchPanel.GetState();
            // While the panel has touches the mouse is not read, and the mouse fields keep their
            // last values.
            if (touches.Count > 0)
            {
                return new InputState(touches, gestures);
            }

            MouseState mouse = Mouse.GetState();
            Rectangle window = game.Window.ClientBounds;
            PresentationParameters pp = game.GraphicsDevice.PresentationParameters;
            // Scales the window's mouse point to the back buffer: in a 240-wide window over a
            // 480-wide buffer, mouse X 100 becomes 200. A zero-size window leaves the raw value
            // and avoids dividing by zero.
            Vector2 position = new Vector2(
                window.Width > 0 ? mouse.X * (float)pp.BackBufferWidth / window.Width : mouse.X,
                window.Height > 0 ? mouse.Y * (float)pp.BackBufferHeight / window.Height : mouse.Y);
            bool down = mouse.LeftButton == ButtonState.Pressed;

            List<TouchLocation> locations = new List<TouchLocation>();
            // First frame down: a press of finger 0, and a new hold starts with no drag marked.
            if (down && !mouseWasDown)
            {
                locations.Add(new TouchLocation(0, TouchLocationState.Pressed, position));
                mouseDragged = false;
            }
            else if (down)
            {
                locations.Add(new TouchLocation(0, TouchLocationState.Moved, position));
                // The list screens scroll by VerticalDrag, the help turns its pages by FreeDrag, and both settle on
                // DragComplete: the mouse makes them too.
                if (position.Y != lastMousePosition.Y && (enabled & GestureType.VerticalDrag) != 0)
                {
                    // The delta is the vertical move since last frame: from Y 300 to 280 it is (0,
                    // -20).
                    gestures.Add(new GestureSample(GestureType.VerticalDrag, gameTime.TotalGameTime, position, Vector2.Zero, new Vector2(0f, position.Y - lastMousePosition.Y), Vector2.Zero));
                    mouseDragged = true;
                }
                if (position != lastMousePosition && (enabled & GestureType.FreeDrag) != 0)
                {
                    // This delta has both axes; a diagonal move makes a VerticalDrag and a
                    // FreeDrag in the same frame when both are enabled.
                    gestures.Add(new GestureSample(GestureType.FreeDrag, gameTime.TotalGameTime, position, Vector2.Zero, position - lastMousePosition, Vector2.Zero));
                    mouseDragged = true;
                }
            }
            else if (mouseWasDown)
            {
                locations.Add(new TouchLocation(0, TouchLocationState.Released, position));
                // DragComplete follows only a hold that made a drag gesture, so a plain click ends
                // no drag.
                if (mouseDragged && (enabled & GestureType.DragComplete) != 0)
                {
                    gestures.Add(new GestureSample(GestureType.DragComplete, gameTime.TotalGameTime, Vector2.Zero, Vector2.Zero, Vector2.Zero, Vector2.Zero));
                }
                mouseDragged = false;
            }
            mouseWasDown = down;
            // Stored every frame, so each drag delta is measured from the previous frame's point,
            // the first from where the press happened.
            lastMousePosition = position;
            return new InputState(new TouchCollection(locations.ToArray()), gestures);
        }
    }
}
