/*
 * A touchable button control draws a background texture with optional shadowed and outlined text,
 * and turns touch input into events. CheckInput hit-tests a touch against Bounds or ClickBounds,
 * widened by Clik. It remembers which touch id pressed the button, plays a sound on press, raises
 * Pressed, Moved, Released or Invalid, and switches between Background1 and Background2 through
 * State. InternalUpdate moves the button each frame: goB eases it toward a target, and shake bobs
 * it vertically around a saved point, putting it back there when shaking stops. Width and height
 * only ever grow through InitSize to fit the largest texture or measured text.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.UI.Control;
using Microsoft.Xna.Framework.GamerServices;
using MelraRel.Android.GameFramework.Interface;
using MelraRel.Android.GameFramework.XNA.Graphics;
using MelraRel.Android.GameFramework.UI;

namespace MelraRel.PopStar
{
    /// <summary>
    /// DataContract serializers write only the members marked DataMember, so the font, the three
    /// textures and the runtime touch and animation fields are not serialized.
    /// </summary>
    [DataContract]
    public class MyButton : Control,IInputable
    {
        /// <summary>
        /// Becomes the sprite layer depth as zIndex * 0.0001 clamped to 0..1; for example 2500
        /// gives 0.25, and any value of 10000 or more gives 1.
        /// </summary>
        int zIndex;
        /// <summary>
        /// True while the button shows Background2, false while it shows Background1.
        /// </summary>
        bool state;
        Vector2 posA;
        Vector2 posB;
        /// <summary>
        /// Size of Text measured in the current Font; Draw uses it to align the text inside the
        /// padded area.
        /// </summary>
        Vector2 textSize;
        bool multiTouchEnabled;
        SpriteFont font;
        Texture2D background;
        Texture2D background1;
        Texture2D background2;
        string text;
        Color textStrokeColor;//文本描边颜色
        float textStrokeWidth;//文本描边宽度
        Color textShadowColor;//文本阴影
        float textShadowWidth;//文本阴影宽度
        AlignmentType alignment;
        public SpriteEffects SpriteEffects;
        [DataMemberAttribute]
        public string AutoMusic
        {
            // A null or empty name turns off the press sound by clearing auto; a non-empty name
            // only replaces the sound name and leaves auto as it was.
            set
            {
                autoMusic = value;
                if (string.IsNullOrEmpty(value))
                {
                    auto = false;
                }
            }
        }
        [DataMemberAttribute]
        public string Text
        {
            get { return text; }
            // The text is measured only once a font exists; if there is none yet, the Font setter,
            // for example from LoadContent, measures it later.
            set
            {
                text = value;
                if (Font != null)
                {
                    textSize = Font.MeasureString(value);
                    // InitSize only enlarges, so shorter text leaves the button at its earlier
                    // size.
                    InitSize((int)textSize.X, (int)textSize.Y);
                }
            }
        }
        [DataMemberAttribute]
        public AlignmentType Alignment
        {
            get { return alignment; }
            set { alignment = value; }
        }

        [DataMemberAttribute]
        public int Padding
        {
            // Write-only shortcut that gives all four sides the same padding.
            set
            {
                PaddingLeft = value;
                PaddingRight = value;
                PaddingTop = value;
                PaddingBottom = value;
            }
        }

        [DataMemberAttribute]
        public int PaddingLeft { get; set; }

        [DataMemberAttribute]
        public int PaddingRight { get; set; }

        [DataMemberAttribute]
        public int PaddingTop { get; set; }

        [DataMemberAttribute]
        public int PaddingBottom { get; set; }

        [DataMemberAttribute]
        public Color TextStrokeColor
        {
            get { return textStrokeColor; }
            set { textStrokeColor = value; }
        }

        [DataMemberAttribute]
        public float TextStrokeWidth
        {
            get { return textStrokeWidth; }
            set { textStrokeWidth = value; }
        }

        [DataMemberAttribute]
        public Color TextShadowColor
        {
            get { return textShadowColor; }
            set { textShadowColor = value; }
        }

        [DataMemberAttribute]
        public float TextShadowWidth
        {
            get { return textShadowWidth; }
            set { textShadowWidth = value; }
        }

        public SpriteFont Font
        {
            get { return font; }
            // Re-measures any text already set, so Text and Font can be assigned in either order.
            set
            {
                font = value;
                if (!string.IsNullOrEmpty(Text))
                {
                    textSize = value.MeasureString(Text);
                    InitSize((int)textSize.X, (int)textSize.Y);
                }
            }
        }

        [DataMemberAttribute]
        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        [DataMemberAttribute]
        public bool State
        {
            get { return state; }
            // Choosing the texture goes through Background, which also grows the size to that
            // texture's dimensions.
            set
            {
                if (value)
                {
                    Background = Background2;
                }
                else
                {
                    Background = Background1;
                }
                state = value;
            }
        }
        [DataMemberAttribute]
        public bool IsSwitch { get; set; }

        /// <summary>
        /// The texture Draw actually renders, always one of Background1 or Background2 once State
        /// is set.
        /// </summary>
        Texture2D Background
        {
            get { return background; }
            set
            {
                // Assigning the same texture again is skipped, so no resize happens.
                if (background != value)
                {
                    background = value;
                    if (value != null)
                    {
                        InitSize(value.Width, value.Height);
                    }
                }
            }
        }

        public Texture2D Background1
        {
            get { return background1; }
            // Background1 becomes the current texture immediately, whatever State is; Background2
            // is only stored until State is set to true.
            set
            {
                background1 = value;
                Background = value;
            }
        }
        public Texture2D Background2
        {
            get { return background2; }
            set
            {
                background2 = value;
            }
        }

        [DataMemberAttribute]
        public bool TileBackground { get; set; }

        [DataMemberAttribute]
        public bool MultiTouchEnabled
        {
            get
            {
                return multiTouchEnabled;
            }
            set { }
        }

        /// <summary>
        /// Buttons start enabled.
        /// </summary>
        bool enabled = true;
        public event EventHandler<TouchEventArgs> Moved;
        public event EventHandler<TouchEventArgs> Pressed;
        public event EventHandler<TouchEventArgs> Invalid;
        public event EventHandler<TouchEventArgs> Released;

        public event EventHandler<EventArgs> EnabledChanged;

        [DataMemberAttribute]
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                // EnabledChanged fires only when the value actually changes.
                if (enabled != value)
                {
                    enabled = value;

                    if (EnabledChanged != null)
                    {
                        EnabledChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// When not Rectangle.Empty, this replaces Bounds as the hit area for touches.
        /// </summary>
        [DataMemberAttribute]
        public Rectangle ClickBounds { get; set; }

        /// <summary>
        /// True from a press inside the button until a release or until the pressing touch leaves.
        /// </summary>
        [DataMemberAttribute]
        public bool Selected { get; private set; }

        [DataMemberAttribute]
        public int Index { get; set; }

        [DataMemberAttribute]
        public bool MovedDetectionDisabled { get; set; }
        string autoMusic = "button";
        bool auto = true;

        /// <summary>
        /// Margin in pixels added on every side of the hit rectangle; for example, Clik 10 turns a
        /// 100x40 rectangle at (0,0) into 120x60 at (-10,-10).
        /// </summary>
        public int Clik { get; set; }
    
        public MyButton():base()
        {
        }

        /// <summary>
        /// Id of the touch that pressed the button, or -1 when none is held.
        /// </summary>
        int touchLocationId = -1;
        Color color = Color.Black;

        /// <summary>
        /// The game's default font is used only when no font has been set before loading; Context
        /// is cast to AEGame for this.
        /// </summary>
        protected override void LoadContent()
        {
            if (Context != null&&Font==null)
            {
                Font = (Context as AEGame).DefaultFont;
            }

            base.LoadContent();
        }

        public override void Draw(AESpriteBatch spriteBatch, TimeSpan elapsedTime, TimeSpan totalTime)
        {
            if (Visible)
            {
                if (Background != null)
                {
                    // With TileBackground set, the texture is stretched into a destination
                    // rectangle of width*scale by height*scale; otherwise it is drawn at its own
                    // size multiplied by scale.
                    if (TileBackground)
                    {
                        spriteBatch.Draw(Background, Position.ToRectangle((int)(width * scale), (int)(height * scale)), new Rectangle(0, 0, background.Width, background.Height), Microsoft.Xna.Framework.Color.White * MathHelper.Clamp(Opacity, 0f, 1f), rotation, origin, SpriteEffects, MathHelper.Clamp(zIndex * 0.0001f, 0f, 1f));
                    }
                    else
                    {
                        spriteBatch.Draw(Background, Position, new Rectangle(0, 0, background.Width, background.Height), Microsoft.Xna.Framework.Color.White * MathHelper.Clamp(Opacity, 0f, 1f), rotation, origin, scale, SpriteEffects, MathHelper.Clamp(zIndex * 0.0001f, 0f, 1f));
                    }
                }

                if (!string.IsNullOrEmpty(text) && font != null)
                {
                    Vector2 pos = Vector2.Zero;
                    // Inner area left after padding; for example, 200x60 with padding 10 gives
                    // 180x40, and centered text of 80x20 lands at (50,10) + (10,10) = (60,20).
                    Vector2 size = new Vector2(width - PaddingLeft - PaddingRight, height - PaddingTop - PaddingBottom);
                    switch (alignment)
                    {
                        case AlignmentType.Center:
                        default:
                            pos = (size - textSize) / 2 + new Vector2(PaddingLeft, PaddingTop);
                            break;
                        case AlignmentType.Left:
                            pos = new Vector2(PaddingLeft, PaddingTop + (size.Y - textSize.Y) / 2);
                            break;
                        case AlignmentType.Right:
                            pos = new Vector2(PaddingLeft + size.X - textSize.X, PaddingTop + (size.Y - textSize.Y) / 2);
                            break;
                        case AlignmentType.Top:
                            pos = new Vector2(PaddingLeft, PaddingTop);
                            break;
                        case AlignmentType.TopCenter:
                            pos = new Vector2(PaddingLeft + (size.X - textSize.X) / 2, PaddingTop);
                            break;
                        case AlignmentType.TopRight:
                            pos = new Vector2(PaddingLeft + size.X - textSize.X, PaddingTop);
                            break;
                        case AlignmentType.Bottom:
                            pos = new Vector2(PaddingLeft, PaddingTop + size.Y - textSize.Y);
                            break;
                        case AlignmentType.BottomCenter:
                            pos = new Vector2(PaddingLeft + (size.X - textSize.X) / 2, PaddingTop + size.Y - textSize.Y);
                            break;
                        case AlignmentType.BottomRight:
                            pos = new Vector2(PaddingLeft + size.X - textSize.X, PaddingTop + size.Y - textSize.Y);
                            break;
                    }

                    //绘制阴影
                    if (textShadowWidth > 0)
                    {
                        // The offset is the shadow width times sin 45° on both axes, so the
                        // diagonal distance equals the width; a width of 4 moves the copy about
                        // 2.83 pixels right and down.
                        float shadow = (float)(textShadowWidth * Math.Sin(Math.PI / 4));
                        // Text is drawn at scale 1 relative to Position, so the control's scale
                        // does not resize the text.
                        spriteBatch.DrawString(font, text, Position + pos + new Vector2(shadow, shadow), textShadowColor * MathHelper.Clamp(Opacity, 0f, 1f), 0f, origin, 1, SpriteEffects.None, MathHelper.Clamp(zIndex * 0.0001f, 0f, 1f));
                    }

                    //绘制描边
                    if (textStrokeWidth > 0)
                    {
                        //上下左右四个方向
                        spriteBatch.DrawString(font, text, Position + pos - new Vector2(textStrokeWidth, 0), textStrokeColor * MathHelper.Clamp(Opacity, 0f, 1f), 0f, origin, 1, SpriteEffects.None, MathHelper.Clamp(zIndex * 0.0001f, 0f, 1f));
                        // Four stroke copies are offset by the stroke width to the left, right, up
                        // and down, and all are drawn before the main text call.
                        spriteBatch.DrawString(font, text, Position + pos + new Vector2(textStrokeWidth, 0), textStrokeColor * MathHelper.Clamp(Opacity, 0f, 1f), 0f, origin, 1, SpriteEffects.None, MathHelper.Clamp(zIndex * 0.0001f, 0f, 1f));
                        spriteBatch.DrawString(font, text, Position + pos - new Vector2(0, textStrokeWidth), textStrokeColor * MathHelper.Clamp(Opacity, 0f, 1f), 0f, origin, 1, SpriteEffects.None, MathHelper.Clamp(zIndex * 0.0001f, 0f, 1f));
                        spriteBatch.DrawString(font, text, Position + pos + new Vector2(0, textStrokeWidth), textStrokeColor * MathHelper.Clamp(Opacity, 0f, 1f), 0f, origin, 1, SpriteEffects.None, MathHelper.Clamp(zIndex * 0.0001f, 0f, 1f));
                    }

                    // The main text call comes last, after the shadow and stroke copies.
                    spriteBatch.DrawString(font, text, Position + pos, color * MathHelper.Clamp(Opacity, 0f, 1f), 0f, origin, 1, SpriteEffects.None, MathHelper.Clamp(zIndex * 0.0001f, 0f, 1f));
                }
            }
        }

        /// <summary>
        /// Time constant for goB; each frame covers elapsed seconds divided by this share of the
        /// remaining distance.
        /// </summary>
        float time;
        bool IsMove = false;

        bool NeedsetEnable;
        bool ishake = false;
        float shakeTime = 0;
        float shakeSpeed = 1;
        float shakeS = 5;
        /// <summary>
        /// A Y of -1000 marks that no shake rest position is waiting to be restored.
        /// </summary>
        Vector2 pos = new Vector2(-1000, -1000);

        /// <summary>
        /// Does nothing while disabled, so a button that goB disabled on arrival stays still until
        /// re-enabled. Moving takes priority over shaking.
        /// </summary>
        public void InternalUpdate(TimeSpan elapsedTime, TimeSpan totalTime)
        {
            if (Enabled)
            {
                if (IsMove)
                {
                    if (!lastPosition.Equals(Position))
                    {
                        // The step is the remaining distance times dt/time, so the motion slows
                        // down as it closes in; for 100 pixels left, time 0.5 and dt 0.016, the
                        // step is 3.2 pixels.
                        Vector2 speed = Vector2.Subtract(lastPosition, Position) * (float)elapsedTime.TotalSeconds / time;
                        // Once a step drops below 0.1 pixels, the button snaps to the target and
                        // the move ends.
                        if (speed.Length() < 0.1f)
                        {
                            Position = lastPosition;
                            IsMove = false;
                            if (NeedsetEnable)
                            {
                                Visible = false;
                                Enabled = false;
                            }
                        }
                        else
                        {
                            Position += speed;
                        }
                    }
                }
                else
                {
                    if (ishake)
                    {
                        shakeTime += (float)elapsedTime.TotalSeconds * shakeSpeed;
                        // The bob follows cos(shakeTime/0.1) with amplitude shakeS, so one cycle
                        // takes about 0.63 units of shakeTime; at shakeSpeed 1 that is about 0.63
                        // seconds.
                        Position = pos + new Vector2(0, (float)Math.Cos(shakeTime / (0.1f)) * shakeS);
                    }
                    else
                    {
                        // After shaking is switched off, the saved rest position is applied once
                        // and the sentinel is restored.
                        if (pos.Y != -1000)
                        {
                            Position = pos;
                            pos = new Vector2(-1000, -1000);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the point is inside the widened rectangle and the button is
        /// enabled and visible. cancel reports touchArgs.Cancel as it stands after any handlers
        /// have run.
        /// </summary>
        public bool CheckInput(Vector2 position, Android.GameFramework.Input.InputType type, int touchLocationId, out bool cancel)
        {
            bool isIn = false;
            TouchEventArgs touchArgs = new TouchEventArgs(position);
            Rectangle rec = Bounds;
            if (ClickBounds != Rectangle.Empty)
            {
                rec = ClickBounds;
            }
            rec = new Rectangle(rec.X - Clik, rec.Y - Clik, rec.Width + (Clik * 2), rec.Height + (Clik * 2));
            if (!rec.Contains(position.ToPoint()))
            {
                // A touch leaving the area cancels the press only if it is the same touch id that
                // pressed, and only while selected; it then fires Invalid, and a non-switch button
                // returns to Background1.
                if (Enabled && Visible && Selected && this.touchLocationId == touchLocationId)
                {
                    this.touchLocationId = -1;
                    Selected = false;
                    if (Invalid != null)
                        Invalid(this, touchArgs);
                    if (!IsSwitch)
                        State = false;
                }
            }
            else if (Enabled && Visible)
            {
                isIn = true;
                switch (type)
                {
                    case Android.GameFramework.Input.InputType.Moved:
                        if (Moved != null)
                            Moved(this, touchArgs);
                        break;
                    // Order on press: remember the touch, select, play the sound, raise Pressed,
                    // then show Background2 for non-switch buttons.
                    case Android.GameFramework.Input.InputType.Pressed:
                        this.touchLocationId = touchLocationId;
                        Selected = true;
                        if (auto)
                        {
                            AudioManager.Current.PlayMusic(autoMusic);
                        }
                        if (Pressed != null)
                            Pressed(this, touchArgs);
                        if (!IsSwitch)
                            State = true;
                        break;
                    // A switch toggles on any release inside the area, but Released fires only if
                    // this button was pressed first.
                    case Android.GameFramework.Input.InputType.Released:
                        this.touchLocationId = -1;
                        if (!IsSwitch)
                            State = false;
                        else
                            State = !State;
                        if (Released != null && Selected)
                            Released(this, touchArgs);
                        Selected = false;
                        break;
                }
            }
            cancel = touchArgs.Cancel;
            return isIn;
        }

        Vector2 lastPosition;

        /// <summary>
        /// Eases toward the target without hiding the button on arrival.
        /// </summary>
        public void goB(Vector2 lastPosition, float time)
        {
            goB(lastPosition, time, false);
        }

        /// <summary>
        /// time divides every step, so it should be greater than zero. With needsetEnable true, the
        /// button is hidden and disabled when it arrives.
        /// </summary>
        public void goB(Vector2 lastPosition, float time, bool needsetEnable)
        {
            this.lastPosition = lastPosition;
            this.time = time;
            IsMove = true;
            NeedsetEnable = needsetEnable;
        }

        /// <summary>
        /// Shakes with the default amplitude of 5 pixels.
        /// </summary>
        public void shake(bool shake, Vector2 pos, float shakeSpeed)
        {
            this.shake(shake, pos,shakeSpeed, 5);
        }

        /// <summary>
        /// pos is the rest position the bob centers on; passing shake as false makes the next
        /// update put the button back there.
        /// </summary>
        public void shake(bool shake, Vector2 pos, float shakeSpeed,float mpos)
        {
            this.ishake = shake;
            this.pos = pos;
            this.shakeSpeed = shakeSpeed;
            this.shakeS = mpos;
        }

        /// <summary>
        /// Grows width and height to at least the given values and never shrinks them.
        /// </summary>
        private void InitSize(int width, int height)
        {
            if (this.width < width)
                this.width = width;
            if (this.height < height)
                this.height = height;
        }

        /// <summary>
        /// Fills a control-sized pixel array with back-to-back copies of the texture's flat pixel
        /// data and assigns the field directly, skipping the Background setter's resize. For a
        /// 100-pixel texture and a 250-pixel control, that means two whole copies plus the first 50
        /// pixels.
        /// </summary>
        private void TileBackgroundImage(GraphicsDevice device)
        {
            Texture2D temp = new Texture2D(device, width, height);
            Color[] colors = new Color[width * height];
            Color[] bgcolor = new Color[Background.Width * Background.Height];
            Background.GetData(bgcolor);
            // Because the pixel arrays are row-major, texture rows line up with control rows only
            // when both widths match.
            int f = colors.Length / bgcolor.Length;
            int c = (bgcolor.Length);
            int m = colors.Length % bgcolor.Length;
            int i = 0;
            for (; i < f; i++)
            {
                Array.Copy(bgcolor, 0, colors, i * c, c);
            }
            Array.Copy(bgcolor, 0, colors, i * c, m);
            temp.SetData<Color>(colors);
            background = temp;
        }

        /// <summary>
        /// Forgets the pressing touch, so a later move outside no longer raises Invalid for it.
        /// </summary>
        public void ReleaseTouchLocationId()
        {
            touchLocationId = -1;
        }
    }
}
