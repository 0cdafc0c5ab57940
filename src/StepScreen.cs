/*
 * Shows a vertical level map of 100 route points and walks a character sprite from the last
 * tenth-level milestone to the current level, lighting each point it passes. LoadContent builds
 * everything as children of one layer, buttonLayer. The layer's vertical offset _positionY is
 * shared by three things: touch dragging in HandleInput, fling decay in Update, and the follow
 * logic that keeps the character near HOLD_POSITION_Y. Milestone buttons toggle "players reached"
 * labels whose counts come from variableBank.listLevelStat, and Current_UserCountForLevelLoaded
 * refreshes those counts. Update also runs the cage-opening animation at levels 50 and 100, which
 * Draw paints on top. Update closes the screen through handleContinue and ExitScreen, and
 * UnloadContent restores the pause state and the "tonado" sound that LoadContent suspended.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.UI;
using MelraRel.Android.GameFramework.UI.Control;
using MelraRel.Android.GameFramework.XNA.Graphics;
using Microsoft.Xna.Framework.Audio;
using MelraRel.Android.GameFramework.Input;
using System.ComponentModel;

namespace MelraRel.PopStar
{
	/// <summary>
	/// Screen for the scrolling step map. All map content lives on buttonLayer, so changing that
	/// layer's Position scrolls the buttons, labels, cages and character together.
	/// </summary>
	public class StepScreen : GameScreen
	{
        #region Fields
        /// <summary>
        /// Screen Y used as the follow line. Whenever the character's on-screen Y is above 300
        /// while the map is scrolled up, the layer is shifted down by the difference, both at load
        /// and during the walk.
        /// </summary>
        const int HOLD_POSITION_Y = 300;
        /// <summary>
        /// Unscaled layer offset that shows the bottom end of the map. With a layer 2014 units
        /// tall, -1214 leaves the last 800 units in view. The constructor scales it by the screen
        /// matrix.
        /// </summary>
        const float START_DEFAULT_POSITION_Y = -1214.0f;
        ContentManager contentManager;

        /// <summary>
        /// Most negative layer offset allowed. Dragging and flings clamp _positionY to the range
        /// from this value up to 0, and 0 shows the top of the map.
        /// </summary>
        readonly float _startPositionY;
        /// <summary>
        /// Current vertical offset of buttonLayer. Every write to it is followed by assigning
        /// buttonLayer.Position so the layer stays in step.
        /// </summary>
        float _positionY;
        /// <summary>
        /// Fling velocity in units per Update call. Set on touch release and decayed toward zero in
        /// Update; zero means no fling.
        /// </summary>
        float dragCompleteSpeedY = 0;
        /// <summary>
        /// Touch position from the previous touch event. The Moved case takes its per-event delta
        /// from this.
        /// </summary>
        Vector2 prePosition;
        /// <summary>
        /// Last per-event vertical drag delta. Kept after the Moved event so the Released event can
        /// decide whether to start a fling.
        /// </summary>
        float lastMovedY;

        /// <summary>
        /// Character sprite that walks the route. Its IsDie flag gates dragging, lighting of route
        /// buttons and the end-of-screen logic.
        /// </summary>
        CharacterSprite cs;
        /// <summary>
        /// Cage sprites for levels 50 and 100. Each is created only when that level has not yet
        /// been passed, or is being unlocked right now; otherwise it stays null and Update skips
        /// it.
        /// </summary>
        CageRoundySprite crs50;
        CageRoundySprite crs100;
        VariableBank variableBank;
        /// <summary>
        /// Zoom of the big cage in the unlock animation. Starts at 0.1 and grows by 0.1 per Update
        /// until it reaches 1.
        /// </summary>
        private float scale = 0.1f;

        Texture2D stepRed, stepGray, step1Off, step1On, step10Off, step10On,
        step20Off, step20On, step30Off, step30On, step40Off, step40On, step50Off, step50On,
        step60Off, step60On, step70Off, step70On, step80Off, step80On, step90Off, step90On,
        step100Off, step100On, longzidi, longzikuang, roundy50, roundy100, openbackground, bigroundy50, bigroundy100;
        /// <summary>
        /// Counts Update calls for the auto-close timeout. It only advances after the walk is done,
        /// or at level 1.
        /// </summary>
        int frame = 0;
        /// <summary>
        /// One flag per route point, set once the character has passed it, so that each button is
        /// switched on only once. Created only when the character walks (isOnPosition false).
        /// </summary>
        List<bool> routeOver;

        Layer buttonLayer;
        bool isAutoClose;
        /// <summary>
        /// When true, the character is placed directly at the current level with an empty route,
        /// and every button up to that level is drawn lit.
        /// </summary>
        bool isOnPosition;

        /// <summary>
        /// Screen positions where the two cage sprites sit. Each is overwritten with the on-screen
        /// position when its unlock animation starts.
        /// </summary>
        Vector2 crs50Position, crs100Position;
        /// <summary>
        /// Current draw positions of the enlarged cage during the unlock animation.
        /// </summary>
        Vector2 crs50AnimePos, crs100AnimePos;
        /// <summary>
        /// Spin of the opening background in radians. Grows by 0.1 per Update once the cage is
        /// fully zoomed.
        /// </summary>
        float rotateAngle = 0;
        /// <summary>
        /// Counts Update calls since the unlock animation began. It drives the phases in Update and
        /// the cutoff in Draw.
        /// </summary>
        int animeFrame;
        /// <summary>
        /// Level at which the walk starts: the previous multiple of ten, clamped to the range 1 to
        /// 100. Buttons up to it are lit at load, and route indices are offset by it in Update.
        /// </summary>
        int initLevel;

        /// <summary>
        /// Set by Current_UserCountForLevelLoaded on a first visit. It makes Update reveal and then
        /// hide the milestone labels on a fixed timeline.
        /// </summary>
        bool firstLoadAnime = false;
        int firstLoadAnimeFrame = 0;
        /// <summary>
        /// Bubble backgrounds for the count labels, one pointing each way, loaded from a folder
        /// named after the current language.
        /// </summary>
        Texture2D left, right;
        #endregion
        public StepScreen()
        {
            Name = "StepScreen";
            this.Orientation = Microsoft.Xna.Framework.DisplayOrientation.PortraitDown;
            // The start offset is scaled by the vertical scale of the screen matrix, so the clamp
            // limit matches the scaled layer.
            _startPositionY = START_DEFAULT_POSITION_Y * AEGame.ScreenMatrix.M22;
            _positionY = _startPositionY;
        }

        /// <summary>
        /// Builds the whole map before base.LoadContent runs: textures, 100 route buttons, cages,
        /// milestone labels, the max-level flag, the walking route, and a first scroll so the
        /// character is in view.
        /// </summary>
        protected override void LoadContent()
        {
            // Both parameters are optional. When absent, the bool fields keep their default of
            // false, so the screen walks the character and does not close by itself.
            if (HasParameter("isAutoClose"))
            {
                isAutoClose = GetParameter<bool>("isAutoClose");
            }

            if (HasParameter("isOnPosition"))
            {
                isOnPosition = GetParameter<bool>("isOnPosition");
            }

            this.variableBank = PopStarGame.Current.variableBank;

            this.BackKeyPressed += new EventHandler<CancelEventArgs>(Screen_BackKeyPressed);
            this.contentManager = new ContentManager(PopStarGame.Current.Services, "Content");

            AudioManager.Current.PlayBackgroundSong();
            // When the game asks for a pause on this screen, the running state is saved in
            // lastState and the state is set to Pause; UnloadContent puts lastState back. The !=
            // Pause check stops a Pause state from being saved as lastState.
            if (variableBank.isStepPause && variableBank.state != GameState.Pause)
            {
                variableBank.lastState = variableBank.state;
                variableBank.state = GameState.Pause;
            }

            // Stops the "tonado" effect while the map is open. UnloadContent restarts it looped if
            // the same flag is still set.
            if (variableBank.tonadoSoundStatus)
            {
                AudioManager.Current.StopSoundEffect("tonado"); ;
            }

            // Without loaded counts, a 100-entry array of zeros is put in place. Label texts below
            // index it up to 99 and show "0" until real counts arrive.
            if (variableBank.listLevelStat == null)
            {
                variableBank.listLevelStat = new int[100];
            }

            // Red and gray dots are used for ordinary levels. Each tenth level has its own pair of
            // textures: suffix _1 is drawn unlit and _2 lit.
            stepRed = contentManager.Load<Texture2D>("Textures/StepScreen/btn_little_on");
            stepGray = contentManager.Load<Texture2D>("Textures/StepScreen/btn_little_off");
            step1Off = contentManager.Load<Texture2D>("Textures/StepScreen/1_1");
            step1On = contentManager.Load<Texture2D>("Textures/StepScreen/1_2");
            step10Off = contentManager.Load<Texture2D>("Textures/StepScreen/10_1");
            step10On = contentManager.Load<Texture2D>("Textures/StepScreen/10_2");
            step20Off = contentManager.Load<Texture2D>("Textures/StepScreen/20_1");
            step20On = contentManager.Load<Texture2D>("Textures/StepScreen/20_2");
            step30Off = contentManager.Load<Texture2D>("Textures/StepScreen/30_1");
            step30On = contentManager.Load<Texture2D>("Textures/StepScreen/30_2");
            step40Off = contentManager.Load<Texture2D>("Textures/StepScreen/40_1");
            step40On = contentManager.Load<Texture2D>("Textures/StepScreen/40_2");
            step50Off = contentManager.Load<Texture2D>("Textures/StepScreen/50_1");
            step50On = contentManager.Load<Texture2D>("Textures/StepScreen/50_2");
            step60Off = contentManager.Load<Texture2D>("Textures/StepScreen/60_1");
            step60On = contentManager.Load<Texture2D>("Textures/StepScreen/60_2");
            step70Off = contentManager.Load<Texture2D>("Textures/StepScreen/70_1");
            step70On = contentManager.Load<Texture2D>("Textures/StepScreen/70_2");
            step80Off = contentManager.Load<Texture2D>("Textures/StepScreen/80_1");
            step80On = contentManager.Load<Texture2D>("Textures/StepScreen/80_2");
            step90Off = contentManager.Load<Texture2D>("Textures/StepScreen/90_1");
            step90On = contentManager.Load<Texture2D>("Textures/StepScreen/90_2");
            step100Off = contentManager.Load<Texture2D>("Textures/StepScreen/100_1");
            step100On = contentManager.Load<Texture2D>("Textures/StepScreen/100_2");
            longzidi = contentManager.Load<Texture2D>("Textures/StepScreen/longzi1");
            longzikuang = contentManager.Load<Texture2D>("Textures/StepScreen/longzi3");
            roundy50 = contentManager.Load<Texture2D>("Textures/StepScreen/longzi2");
            roundy100 = contentManager.Load<Texture2D>("Textures/StepScreen/longzi");
            openbackground = contentManager.Load<Texture2D>("Textures/StepScreen/openbackground");
            bigroundy50 = contentManager.Load<Texture2D>("Textures/StepScreen/bigroundy");
            bigroundy100 = contentManager.Load<Texture2D>("Textures/StepScreen/bigroundy2");

            // The two bubble textures come from a folder named after PopStarGame.Current.Language,
            // so each language has its own art.
            left = contentManager.Load<Texture2D>(string.Format("Textures/StepScreen/{0}/kuang_stageL",PopStarGame.Current.Language));
            right = contentManager.Load<Texture2D>(string.Format("Textures/StepScreen/{0}/kuang_stageR",PopStarGame.Current.Language));
            var mapLabel = new Label
            {
                Position = new Vector2(0, 0),
                Background = contentManager.Load<Texture2D>("Textures/StepScreen/bg_map")
            };
            // The layer is 480 wide and 2014 tall and is drawn above other layers (ZIndex 1). It
            // starts at the bottom offset unless the follow step at the end of this method moves
            // it.
            buttonLayer = new Layer
            {
                ZIndex = 1,
                Position = new Vector2(0, _positionY),
                Width = 480,
                Height = 2014
            };
            this.AddLayer(buttonLayer);
            buttonLayer.AddChild(mapLabel);

            // Rounds the current level down to a multiple of ten, stepping back one milestone when
            // the level is already a multiple of ten. Examples: 37 gives 30; 40 gives 40 - 10 =
            // 30; 5 and 10 give 0, clamped to 1; 130 gives 130, clamped to 100.
            initLevel = (variableBank.level / 10) * 10;
            if (variableBank.level % 10 == 0)
            {
                initLevel -= 10;
            }
            if (initLevel <= 0)
            {
                initLevel = 1;
            }
            if (initLevel > 100)
            {
                initLevel = 100;
            }

            // Creates buttons step1 to step100 at ROUTE_POINTS[0] to ROUTE_POINTS[99]. Update and
            // l_Released find them again by these names, so renaming them breaks lighting and
            // label toggling.
            for (int i = 1; i < 101; i++)
            {
                Button l = new Button
                {
                    Name = string.Format("step{0}", i),
                    Position = Config.ROUTE_POINTS[i - 1]
                };
                this.buttonLayer.AddChild(l);

                // Decides whether a button starts lit. With isOnPosition, every button up to the
                // current level is lit. Otherwise only buttons up to initLevel are lit, and Update
                // lights the rest as the character walks past them.
                if ((isOnPosition && i <= variableBank.level) || (!isOnPosition && i <= initLevel))
                {
                    switch (i)
                    {
                        // Level 1 is drawn lit in both branches and gets no Released handler.
                        case 1:
                            l.Background = step1On;
                            l.Origin = new Vector2(48, 48);
                            break;
                        case 10:
                            l.Background = step10On;
                            l.Origin = new Vector2(48, 48);
                            l.Released += l_Released;
                            break;
                        case 20:
                            l.Background = step20On;
                            l.Origin = new Vector2(48, 48);
                            l.Released += l_Released;
                            break;
                        case 30:
                            l.Background = step30On;
                            l.Origin = new Vector2(48, 48);
                            l.Released += l_Released;
                            break;
                        case 40:
                            l.Background = step40On;
                            l.Origin = new Vector2(48, 48);
                            l.Released += l_Released;
                            break;
                        // The 50 and 100 textures use a larger origin (67, 70) than the other
                        // milestones (48, 48). Button positions are route points, so each
                        // texture's origin is what sits on the point.
                        case 50:
                            l.Background = step50On;
                            l.Origin = new Vector2(67, 70);
                            l.Released += l_Released;
                            break;
                        case 60:
                            l.Background = step60On;
                            l.Origin = new Vector2(48, 48);
                            l.Released += l_Released;
                            break;
                        case 70:
                            l.Background = step70On;
                            l.Origin = new Vector2(48, 48);
                            l.Released += l_Released;
                            break;
                        case 80:
                            l.Background = step80On;
                            l.Origin = new Vector2(48, 48);
                            l.Released += l_Released;
                            break;
                        case 90:
                            l.Background = step90On;
                            l.Origin = new Vector2(48, 48);
                            l.Released += l_Released;
                            break;
                        case 100:
                            l.Background = step100On;
                            l.Origin = new Vector2(67, 70);
                            l.Released += l_Released;
                            break;

                        // Ordinary levels are small dots with origin (17, 17).
                        default:
                            l.Background = stepRed;
                            l.Origin = new Vector2(17, 17);
                            break;
                    }
                }
                else
                {
                    // Unreached milestones use the unlit textures but get the same Released
                    // handler, so their count labels can be toggled too.
                    switch (i)
                    {
                        case 1:
                            l.Background = step1On;
                            l.Origin = new Vector2(48, 48);
                            break;
                        case 10:
                            l.Background = step10Off;
                            l.Origin = new Vector2(48, 48);
                            l.Released += l_Released;
                            break;
                        case 20:
                            l.Background = step20Off;
                            l.Origin = new Vector2(48, 48);
                            l.Released += l_Released;
                            break;
                        case 30:
                            l.Background = step30Off;
                            l.Origin = new Vector2(48, 48);
                            l.Released += l_Released;
                            break;
                        case 40:
                            l.Background = step40Off;
                            l.Origin = new Vector2(48, 48);
                            l.Released += l_Released;
                            break;
                        case 50:
                            l.Background = step50Off;
                            l.Origin = new Vector2(67, 70);
                            l.Released += l_Released;
                            break;
                        case 60:
                            l.Background = step60Off;
                            l.Origin = new Vector2(48, 48);
                            l.Released += l_Released;
                            break;
                        case 70:
                            l.Background = step70Off;
                            l.Origin = new Vector2(48, 48);
                            l.Released += l_Released;
                            break;
                        case 80:
                            l.Background = step80Off;
                            l.Origin = new Vector2(48, 48);
                            l.Released += l_Released;
                            break;
                        case 90:
                            l.Background = step90Off;
                            l.Origin = new Vector2(48, 48);
                            l.Released += l_Released;
                            break;
                        case 100:
                            l.Background = step100Off;
                            l.Origin = new Vector2(67, 70);
                            l.Released += l_Released;
                            break;
                        default:
                            l.Background = stepGray;
                            l.Origin = new Vector2(17, 17);
                            break;
                    }
                }
            }

            // The level-50 cage is shown until level 50 is passed, and also at exactly 50 in
            // ShowAnime so the unlock animation has a sprite to hide. It is made of three
            // children: a base label, the animated sprite, and a frame button whose press plays a
            // random sound.
            if (variableBank.level < 50 || (variableBank.level == 50 && variableBank.state == GameState.ShowAnime))
            {
                this.buttonLayer.AddChild(new Label { Name = "cagedi50", Position = new Vector2(376f, 1189f), Background = longzidi });
                // Places the sprite at the cage's top-left corner plus half the roundy texture
                // size.
                crs50Position = new Vector2(376 + roundy50.Width / 2, 1189 + roundy50.Height / 2);
                crs50 = new CageRoundySprite(crs50Position, roundy50);
                this.buttonLayer.AddChild(crs50);
                var crsLabel = new Button { Name = "cagekuang50", Position = new Vector2(376, 1189), Background = longzikuang };
                crsLabel.Pressed += roundy_Released;
                this.buttonLayer.AddChild(crsLabel);
            }
            // Same arrangement for the level-100 cage, using the second sprite texture.
            if (variableBank.level < 100 || (variableBank.level == 100 && variableBank.state == GameState.ShowAnime))
            {
                this.buttonLayer.AddChild(new Label { Name = "cagedi100", Position = new Vector2(313f, 417f), Background = longzidi });
                crs100Position = new Vector2(313 + roundy50.Width / 2, 417 + roundy50.Height / 2);
                crs100 = new CageRoundySprite(crs100Position, roundy100);
                this.buttonLayer.AddChild(crs100);
                var crsLabel = new Button { Name = "cagekuang100", Position = new Vector2(313, 417), Background = longzikuang };
                crsLabel.Pressed += roundy_Released;
                this.buttonLayer.AddChild(crsLabel);
            }

            // Picks the label font and the caption text for the current language. The caption text
            // is the same in both branches of the label loop below.
            SpriteFont sf;
            string fontstring;
            if (PopStarGame.Current.Language == PopStarGame.Lan.ch)
            {
                fontstring = "名用户到达";
                sf = contentManager.Load<SpriteFont>("Fonts\\Huakang15");
            }
            else
            {
                fontstring = "players reached";
                sf = contentManager.Load<SpriteFont>("Fonts\\msyh15");
            }

            // i from 0 to 10 maps to j = 1, 10, 20, ..., 100. j = 1 adds nothing, so ten label
            // pairs are built. Each pair is "reachedN" plus "l", showing the count at
            // listLevelStat[N-1] on a bubble, and "reachedN", showing the caption. All start
            // hidden.
            for (int i = 0; i < 11; i++)
            {
                int j = i == 0 ? 1 : i * 10;
                if (PopStarGame.Current.Language == PopStarGame.Lan.ch)
                {
                    switch (j)
                    {
                        case 1:
                            break;

                        // Bubbles alternate sides along the map: right-pointing at 10, 30, 50, 70
                        // and 90, left-pointing at 20, 40, 60, 80 and 100. In this language each
                        // caption sits 20 units below its count.
                        case 10:
                            this.buttonLayer.AddChild(new Label { Name = "reached10l", Position = new Vector2(341f, 1748f), Visible = false, Background = right, Font = sf, Width = 130, Color = Color.White, Alignment = AlignmentType.Center, Text = variableBank.listLevelStat[9].ToString() });
                            this.buttonLayer.AddChild(new Label { Name = "reached10", Position = new Vector2(341f, 1768f), Visible = false, Font = sf, Width = 130, Color = Color.White, Alignment = AlignmentType.Center, Text = fontstring });
                            break;

                        case 20:
                            this.buttonLayer.AddChild(new Label { Name = "reached20l", Position = new Vector2(18f, 1575f), Background = left, Font = sf, Width = 130, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = variableBank.listLevelStat[19].ToString() });
                            this.buttonLayer.AddChild(new Label { Name = "reached20", Position = new Vector2(18f, 1595f), Font = sf, Width = 130, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = fontstring });
                            break;

                        case 30:
                            this.buttonLayer.AddChild(new Label { Name = "reached30l", Position = new Vector2(334f, 1441f), Background = right, Font = sf, Width = 130, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = variableBank.listLevelStat[29].ToString() });
                            this.buttonLayer.AddChild(new Label { Name = "reached30", Position = new Vector2(334f, 1461f), Font = sf, Width = 130, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = fontstring });
                            break;

                        case 40:
                            this.buttonLayer.AddChild(new Label { Name = "reached40l", Position = new Vector2(5f, 1331f), Background = left, Font = sf, Width = 130, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = variableBank.listLevelStat[39].ToString() });
                            this.buttonLayer.AddChild(new Label { Name = "reached40", Position = new Vector2(5f, 1351f), Font = sf, Width = 130, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = fontstring });
                            break;

                        case 50:
                            this.buttonLayer.AddChild(new Label { Name = "reached50l", Position = new Vector2(315f, 1235f), Background = right, Font = sf, Width = 130, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = variableBank.listLevelStat[49].ToString() });
                            this.buttonLayer.AddChild(new Label { Name = "reached50", Position = new Vector2(315f, 1255f), Font = sf, Width = 130, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = fontstring });
                            break;

                        case 60:
                            this.buttonLayer.AddChild(new Label { Name = "reached60l", Position = new Vector2(51f, 973f), Background = left, Font = sf, Width = 130, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = variableBank.listLevelStat[59].ToString() });
                            this.buttonLayer.AddChild(new Label { Name = "reached60", Position = new Vector2(51f, 993f), Font = sf, Width = 130, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = fontstring });
                            break;

                        case 70:
                            this.buttonLayer.AddChild(new Label { Name = "reached70l", Position = new Vector2(336f, 870f), Background = right, Font = sf, Width = 130, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = variableBank.listLevelStat[69].ToString() });
                            this.buttonLayer.AddChild(new Label { Name = "reached70", Position = new Vector2(336f, 890f), Font = sf, Width = 130, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = fontstring });
                            break;

                        case 80:
                            this.buttonLayer.AddChild(new Label { Name = "reached80l", Position = new Vector2(67f, 793f), Background = left, Font = sf, Width = 130, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = variableBank.listLevelStat[79].ToString() });
                            this.buttonLayer.AddChild(new Label { Name = "reached80", Position = new Vector2(67f, 813f), Font = sf, Width = 130, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = fontstring });
                            break;

                        case 90:
                            this.buttonLayer.AddChild(new Label { Name = "reached90l", Position = new Vector2(280f, 594f), Background = right, Font = sf, Width = 130, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = variableBank.listLevelStat[89].ToString() });
                            this.buttonLayer.AddChild(new Label { Name = "reached90", Position = new Vector2(280f, 614f), Font = sf, Width = 130, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = fontstring });
                            break;

                        case 100:
                            this.buttonLayer.AddChild(new Label { Name = "reached100l", Position = new Vector2(222f, 450f), Background = left, Font = sf, Visible = false, Color = Color.White, Width = 130, Alignment = AlignmentType.Center, Text = variableBank.listLevelStat[99].ToString() });
                            this.buttonLayer.AddChild(new Label { Name = "reached100", Position = new Vector2(222f, 470f), Font = sf, Visible = false, Color = Color.White, Width = 130, Alignment = AlignmentType.Center, Text = fontstring });
                            break;
                    }
                }
                else
                {
                    // The other language uses wider labels (149 instead of 130), slightly
                    // different positions, and a 16-unit gap between count and caption.
                    switch (j)
                    {
                        case 1:
                            break;

                        case 10:
                            this.buttonLayer.AddChild(new Label { Name = "reached10l", Position = new Vector2(318f, 1747f), Visible = false, Background = right, Font = sf, Width = 149, Color = Color.White, Alignment = AlignmentType.Center, Text = variableBank.listLevelStat[9].ToString() });
                            this.buttonLayer.AddChild(new Label { Name = "reached10", Position = new Vector2(318f, 1763f), Visible = false, Font = sf, Width = 149, Color = Color.White, Alignment = AlignmentType.Center, Text = fontstring });
                            break;

                        case 20:
                            this.buttonLayer.AddChild(new Label { Name = "reached20l", Position = new Vector2(9f, 1569f), Background = left, Font = sf, Width = 149, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = variableBank.listLevelStat[19].ToString() });
                            this.buttonLayer.AddChild(new Label { Name = "reached20", Position = new Vector2(9f, 1585f), Font = sf, Width = 149, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = fontstring });
                            break;

                        case 30:
                            this.buttonLayer.AddChild(new Label { Name = "reached30l", Position = new Vector2(319f, 1425f), Background = right, Font = sf, Width = 149, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = variableBank.listLevelStat[29].ToString() });
                            this.buttonLayer.AddChild(new Label { Name = "reached30", Position = new Vector2(319f, 1441f), Font = sf, Width = 149, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = fontstring });
                            break;

                        case 40:
                            this.buttonLayer.AddChild(new Label { Name = "reached40l", Position = new Vector2(0f, 1327f), Background = left, Font = sf, Width = 149, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = variableBank.listLevelStat[39].ToString() });
                            this.buttonLayer.AddChild(new Label { Name = "reached40", Position = new Vector2(0f, 1343f), Font = sf, Width = 149, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = fontstring });
                            break;

                        case 50:
                            this.buttonLayer.AddChild(new Label { Name = "reached50l", Position = new Vector2(319f, 1222f), Background = right, Font = sf, Width = 149, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = variableBank.listLevelStat[49].ToString() });
                            this.buttonLayer.AddChild(new Label { Name = "reached50", Position = new Vector2(319f, 1238f), Font = sf, Width = 149, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = fontstring });
                            break;

                        case 60:
                            this.buttonLayer.AddChild(new Label { Name = "reached60l", Position = new Vector2(42f, 967f), Background = left, Font = sf, Width = 149, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = variableBank.listLevelStat[59].ToString() });
                            this.buttonLayer.AddChild(new Label { Name = "reached60", Position = new Vector2(42f, 983f), Font = sf, Width = 149, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = fontstring });
                            break;

                        case 70:
                            this.buttonLayer.AddChild(new Label { Name = "reached70l", Position = new Vector2(318f, 859f), Background = right, Font = sf, Width = 149, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = variableBank.listLevelStat[69].ToString() });
                            this.buttonLayer.AddChild(new Label { Name = "reached70", Position = new Vector2(318f, 875f), Font = sf, Width = 149, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = fontstring });
                            break;

                        case 80:
                            this.buttonLayer.AddChild(new Label { Name = "reached80l", Position = new Vector2(55f, 783f), Background = left, Font = sf, Width = 149, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = variableBank.listLevelStat[79].ToString() });
                            this.buttonLayer.AddChild(new Label { Name = "reached80", Position = new Vector2(55f, 799f), Font = sf, Width = 149, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = fontstring });
                            break;

                        case 90:
                            this.buttonLayer.AddChild(new Label { Name = "reached90l", Position = new Vector2(276f, 582f), Background = right, Font = sf, Width = 149, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = variableBank.listLevelStat[89].ToString() });
                            this.buttonLayer.AddChild(new Label { Name = "reached90", Position = new Vector2(276f, 598f), Font = sf, Width = 149, Visible = false, Color = Color.White, Alignment = AlignmentType.Center, Text = fontstring });
                            break;

                        case 100:
                            this.buttonLayer.AddChild(new Label { Name = "reached100l", Position = new Vector2(216f, 440f), Background = left, Font = sf, Visible = false, Color = Color.White, Width = 149, Alignment = AlignmentType.Center, Text = variableBank.listLevelStat[99].ToString() });
                            this.buttonLayer.AddChild(new Label { Name = "reached100", Position = new Vector2(216f, 456f), Font = sf, Visible = false, Color = Color.White, Width = 149, Alignment = AlignmentType.Center, Text = fontstring });
                            break;
                    }
                }
            }

            // Puts a flag 68 units above the route point of the highest level reached. maxLevel
            // must be between 2 and 100, because it indexes ROUTE_POINTS at maxLevel - 1.
            if (variableBank.maxLevel > 1 && variableBank.maxLevel <= 100)
            {
                Vector2 p = Config.ROUTE_POINTS[variableBank.maxLevel - 1];

                this.buttonLayer.AddChild(new Label { Position = new Vector2(p.X, p.Y - 68), Background = contentManager.Load<Texture2D>("Textures/StepScreen/flag") });
            }

            // speed stays 1 and route stays empty unless a walk is built below.
            List<Vector2> route = new List<Vector2>();
            float speed = 1f;
            Vector2 startPoint;
            if (!isOnPosition)
            {
                routeOver = new List<bool>();
                float routeLength = 0f;
                // Route runs from initLevel's point up to the current level's point. Example:
                // level 37 with initLevel 30 gives k = 29 to 36, which is 8 points and 7 summed
                // segments. Level 1 builds no route.
                if (variableBank.level > 1 && variableBank.level <= 104)
                {
                    int count = 0;
                    for (int k = initLevel - 1; k < variableBank.level; k++)
                    {
                        // The first point has no previous point, so it adds no length.
                        if (count > 0)
                        {
                            routeLength += (Config.ROUTE_POINTS[k] - Config.ROUTE_POINTS[k - 1]).Length();
                        }
                        route.Add(Config.ROUTE_POINTS[k]);
                        routeOver.Add(false);
                        count++;
                    }
                }
                else if (variableBank.level > 104)
                {
                    int count = 0;
                    for (int k = 100; k <= 105; k++)
                    {
                        if (count > 0)
                        {
                            routeLength += (Config.ROUTE_POINTS[k] - Config.ROUTE_POINTS[k - 1]).Length();
                        }
                        route.Add(Config.ROUTE_POINTS[k]);
                        routeOver.Add(false);
                        count++;
                    }
                }
                // Routes longer than 120 raise the speed in proportion to their length. Example: a
                // length of 360 gives speed 3; any length up to 120 keeps speed 1.
                if (routeLength > 120f)
                {
                    speed = routeLength / 120f * 1f;
                }
                startPoint = Config.ROUTE_POINTS[initLevel - 1];
            }
            else
            {
                // Placed mode puts the character on the current level's point, with levels above
                // 100 on ROUTE_POINTS[100]. route stays empty and routeOver stays null.
                int pointLevel;
                if (variableBank.level <= 100)
                {
                    pointLevel = variableBank.level;
                }
                else
                {
                    pointLevel = 101;
                }
                startPoint = Config.ROUTE_POINTS[pointLevel - 1];
            }

            // The last argument passes whether the game state is GameOver into the sprite.
            cs = new CharacterSprite(startPoint, route, contentManager.Load<Texture2D>("Textures/StepScreen/roundy"), initLevel, speed, variableBank.state == GameState.GameOver);
            this.buttonLayer.AddChild(cs);

            // First scroll. If the character would appear above the follow line, the layer moves
            // down by the gap, clamped at 0. Example: offset -1214 with the character at on-screen
            // y 100 gives a gap of -200, so the offset becomes -1014.
            float y = cs.getRealPositionInScreen(_positionY).Y;
            if (y < HOLD_POSITION_Y && _positionY < 0)
            {
                float div = y - HOLD_POSITION_Y;
                _positionY -= div;
                if (_positionY > 0)
                {
                    div += _positionY;
                    _positionY = 0;
                }
                this.buttonLayer.Position = new Vector2(0f, _positionY);
            }

            base.LoadContent();
        }

        /// <summary>
        /// Applies freshly loaded per-level player counts. sender must be an int[] with at least
        /// 100 entries, since indices up to 99 are read. The method rewrites the count labels,
        /// hides the 10-40 labels and, on a first visit, arms the reveal timeline in Update. It
        /// then adds a percentage bubble beside the max-level flag.
        /// </summary>
        void Current_UserCountForLevelLoaded(object sender, EventArgs e)
        {
            this.variableBank.listLevelStat = sender as int[];

            SpriteFont sFont;

            if (PopStarGame.Current.Language == PopStarGame.Lan.ch)
            {
                sFont = contentManager.Load<SpriteFont>("Fonts\\Huakang15");
            }
            else
            {
                sFont = contentManager.Load<SpriteFont>("Fonts\\msyh15");
            }
            for (int i = 0; i < 11; i++)
            {
                int j = 0;
                if (i == 0)
                {
                    j = 1;
                }
                else
                {
                    j = i * 10;
                }

                if (PopStarGame.Current.Language == PopStarGame.Lan.ch)
                {
                    switch (j)
                    {
                        case 1:
                            break;

                        case 10:
                            // ispass is false on every path, so the 10 to 40 labels are hidden
                            // here and only Update's timeline shows them. In this language the
                            // timeline starts only when the screen is not auto-closing and the map
                            // has not been shown before.
                            bool ispass = false;
                            if (!isAutoClose && !variableBank.isStepFirstLoaded)
                            {
                                ispass = false;
                                firstLoadAnime = true;
                            }
                            this.buttonLayer.GetChild<Label>("reached10l").Visible = ispass;
                            this.buttonLayer.GetChild<Label>("reached10l").Text = variableBank.listLevelStat[9].ToString();
                            this.buttonLayer.GetChild<Label>("reached10").Visible = ispass;
                            break;
                        case 20:
                            ispass = false;
                            if (!isAutoClose && !variableBank.isStepFirstLoaded)
                            {
                                ispass = false;
                            }
                            this.buttonLayer.GetChild<Label>("reached20l").Visible = ispass;
                            this.buttonLayer.GetChild<Label>("reached20l").Text = variableBank.listLevelStat[19].ToString();
                            this.buttonLayer.GetChild<Label>("reached20").Visible = ispass; ;
                            break;
                        case 30:
                            ispass = false;
                            if (!isAutoClose && !variableBank.isStepFirstLoaded)
                            {
                                ispass = false;
                            }
                            this.buttonLayer.GetChild<Label>("reached30l").Visible = ispass;
                            this.buttonLayer.GetChild<Label>("reached30l").Text = variableBank.listLevelStat[29].ToString();
                            this.buttonLayer.GetChild<Label>("reached30").Visible = ispass;
                            break;
                        case 40:
                            ispass = false;
                            if (!isAutoClose && !variableBank.isStepFirstLoaded)
                            {
                                ispass = false;
                            }
                            this.buttonLayer.GetChild<Label>("reached40l").Visible = ispass;
                            this.buttonLayer.GetChild<Label>("reached40l").Text = variableBank.listLevelStat[39].ToString();
                            this.buttonLayer.GetChild<Label>("reached40").Visible = ispass;
                            break;
                        // Milestones 50 to 100 only get new count text; their visibility is left
                        // as it is.
                        case 50:
                            this.buttonLayer.GetChild<Label>("reached50l").Text = variableBank.listLevelStat[49].ToString();
                            break;
                        case 60:
                            this.buttonLayer.GetChild<Label>("reached60l").Text = variableBank.listLevelStat[59].ToString();
                            break;
                        case 70:
                            this.buttonLayer.GetChild<Label>("reached70l").Text = variableBank.listLevelStat[69].ToString();
                            break;
                        case 80:
                            this.buttonLayer.GetChild<Label>("reached80l").Text = variableBank.listLevelStat[79].ToString();
                            break;
                        case 90:
                            this.buttonLayer.GetChild<Label>("reached90l").Text = variableBank.listLevelStat[89].ToString();
                            break;
                        case 100:
                            this.buttonLayer.GetChild<Label>("reached100l").Text = variableBank.listLevelStat[99].ToString();
                            break;
                    }
                }
                else
                {
                    // The other language arms the timeline on a first visit whether or not the
                    // screen auto-closes.
                    switch (j)
                    {
                        case 1:
                            break;

                        case 10:
                            bool ispass = false;
                            if (!variableBank.isStepFirstLoaded)
                            {
                                ispass = false;
                                firstLoadAnime = true;
                            }
                            this.buttonLayer.GetChild<Label>("reached10l").Visible = ispass;
                            this.buttonLayer.GetChild<Label>("reached10l").Text = variableBank.listLevelStat[9].ToString();
                            this.buttonLayer.GetChild<Label>("reached10").Visible = ispass;
                            break;
                        case 20:
                            ispass = false;
                            if (!variableBank.isStepFirstLoaded)
                            {
                                ispass = false;
                            }
                            this.buttonLayer.GetChild<Label>("reached20l").Visible = ispass;
                            this.buttonLayer.GetChild<Label>("reached20l").Text = variableBank.listLevelStat[19].ToString();
                            this.buttonLayer.GetChild<Label>("reached20").Visible = ispass; ;
                            break;
                        case 30:
                            ispass = false;
                            if (!variableBank.isStepFirstLoaded)
                            {
                                ispass = false;
                            }
                            this.buttonLayer.GetChild<Label>("reached30l").Visible = ispass;
                            this.buttonLayer.GetChild<Label>("reached30l").Text = variableBank.listLevelStat[29].ToString();
                            this.buttonLayer.GetChild<Label>("reached30").Visible = ispass;
                            break;
                        case 40:
                            ispass = false;
                            if (!variableBank.isStepFirstLoaded)
                            {
                                ispass = false;
                            }
                            this.buttonLayer.GetChild<Label>("reached40l").Visible = ispass;
                            this.buttonLayer.GetChild<Label>("reached40l").Text = variableBank.listLevelStat[39].ToString();
                            this.buttonLayer.GetChild<Label>("reached40").Visible = ispass;
                            break;
                        case 50:
                            this.buttonLayer.GetChild<Label>("reached50l").Text = variableBank.listLevelStat[49].ToString();
                            break;
                        case 60:
                            this.buttonLayer.GetChild<Label>("reached60l").Text = variableBank.listLevelStat[59].ToString();
                            break;
                        case 70:
                            this.buttonLayer.GetChild<Label>("reached70l").Text = variableBank.listLevelStat[69].ToString();
                            break;
                        case 80:
                            this.buttonLayer.GetChild<Label>("reached80l").Text = variableBank.listLevelStat[79].ToString();
                            break;
                        case 90:
                            this.buttonLayer.GetChild<Label>("reached90l").Text = variableBank.listLevelStat[89].ToString();
                            break;
                        case 100:
                            this.buttonLayer.GetChild<Label>("reached100l").Text = variableBank.listLevelStat[99].ToString();
                            break;
                    }
                }
            }

            // The 160-wide bubble goes 20 units right of the flag's point. If it would pass the
            // 480 edge, it goes 180 units to the left instead. Example: p.X 350 gives 530 > 480,
            // so xx = 170. The bubble sits 10 units above the point.
            if (variableBank.maxLevel > 1 && variableBank.maxLevel <= 100)
            {
                Vector2 p = Config.ROUTE_POINTS[variableBank.maxLevel - 1];
                Vector2 p2;
                float xx;
                if (p.X + 20 + 160 > 480)
                {
                    xx = p.X - 20 - 160;
                }
                else
                {
                    xx = p.X + 20;
                }
                p2 = new Vector2(xx, p.Y - 10);
                // Share of players at maxLevel relative to level 1, truncated to a whole percent.
                // Example: 250 of 1000 gives 25.
                int c = (int)(((float)variableBank.listLevelStat[variableBank.maxLevel - 1] / variableBank.listLevelStat[0]) * 100);

                this.buttonLayer.AddChild(new Label
                {
                    Position = p2,
                    Background = contentManager.Load<Texture2D>("Textures/StepScreen/kuang_flag"),
                    Font = sFont,
                    Alignment = AlignmentType.Center,
                    Width = 160,
                    Color = new Color(34, 135, 114),
                    Text = string.Format("{0}%", c)
                });

                // Caption below the percentage: 20 units lower in Chinese, 16 otherwise.
                this.buttonLayer.AddChild(new Label
                {
                    Position = new Vector2(p2.X, p2.Y + (PopStarGame.Current.Language == PopStarGame.Lan.ch ? 20 : 16)),
                    Font = sFont,
                    Alignment = AlignmentType.Left,
                    Width = 160,
                    Color = new Color(34, 135, 114),
                    Text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "用户到达" : "players reached"
                });
            }


        }

        /// <summary>
        /// Map dragging works only while cs.IsDie is true; before that, touches are ignored. Always
        /// returns true after passing the input to the base class.
        /// </summary>
        public override bool HandleInput(InputState input)
        {
            base.HandleInput(input);
            if (cs.IsDie)
            {
                var tcs = input.TouchState;
                foreach (var t in tcs)
                {
                    switch (t.State)
                    {
                        case TouchLocationState.Pressed:
                            // A new touch resets the reference point, so the first Moved delta
                            // measures from where the finger landed.
                            prePosition = t.Position;
                            break;

                        case TouchLocationState.Moved:
                            // A positive delta means the finger moved down, which raises the
                            // offset toward 0 and shows higher parts of the map.
                            lastMovedY = t.Position.Y - prePosition.Y;
                            prePosition = t.Position;
                            if (lastMovedY > 0)
                            {
                                // Clamps at the top edge and cancels any running fling.
                                if (lastMovedY + _positionY > 0)
                                {
                                    _positionY = 0;
                                    dragCompleteSpeedY = 0;
                                }
                                else
                                {
                                    _positionY += lastMovedY;
                                }
                            }
                            else
                            {
                                // Clamps at the bottom limit and cancels any running fling.
                                if (lastMovedY + _positionY < _startPositionY)
                                {
                                    _positionY = _startPositionY;
                                    dragCompleteSpeedY = 0;
                                }
                                else
                                {
                                    _positionY += lastMovedY;
                                }
                            }

                            this.buttonLayer.Position = new Vector2(0, _positionY);
                            break;

                        case TouchLocationState.Released:
                            // Starts a fling only if the last move exceeded 10 units; its speed is
                            // half that delta. Example: a last move of 30 starts a fling of 15 per
                            // Update, decayed in Update. If the move would cross a limit, the
                            // offset snaps to that limit instead.
                            if (Math.Abs(lastMovedY) > 10)
                            {
                                if (lastMovedY > 0)
                                {
                                    if (lastMovedY + _positionY > 0)
                                    {
                                        _positionY = 0;
                                        dragCompleteSpeedY = 0;
                                    }
                                    else
                                    {
                                        dragCompleteSpeedY = lastMovedY / 2;
                                    }
                                }
                                else
                                {
                                    if (lastMovedY + _positionY < _startPositionY)
                                    {
                                        _positionY = _startPositionY;
                                        dragCompleteSpeedY = 0;
                                    }
                                    else
                                    {
                                        dragCompleteSpeedY = lastMovedY / 2;
                                    }
                                }
                            }
                            this.buttonLayer.Position = new Vector2(0, _positionY);
                            break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Undoes LoadContent's side effects. It removes the back-key handler, frees every asset
        /// this screen's ContentManager loaded, restarts the looped "tonado" sound if flagged, and
        /// restores the saved game state when the screen paused it.
        /// </summary>
        public override void UnloadContent()
        {
            this.BackKeyPressed -= new EventHandler<CancelEventArgs>(Screen_BackKeyPressed);
            contentManager.Unload();

            if (variableBank.tonadoSoundStatus)
            {
                AudioManager.Current.PlaySoundEffect("tonado", true);
            }
            if (variableBank.isStepPause)
            {
                variableBank.state = variableBank.lastState;
                variableBank.isStepPause = false;
            }

            base.UnloadContent();
        }

        /// <summary>
        /// Back key notifies handleContinue before exiting, in the same order as every other exit
        /// from this screen.
        /// </summary>
        void Screen_BackKeyPressed(object sender, CancelEventArgs e)
        {
            if (handleContinue != null)
            {
                handleContinue(this, EventArgs.Empty);
            }
            ExitScreen();
        }

        /// <summary>
        /// Swaps the button to its pressed photo image.
        /// </summary>
        void Share_Pressed(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/GameOver/btn_photo_on");
        }

        /// <summary>
        /// Restores the button image and starts a screenshot share from this screen. It records the
        /// screen name and a localized share title in variableBank, then passes the title to the
        /// screenshot helper.
        /// </summary>
        void Share_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            (sender as Button).Background = contentManager.Load<Texture2D>("Textures/GameOver/btn_photo");

            PrintScreenHelper.Current.StartPrintScreen(this, sender as Button);
            variableBank.screenShare = "StepScreen";
            variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "AE Roundy POP,简单又好玩，还有丰富奖励等着你，快来跟我一起玩吧！" : "I’m addictive to this simple but funny game, let’s play together!";
            PrintScreenHelper.Current.setText(variableBank.titleForShare);
        }

        /// <summary>
        /// Pressing a cage frame plays one of the "jiao" sounds, with the number picked by
        /// RandomFactory.ARandomB(1, 4).
        /// </summary>
        void roundy_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            AudioManager.Current.PlaySoundEffect(string.Format("jiao{0}", RandomFactory.ARandomB(1, 4)));
        }

        /// <summary>
        /// Toggles a milestone's count and caption labels together, using the caption's current
        /// visibility as the state to flip. The milestone equal to maxLevel is skipped, so its
        /// labels stay as they are next to the flag.
        /// </summary>
        void l_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            string s = (sender as Button).Name;
            switch (s)
            {
                case "step1":
                    bool isVisible = !this.buttonLayer.GetChild<Label>("reached1").Visible;
                    this.buttonLayer.GetChild<Label>("reached1l").Visible = isVisible;
                    this.buttonLayer.GetChild<Label>("reached1").Visible = isVisible;
                    break;
                case "step10":
                    if (variableBank.maxLevel == 10)
                    {
                        break;
                    }
                    isVisible = !this.buttonLayer.GetChild<Label>("reached10").Visible;
                    this.buttonLayer.GetChild<Label>("reached10").Visible = isVisible;
                    this.buttonLayer.GetChild<Label>("reached10l").Visible = isVisible;
                    break;
                case "step20":
                    if (variableBank.maxLevel == 20)
                    {
                        break;
                    }
                    isVisible = !this.buttonLayer.GetChild<Label>("reached20").Visible;
                    this.buttonLayer.GetChild<Label>("reached20").Visible = isVisible;
                    this.buttonLayer.GetChild<Label>("reached20l").Visible = isVisible;
                    break;
                case "step30":
                    if (variableBank.maxLevel == 30)
                    {
                        break;
                    }
                    isVisible = !this.buttonLayer.GetChild<Label>("reached30").Visible;
                    this.buttonLayer.GetChild<Label>("reached30").Visible = isVisible;
                    this.buttonLayer.GetChild<Label>("reached30l").Visible = isVisible;
                    break;
                case "step40":
                    if (variableBank.maxLevel == 40)
                    {
                        break;
                    }
                    isVisible = !this.buttonLayer.GetChild<Label>("reached40").Visible;
                    this.buttonLayer.GetChild<Label>("reached40").Visible = isVisible;
                    this.buttonLayer.GetChild<Label>("reached40l").Visible = isVisible;
                    break;
                case "step50":
                    if (variableBank.maxLevel == 50)
                    {
                        break;
                    }
                    isVisible = !this.buttonLayer.GetChild<Label>("reached50").Visible;
                    this.buttonLayer.GetChild<Label>("reached50").Visible = isVisible;
                    this.buttonLayer.GetChild<Label>("reached50l").Visible = isVisible;
                    break;
                case "step60":
                    if (variableBank.maxLevel == 60)
                    {
                        break;
                    }
                    isVisible = !this.buttonLayer.GetChild<Label>("reached60").Visible;
                    this.buttonLayer.GetChild<Label>("reached60").Visible = isVisible;
                    this.buttonLayer.GetChild<Label>("reached60l").Visible = isVisible;
                    break;
                case "step70":
                    if (variableBank.maxLevel == 70)
                    {
                        break;
                    }
                    isVisible = !this.buttonLayer.GetChild<Label>("reached70").Visible;
                    this.buttonLayer.GetChild<Label>("reached70").Visible = isVisible;
                    this.buttonLayer.GetChild<Label>("reached70l").Visible = isVisible;
                    break;
                case "step80":
                    if (variableBank.maxLevel == 80)
                    {
                        break;
                    }
                    isVisible = !this.buttonLayer.GetChild<Label>("reached80").Visible;
                    this.buttonLayer.GetChild<Label>("reached80").Visible = isVisible;
                    this.buttonLayer.GetChild<Label>("reached80l").Visible = isVisible;
                    break;
                case "step90":
                    if (variableBank.maxLevel == 90)
                    {
                        break;
                    }
                    isVisible = !this.buttonLayer.GetChild<Label>("reached90").Visible;
                    this.buttonLayer.GetChild<Label>("reached90").Visible = isVisible;
                    this.buttonLayer.GetChild<Label>("reached90l").Visible = isVisible;
                    break;
                case "step100":
                    if (variableBank.maxLevel == 100)
                    {
                        break;
                    }
                    isVisible = !this.buttonLayer.GetChild<Label>("reached100").Visible;
                    this.buttonLayer.GetChild<Label>("reached100").Visible = isVisible;
                    this.buttonLayer.GetChild<Label>("reached100l").Visible = isVisible;
                    break;
            }
        }

        /// <summary>
        /// Runs once per frame in this order: fling decay, the first-load label timeline, cage and
        /// character updates, route lighting and follow-scroll while walking, the unlock animation
        /// once walking is done, and finally the exit checks.
        /// </summary>
        public override void Update(TimeSpan elapsedTime, TimeSpan totalTime)
        {
            // MathHelper.SmoothStep(v, 0, 0.13) moves v about 4.6% toward zero per call, so a
            // fling of 15 drops to about 14.3 on the next frame. It stops at either layer limit or
            // once its size falls to 0.001.
            if (Math.Abs(dragCompleteSpeedY) > 0.001f)
            {
                dragCompleteSpeedY = MathHelper.SmoothStep(dragCompleteSpeedY, 0, 0.13f);
                if (dragCompleteSpeedY > 0)
                {
                    if (dragCompleteSpeedY + _positionY > 0)
                    {
                        _positionY = 0;
                        dragCompleteSpeedY = 0;
                    }
                    else
                    {
                        _positionY += dragCompleteSpeedY;
                    }
                }
                else
                {
                    if (dragCompleteSpeedY + _positionY < _startPositionY)
                    {
                        _positionY = _startPositionY;
                        dragCompleteSpeedY = 0;
                    }
                    else
                    {
                        _positionY += dragCompleteSpeedY;
                    }
                }
                this.buttonLayer.Position = new Vector2(0, _positionY);
            }

            // Timeline in Update calls: at 30 the 10 labels appear, at 75 the 20, 30 and 40 labels
            // appear, and at 175 all of them hide. isStepFirstLoaded is then set so later visits
            // skip the timeline.
            if (firstLoadAnime)
            {
                firstLoadAnimeFrame++;
                if (firstLoadAnimeFrame == 30)
                {
                    this.buttonLayer.GetChild<Label>("reached10").Visible = true;
                    this.buttonLayer.GetChild<Label>("reached10l").Visible = true;
                }
                else if (firstLoadAnimeFrame == 75)
                {
                    this.buttonLayer.GetChild<Label>("reached20").Visible = true;
                    this.buttonLayer.GetChild<Label>("reached20l").Visible = true;
                    this.buttonLayer.GetChild<Label>("reached30").Visible = true;
                    this.buttonLayer.GetChild<Label>("reached30l").Visible = true;
                    this.buttonLayer.GetChild<Label>("reached40").Visible = true;
                    this.buttonLayer.GetChild<Label>("reached40l").Visible = true;
                }
                else if (firstLoadAnimeFrame == 175)
                {
                    this.buttonLayer.GetChild<Label>("reached10").Visible = false;
                    this.buttonLayer.GetChild<Label>("reached10l").Visible = false;
                    this.buttonLayer.GetChild<Label>("reached20").Visible = false;
                    this.buttonLayer.GetChild<Label>("reached20l").Visible = false;
                    this.buttonLayer.GetChild<Label>("reached30").Visible = false;
                    this.buttonLayer.GetChild<Label>("reached30l").Visible = false;
                    this.buttonLayer.GetChild<Label>("reached40").Visible = false;
                    this.buttonLayer.GetChild<Label>("reached40l").Visible = false;
                    variableBank.isStepFirstLoaded = true;
                }
            }

            int i;

            if (crs50 != null)
            {
                crs50.Update(elapsedTime, totalTime);
            }
            if (crs100 != null)
            {
                crs100.Update(elapsedTime, totalTime);
            }

            // The character must update before the lighting loop, which reads its step index.
            this.cs.Update(elapsedTime, totalTime);
            if (!this.cs.IsDie)
            {
                // Walks back from the character's current step, lighting buttons until it reaches
                // an already-marked point. Each route point is handled only once, and a frame with
                // no progress checks a single flag. The button number is i + initLevel; for
                // example, with initLevel 30, i = 1 lights step31. Numbers of 101 and above are
                // skipped because no such buttons exist.
                int step = cs.getStep() + 1;

                for (i = step; i >= 1; i--)
                {
                    if (!routeOver[i - 1])
                    {
                        routeOver[i - 1] = true;
                        int j = i + initLevel;
                        if ((j) < 101)
                        {
                            Button l = buttonLayer.GetChild<Button>(string.Format("step{0}", j));
                            switch (j)
                            {
                                case 10:
                                    l.Background = step10On;
                                    break;
                                case 20:
                                    l.Background = step20On;
                                    break;
                                case 30:
                                    l.Background = step30On;
                                    break;
                                case 40:
                                    l.Background = step40On;
                                    break;
                                case 50:
                                    l.Background = step50On;
                                    break;
                                case 60:
                                    l.Background = step60On;
                                    break;
                                case 70:
                                    l.Background = step70On;
                                    break;
                                case 80:
                                    l.Background = step80On;
                                    break;
                                case 90:
                                    l.Background = step90On;
                                    break;
                                case 100:
                                    l.Background = step100On;
                                    break;
                                default:
                                    l.Background = stepRed;
                                    break;
                            }
                        }
                    }
                    else
                    {
                        break;
                    }
                }

                // Keeps the walking character at or below the follow line. The layer is shifted
                // down by the gap and cs.Position is offset by the same amount.
                float y1 = cs.getRealPositionInScreen(_positionY).Y;
                if (y1 < HOLD_POSITION_Y && _positionY < 0)
                {
                    float div = y1 - HOLD_POSITION_Y;
                    _positionY -= div;
                    this.buttonLayer.Position = new Vector2(0f, _positionY);
                    cs.Position += new Vector2(0, div);
                }
            }
            else if (variableBank.state == GameState.ShowAnime)
            {
                if (variableBank.level == 50)
                {
                    // First animation frame: plays "pass", hides the small cage sprite and stores
                    // its on-screen position as the start point of the zoom.
                    if (crs50.Visible)
                    {
                        AudioManager.Current.PlaySoundEffect("pass");
                        crs50.Visible = false;
                        crs50Position = crs50.Position + new Vector2(0f, _positionY);

                    }
                    animeFrame++;
                    // Phase 1 grows scale by 0.1 per frame from 0.1, so it lasts about nine frames
                    // while the cage slides toward (240, 400). Phase 2 holds it there and spins
                    // the background until frame 50, spawning a particle burst every other frame
                    // if effects are on. After frame 60 the screen closes.
                    if (scale >= 1f)
                    {
                        if (animeFrame < 50)
                        {
                            crs50AnimePos = new Vector2(240f, 400f);
                            scale = 1f;
                            rotateAngle += 0.1f;
                            if (variableBank.IsPlayEffect)
                            {
                                if (animeFrame % 2 == 0)
                                {
                                    ParticleSystem par = new ParticleSystem(contentManager, 1, PopStarGame.Current.el.BulletEffectList[2], "explosions\\star_perfect" + (animeFrame % 2 == 0 ? "1" : "2"));
                                    par.AddParticles(new Vector2(RandomFactory.ARandomB(50f, 450f), RandomFactory.ARandomB(300f, 500f)));
                                    Config.psList.Add(par);
                                }
                            }
                        }
                        else if (animeFrame > 60)
                        {
                            if (handleContinue != null)
                            {
                                handleContinue(this, EventArgs.Empty);
                            }
                            ExitScreen();
                        }
                    }
                    else
                    {
                        scale += 0.1f;
                        // Moves one ninth of the way toward the center per animation frame.
                        // Example: a start X of 400 gives 400 + (240 - 400) / 9 * 1 ≈ 382.2 on
                        // frame 1.
                        crs50AnimePos = new Vector2(crs50Position.X + ((240f - crs50Position.X) / 9 * animeFrame), crs50Position.Y - ((crs50Position.Y - 400f) / 9 * animeFrame));
                    }
                }
                else if (variableBank.level == 100)
                {
                    if (crs100.Visible)
                    {
                        AudioManager.Current.PlaySoundEffect("pass");
                        crs100.Visible = false;
                        crs100Position = crs100.Position + new Vector2(0f, _positionY);

                    }
                    animeFrame++;
                    if (scale >= 1f)
                    {
                        if (animeFrame < 50)
                        {
                            crs100AnimePos = new Vector2(240f, 400f);
                            scale = 1f;
                            rotateAngle += 0.1f;
                            if (variableBank.IsPlayEffect)
                            {
                                if (animeFrame % 2 == 0)
                                {
                                    ParticleSystem par = new ParticleSystem(contentManager, 1, PopStarGame.Current.el.BulletEffectList[2], "explosions\\star_perfect" + (animeFrame % 2 == 0 ? "1" : "2"));
                                    par.AddParticles(new Vector2(RandomFactory.ARandomB(50f, 450f), RandomFactory.ARandomB(300f, 500f)));
                                    Config.psList.Add(par);
                                }
                            }
                        }
                        else if (animeFrame > 60)
                        {
                            if (handleContinue != null)
                            {
                                handleContinue(this, EventArgs.Empty);
                            }
                            ExitScreen();
                        }
                    }
                    else
                    {
                        scale += 0.1f;
                        crs100AnimePos = new Vector2(crs100Position.X + ((240f - crs100Position.X) / 9 * animeFrame), crs100Position.Y - ((crs100Position.Y - 400f) / 9 * animeFrame));
                    }
                }
                // Updates particles and removes those whose Update returns false. Iterating
                // backward keeps removals from skipping entries.
                for (i = Config.psList.Count - 1; i >= 0; i--)
                {
                    ParticleSystem p = Config.psList[i];
                    if (!p.Update(elapsedTime))
                    {
                        Config.psList.Remove(p);
                    }
                }
            }

            // In GameOver the screen closes once the character's on-screen Y passes 900.
            if (variableBank.state == GameState.GameOver)
            {
                if (cs.getRealPositionInScreen(_positionY).Y > 900)
                {
                    if (handleContinue != null)
                    {
                        handleContinue(this, EventArgs.Empty);
                    }
                    ExitScreen();
                }
            }
            else if (isAutoClose)
            {
                if (variableBank.level == 1 || cs.IsDie)
                {
                    frame++;
                }
                if (frame > 40)
                {
                    if (handleContinue != null)
                    {
                        handleContinue(this, EventArgs.Empty);
                    }
                    ExitScreen();
                }
            }
        }

        /// <summary>
        /// After the base draws the layers, it draws the unlock overlay in its own Begin/End pair.
        /// The overlay appears only in ShowAnime while animeFrame is below 50, so nothing extra is
        /// drawn during frames 50 to 60.
        /// </summary>
        public override void Draw(MelraRel.Android.GameFramework.XNA.Graphics.AESpriteBatch spriteBatch, TimeSpan elapsedTime, TimeSpan totalTime)
        {
            base.Draw(spriteBatch, elapsedTime, totalTime);
            spriteBatch.Begin();
            if (variableBank.state == GameState.ShowAnime && animeFrame < 50)
            {
                if (variableBank.level == 50)
                {
                    // From frame 10, once zooming is done, the background spins around its (240,
                    // 243) origin at the screen center (240, 400), with particles drawn over it.
                    // The big cage is drawn last, centered on its (138, 138) origin at the current
                    // scale.
                    if (animeFrame > 9)
                    {
                        spriteBatch.Draw(openbackground, new Vector2(240f, 400f), null, Color.White, this.rotateAngle, new Vector2(240f, 243f), 1f, SpriteEffects.None, 0f);
                        foreach (ParticleSystem p in Config.psList)
                        {
                            p.Draw(spriteBatch);
                        }
                    }
                    spriteBatch.Draw(bigroundy50, crs50AnimePos, null, Color.White, 0f, new Vector2(138f, 138f), this.scale, SpriteEffects.None, 0f);
                }
                else
                {
                    if (animeFrame > 9)
                    {
                        spriteBatch.Draw(openbackground, new Vector2(240f, 400f), null, Color.White, this.rotateAngle, new Vector2(240f, 243f), 1f, SpriteEffects.None, 0f);
                        foreach (ParticleSystem p in Config.psList)
                        {
                            p.Draw(spriteBatch);
                        }
                    }
                    spriteBatch.Draw(bigroundy100, crs100AnimePos, null, Color.White, 0f, new Vector2(138f, 138f), this.scale, SpriteEffects.None, 0f);
                }
            }

            spriteBatch.End();
        }

        /// <summary>
        /// Raised right before each ExitScreen call in this class, so listeners learn the screen is
        /// closing.
        /// </summary>
        public event EventHandler<EventArgs> handleContinue;
    }
}
