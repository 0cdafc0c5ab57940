using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using MelraRel.Android.GameFramework.Input;
using MelraRel.Android.GameFramework.UI.Control;
using MelraRel.Android.GameFramework.XNA.Effects;
using MelraRel.Android.GameFramework.XNA.Graphics;

namespace MelraRel.Android.GameFramework.UI
{
    /// <summary>
    /// A screen of the game: layers drawn, updated and touched by ZIndex. Navigate replaces the screens with
    /// another, Popup puts one on top of them; ExitScreen takes this one away.
    /// </summary>
    public class GameScreen
    {
        private readonly List<Layer> layers = new List<Layer>();
        private readonly List<AEEffect> effects = new List<AEEffect>();
        private NavigationParameter[] parameters = new NavigationParameter[0];

        public GameScreen()
        {
            Scale = 1f;
        }

        public event EventHandler<CancelEventArgs> BackKeyPressed;

        /// <summary>A touch down on the screen that no control took.</summary>
        public event EventHandler<TouchEventArgs> Pressed;

        /// <summary>A touch up on the screen that no control took.</summary>
        public event EventHandler<TouchEventArgs> Released;

        public event EventHandler<ScreenStateChangedEventArgs> StateChanged;

        public string Name { get; set; }

        public DisplayOrientation Orientation { get; set; }

        /// <summary>The gestures the screen gets in InputState.Gestures while it is on top.</summary>
        public GestureType EnabledGestures { get; set; }

        /// <summary>Touches that move are not handed to the controls.</summary>
        public bool MovedDetectionDisabled { get; set; }

        public object Tag { get; set; }

        /// <summary>The game, set when the screen is shown.</summary>
        public object Context { get; internal set; }

        public float Scale { get; set; }

        /// <summary>The point the screen is scaled about, which sits at Position.</summary>
        public Vector2 Origin { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public Vector2 Position { get; set; }

        /// <summary>True while the screen is the one on top.</summary>
        public bool Enabled
        {
            get { return ScreenManager.Current.FocusScreen == this; }
        }

        /// <summary>From the screen's 480×800 coordinates to the device's, with the screen's scale about Origin.</summary>
        public Matrix TransformMatrix
        {
            get
            {
                return Matrix.CreateTranslation(-Origin.X, -Origin.Y, 0f)
                    * Matrix.CreateScale(Scale, Scale, 1f)
                    * Matrix.CreateTranslation(Position.X, Position.Y, 0f)
                    * AEGame.ScreenMatrix;
            }
        }

        /// <summary>True from an ExitScreen with an effect until the screen is gone.</summary>
        internal bool IsExiting { get; private set; }

        protected void AddLayer(Layer layer)
        {
            layers.Add(layer);
            layer.Attach(this);
        }

        protected void AddChild(Layer layer)
        {
            AddLayer(layer);
        }

        /// <summary>Makes a layer and adds it to the screen.</summary>
        protected Layer CreateLayer()
        {
            Layer layer = new Layer();
            AddLayer(layer);
            return layer;
        }

        public bool HasLayer(string name)
        {
            return layers.Any(l => l.Name == name);
        }

        /// <summary>Content loaded by LoadSync, by any screen, under that group and key.</summary>
        protected T Get<T>(string group, string key)
        {
            return ((AEGame)Context).BackgroundContent.Get<T>(group, key);
        }

        /// <summary>Loads content now into the game-wide store under a group and a key.</summary>
        protected void LoadSync<T>(string group, string key, string assetPath)
        {
            ((AEGame)Context).BackgroundContent.LoadSync<T>(group, key, assetPath);
        }

        protected bool HasParameter(string name)
        {
            return parameters.Any(p => p.Name == name);
        }

        protected T GetParameter<T>(string name)
        {
            return (T)parameters.First(p => p.Name == name).Value;
        }

        /// <summary>Replaces all the screens with this one, which is initialized and loaded at once.</summary>
        public void Navigate(GameScreen screen, params NavigationParameter[] p)
        {
            ScreenManager.Current.Navigate(screen, p);
        }

        /// <summary>Opens a link (http://, market://) through the Activity.</summary>
        public void Navigate(string uri)
        {
            Microsoft.Xna.Framework.Game.Activity.StartActivity(global::Android.Content.Intent.ParseUri(uri, global::Android.Content.IntentUriType.None));
        }

        /// <summary>Shows a screen on top of the others, which is initialized and loaded at once.</summary>
        public void Popup(GameScreen screen, params NavigationParameter[] p)
        {
            ScreenManager.Current.Popup(screen, null, p);
        }

        /// <summary>Shows a screen on top of the others, running an effect on it (AEScaleEffect 0 → 1).</summary>
        public void Popup(GameScreen screen, AEEffect effect, params NavigationParameter[] p)
        {
            ScreenManager.Current.Popup(screen, effect, p);
        }

        public void ExitScreen()
        {
            ScreenManager.Current.Remove(this);
        }

        /// <summary>Runs the effect on the screen, then takes the screen away.</summary>
        public void ExitScreen(AEEffect effect)
        {
            if (IsExiting)
            {
                return;
            }
            IsExiting = true;
            effect.Completed += () => ScreenManager.Current.Remove(this);
            ApplyEffect(effect);
        }

        internal void Show(object context, NavigationParameter[] p, AEEffect effect)
        {
            Context = context;
            parameters = p;
            foreach (Layer layer in layers.ToArray())
            {
                layer.Attach(this);
            }
            if (effect != null)
            {
                ApplyEffect(effect);
            }
            Initialize();
            LoadContent();
        }

        private void ApplyEffect(AEEffect effect)
        {
            effect.Reset();
            effects.Add(effect);
        }

        internal void UpdateEffects(TimeSpan elapsedTime)
        {
            AEEffect.UpdateAll(effects, this, elapsedTime);
        }

        internal void OnStateChanged(ScreenState state)
        {
            if (StateChanged != null)
            {
                StateChanged(this, new ScreenStateChangedEventArgs(state));
            }
        }

        internal void OnBackKeyPressed(CancelEventArgs e)
        {
            if (BackKeyPressed != null)
            {
                BackKeyPressed(this, e);
            }
        }

        /// <summary>The layers the screen itself drives, in ZIndex order (a LayerIndependent is driven by its owner).</summary>
        private IEnumerable<Layer> DrivenLayers
        {
            get { return layers.OrderBy(l => l.ZIndex).Where(l => !(l is LayerIndependent)).ToArray(); }
        }

        public virtual void Initialize()
        {
        }

        protected virtual void LoadContent()
        {
        }

        public virtual void UnloadContent()
        {
        }

        public virtual void Update(TimeSpan elapsedTime, TimeSpan totalTime)
        {
            foreach (Layer layer in DrivenLayers)
            {
                layer.Update(elapsedTime, totalTime);
            }
        }

        public virtual void Draw(AESpriteBatch sb, TimeSpan elapsedTime, TimeSpan totalTime)
        {
            foreach (Layer layer in DrivenLayers)
            {
                if (layer.Visible)
                {
                    layer.Draw(sb, elapsedTime, totalTime);
                }
            }
        }

        /// <summary>
        /// Hands each touch to the enabled layers, the highest ZIndex first, until a handler takes it
        /// (TouchEventArgs.Cancel); a touch down or up that none took raises the screen's Pressed or Released.
        /// Returns true when a touch was taken.
        /// </summary>
        public virtual bool HandleInput(InputState input)
        {
            bool handled = false;
            Layer[] ordered = layers.OrderBy(l => l.ZIndex).ToArray();
            foreach (TouchLocation touch in input.TouchState)
            {
                InputType type;
                switch (touch.State)
                {
                    case TouchLocationState.Pressed:
                        type = InputType.Pressed;
                        break;
                    case TouchLocationState.Released:
                        type = InputType.Released;
                        break;
                    case TouchLocationState.Moved:
                        if (MovedDetectionDisabled)
                        {
                            continue;
                        }
                        type = InputType.Moved;
                        break;
                    default:
                        continue;
                }

                bool cancel = false;
                for (int i = ordered.Length - 1; i >= 0 && !cancel; i--)
                {
                    Layer layer = ordered[i];
                    if (!layer.Enabled || !layer.Visible)
                    {
                        continue;
                    }
                    Vector2 position = Vector2.Transform(touch.Position, Matrix.Invert(layer.ParentMatrix));
                    layer.CheckInput(position, type, touch.Id, out cancel);
                }

                if (!cancel && type != InputType.Moved)
                {
                    TouchEventArgs e = new TouchEventArgs(Vector2.Transform(touch.Position, Matrix.Invert(TransformMatrix)));
                    EventHandler<TouchEventArgs> handler = type == InputType.Pressed ? Pressed : Released;
                    if (handler != null)
                    {
                        handler(this, e);
                    }
                    cancel = e.Cancel;
                }
                handled |= cancel;
            }
            return handled;
        }
    }
}
