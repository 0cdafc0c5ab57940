/*
 * Shows a paid revive panel that drops in from above the 480x800 screen, moves through a
 * half-second settle motion, then waits for the player to pay coins to revive or to skip. Update
 * runs the whole flow from fields of the shared VariableBank (isOnPosition, holdTime, IsCanceled,
 * IsSaveMeHandled, IsSaveMeHandling, effectKeepTime), while the button and back-key handlers
 * mostly set flags or exit. The revive price doubles with each use, and when coins fall short a
 * CoinNotEnoughScreen pops up and the auto-skip countdown pauses. Once a flag is set the panel
 * slides back up, and when it leaves the top edge it either ends the game through
 * GamePlayScreen.PopStepGameover or continues through handleNextLevel and checks two revive
 * achievements.
 */
using System;

using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.UI;
using MelraRel.Android.GameFramework.UI.Control;
using MelraRel.Android.GameFramework.XNA.Effects;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

using SystemData;

namespace MelraRel.PopStar {
	public class SaveMeScreen : GameScreen {

		/// <summary>
		/// Milliseconds of waiting on screen, counted in variableBank.effectKeepTime, after which
		/// Update sets IsCanceled so the panel leaves as if Skip had been pressed.
		/// </summary>
		const int SAVEME_KEEP_TIME = 5000;//希望复活后的特效，持续5秒

		/// <summary>
		/// Copied into variableBank.tmpColumn on every LoadContent.
		/// </summary>
		const int COLUMN = 10;
		/// <summary>
		/// Raised only by the back key, and only when the screen was built with isFirstTime true,
		/// just before the screen exits.
		/// </summary>
		public event EventHandler<EventArgs> handleRestart;
		public override void Initialize() {
			base.Initialize();

			MovedDetectionDisabled = true;
		}

		bool isFirstTime;
		Button SaveMeButton;
		Button SkipButton;
		Label coinsCostLblSave;
		Label coinsLblSave;
		SpriteFont font16, fontRockoUltraFLF16;
		SpriteFont font20, fontRockoUltraFLF20;
		SpriteFont font25, fontRockoUltraFLF25, font25S;
		SpriteFont font30, fontRockoUltraFLF30;
		SpriteFont font35;
		SpriteFont font55;
		SpriteFont font68;
		ContentManager contentManager;
		Layer SaveMeLayer;

		Texture2D progressBk;
		Texture2D progressFr;
		Vector2 progressVec;

		VariableBank variableBank;
		EffectList el;//音效控制
		Vector2 starBigOrigin;
		Vector2 starSmallOrigin;
		Vector2 niceOrigin;
		Vector2 perfectOrigin;
		Vector2 rotateOrigin;
		Vector2 ohmygodOrigin;
		Vector2 impossibleOrigin;
		Vector2 levelClearMarkOrigin;
		Vector2 hdRotateOrigin;
		float alpha = 1;

		int startPosX = 66, startPosY = 280;
		Texture2D bk;
		Texture2D coinStar;
		Texture2D levelClearMark;
		Texture2D guang;
		Texture2D starBig;
		Texture2D starSmall;
		Texture2D coinTexture;
		Texture2D lightBg;
		Texture2D maskBg;
		Texture2D nice;
		Texture2D niceLight;
		Texture2D perfect;
		Texture2D perfectLight;
		Texture2D lightMask;
		MarkSprite[,] lightSprite;
		Texture2D ohmygod;
		Texture2D rondyElectricity;
		Texture2D rondyElectricity2;
		Texture2D impossible;
		Texture2D impossibleLight;
		Texture2D rondySurprise;
		Texture2D excllent;
		Texture2D excllentLight;
		Texture2D rotate;
		Texture2D kuan;
		Texture2D undo;
		Texture2D undoOff;
		Texture2D hdScale;
		Texture2D hdScroll;
		GamePlayScreen p;
		Layer ButtonLayer;
		/// <summary>
		/// Only constructor that sets isFirstTime; the other two leave it false, so the back key
		/// then exits without raising handleRestart.
		/// </summary>
		public SaveMeScreen(bool isFirstTime, Layer buttonLayer, GamePlayScreen p) {
			Name = "SaveMeScreen";
			this.p = p;
			ButtonLayer = buttonLayer;
			Orientation = Microsoft.Xna.Framework.DisplayOrientation.PortraitDown;
			base.EnabledGestures = GestureType.DoubleTap | GestureType.FreeDrag;

			this.isFirstTime = isFirstTime;
		}

		public SaveMeScreen(Layer buttonLayer, GamePlayScreen p) {
			Name = "SaveMeScreen";
			this.p = p;
			ButtonLayer = buttonLayer;
			Orientation = Microsoft.Xna.Framework.DisplayOrientation.PortraitDown;
			base.EnabledGestures = GestureType.DoubleTap | GestureType.FreeDrag;
		}

		// Constructor

		public SaveMeScreen() {
			Name = "saveMeScreen";
			// 设定屏幕的方向
			Orientation = Microsoft.Xna.Framework.DisplayOrientation.PortraitDown;
		}

		protected override void LoadContent() {
			// Resets the mode and column counters of the VariableBank held by PopStarGame.Current
			// each time this screen loads, not just the first time.
			variableBank = PopStarGame.Current.variableBank;
			variableBank.GameMode = PopStarGame.Current.GameModes[0];
			variableBank.moveColumnCount = 0;
			variableBank.tmpColumn = COLUMN;
			// 加载内容管理器
			bk = new Color(0, 0, 0, 200).ToTexture2D((Context as AEGame).GraphicsDevice, 480, 800);
			contentManager = new ContentManager(PopStarGame.Current.Services, "Content");
			fontRockoUltraFLF16 = contentManager.Load<SpriteFont>("Fonts\\RockoUltraFLF16");
			fontRockoUltraFLF20 = contentManager.Load<SpriteFont>("Fonts\\RockoUltraFLF20");
			fontRockoUltraFLF25 = contentManager.Load<SpriteFont>("Fonts\\RockoUltraFLF25");
			fontRockoUltraFLF30 = contentManager.Load<SpriteFont>("Fonts\\RockoUltraFLF30");
			font35 = contentManager.Load<SpriteFont>("Fonts\\RockoUltraFLF35");
			font55 = contentManager.Load<SpriteFont>("Fonts\\RockoUltraFLF55");
			font68 = contentManager.Load<SpriteFont>("Fonts\\RockoUltraFLF68");
			// Chinese text uses the Huakang fonts; other languages load the same Rocko asset names
			// as the fontRockoUltraFLF fields.
			if (PopStarGame.Current.Language == PopStarGame.Lan.ch) {
				font16 = contentManager.Load<SpriteFont>("Fonts\\Huakang16");
				font20 = contentManager.Load<SpriteFont>("Fonts\\Huakang20");
				font25 = contentManager.Load<SpriteFont>("Fonts\\Huakang25");
				font25S = contentManager.Load<SpriteFont>("Fonts\\Huakang25S");
				font30 = contentManager.Load<SpriteFont>("Fonts\\Huakang30");
			} else {
				font16 = contentManager.Load<SpriteFont>("Fonts\\RockoUltraFLF16");
				font20 = contentManager.Load<SpriteFont>("Fonts\\RockoUltraFLF20");
				font25 = contentManager.Load<SpriteFont>("Fonts\\RockoUltraFLF25");
				font25S = contentManager.Load<SpriteFont>("Fonts\\RockoUltraFLF25S");
				font30 = contentManager.Load<SpriteFont>("Fonts\\RockoUltraFLF30");
			}
			el = PopStarGame.Current.el;
			kuan = Get<Texture2D>("Game", "kuang");
			coinStar = Get<Texture2D>("Game", "levelup_star");
			levelClearMark = Get<Texture2D>("Game", "levelclear");
			levelClearMarkOrigin = new Vector2(levelClearMark.Width / 2, levelClearMark.Height / 2);
			guang = Get<Texture2D>("Game", "guang");
			coinTexture = Get<Texture2D>("Game", "goldcoin");
			starBig = Get<Texture2D>("Game", "star1");
			starSmall = Get<Texture2D>("Game", "star2");
			starBigOrigin = new Vector2(starBig.Width / 2, starBig.Height / 2);
			starSmallOrigin = new Vector2(starSmall.Width / 2, starSmall.Height / 2);
			nice = Get<Texture2D>("Game", "nice");
			niceLight = Get<Texture2D>("Game", "nice_light");
			niceOrigin = new Vector2(nice.Width / 2, nice.Height / 2);
			perfect = Get<Texture2D>("Game", "perfect1");
			perfectLight = Get<Texture2D>("Game", "perfect2");
			lightMask = Get<Texture2D>("Game", "mask_squar");
			perfectOrigin = new Vector2(perfect.Width / 2, perfect.Height / 2);
			lightBg = Color.White.ToTexture2D((Context as AEGame).GraphicsDevice, 480, 800);
			ohmygod = Get<Texture2D>("Game", "ohmygod");
			ohmygodOrigin = new Vector2(ohmygod.Width / 2, ohmygod.Height / 2);

			rondyElectricity = Get<Texture2D>("Game", "rondy_electricity");

			rondyElectricity2 = Get<Texture2D>("Game", "rondy_electricity2");

			impossible = Get<Texture2D>("Game", "impossible");
			impossibleLight = Get<Texture2D>("Game", "impossible2");
			impossibleOrigin = new Vector2(impossible.Width / 2, impossible.Height / 2);

			rondySurprise = Get<Texture2D>("Game", "rondy_surprise");
			excllent = Get<Texture2D>("Game", "excllent");
			excllentLight = Get<Texture2D>("Game", "excllent2");
			rotate = Get<Texture2D>("Game", "rotate");
			rotateOrigin = new Vector2(rotate.Width / 2, rotate.Height / 2);
			hdScale = Get<Texture2D>("Game", "hd_scale");
			hdScroll = Get<Texture2D>("Game", "hd_scroll");
			undo = Get<Texture2D>("Game", "btn_undo");
			undoOff = Get<Texture2D>("Game", "btn_undo_off");
			hdRotateOrigin = new Vector2(hdScroll.Width / 2, hdScroll.Height / 2);
			maskBg = new Color(0, 0, 0, 200).ToTexture2D((Context as AEGame).GraphicsDevice, 480, 800);
			BackKeyPressed += new EventHandler<System.ComponentModel.CancelEventArgs>(Screen_BackKeyPressed);


			// Starts at Y = -800, a full screen above view; Update slides it down until its Y
			// passes 0.
			SaveMeLayer = new Layer() {
				Name = "SaveMeLayer",
				Position = new Vector2(0, -800),
				Width = 480,
				Height = 800,
				ParentMatrixDisabled = true,
				ZIndex = 4,
			};
			SaveMeButton = new Button();
			SaveMeLayer.AddChild(new Label() {
				Background = contentManager.Load<Texture2D>(@"Textures\GameScreen\bg_saveme"),
				Position = new Vector2(69, 156)
			});

			SaveMeButton = new Button();
			SaveMeButton.Background = contentManager.Load<Texture2D>(@"Textures\GameScreen\" + PopStarGame.Current.Language + @"\btn_saveme");
			// Y -473 is the resting Y 327 minus 800, matching the layer's start; ClickBounds
			// already holds the resting spot (180, 327), which Update restores once the panel
			// arrives.
			SaveMeButton.Position = new Vector2(180, -473);
			SaveMeButton.ClickBounds = new Rectangle(180, 327, 114, 116);
			SaveMeButton.Pressed += new EventHandler<TouchEventArgs>(SaveMeButton_Pressed);
			SaveMeButton.Released += new EventHandler<TouchEventArgs>(SaveMeButton_Released);
			SaveMeButton.ParentMatrixDisabled = true;
			SaveMeLayer.AddChild(SaveMeButton);

			SkipButton = new Button();
			SkipButton.Background = contentManager.Load<Texture2D>(@"Textures\GameScreen\" + PopStarGame.Current.Language + @"\btn_ship");
			// Same offset rule as the revive button: 196 - 800 = -604.
			SkipButton.Position = new Vector2(317, -604);
			SkipButton.ClickBounds = new Rectangle(317, 196, 81, 80);
			SkipButton.Released += new EventHandler<TouchEventArgs>(SkipButton_Released);
			SkipButton.ParentMatrixDisabled = true;
			SaveMeLayer.AddChild(SkipButton);
			SaveMeLayer.AddChild(new Label() {
				Alignment = AlignmentType.Center,
				Position = new Vector2(200, 195),
				Font = font20,
				Color = Color.White,
				Text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "花费" : "cost",
			});
			coinsCostLblSave = new Label() {
				Alignment = AlignmentType.Center,
				Position = new Vector2(193, 225),
				Width = 80,
				Font = fontRockoUltraFLF20,
				Color = new Color(255, 191, 37),
			};
			SaveMeLayer.AddChild(coinsCostLblSave);
			//金币总额labe
			coinsLblSave = new Label() {
				Alignment = AlignmentType.Center,
				Position = new Vector2(120, 264),
				Width = 230,
				Font = font20,
				Color = Color.White,
			};
			SaveMeLayer.AddChild(coinsLblSave);

			//进度条
			progressBk = contentManager.Load<Texture2D>(@"Textures\GameScreen\time1");
			progressFr = contentManager.Load<Texture2D>(@"Textures\GameScreen\time2");
			// Progress bar position, shifted the same way (294 - 800 = -506) and moved by Update
			// together with the layer and buttons.
			progressVec = new Vector2(161, -506);

			AddChild(SaveMeLayer);
			// Fills the cost and coin-total labels from the current undoTimesSave and coins; when
			// the last state was ToSaveMe the play screen refreshes its own labels too.
			setSaveMeLabelInfo();
			if (variableBank.lastState == GameState.ToSaveMe) {
				p.setSaveMeLabelInfo();
			}

			// 不忘记调用基类方法
			base.LoadContent();
		}
		/// <summary>
		/// A repeated revive marks the event cancelled and just exits; a first-time revive raises
		/// handleRestart before exiting and leaves the event uncancelled.
		/// </summary>
		void Screen_BackKeyPressed(object sender, System.ComponentModel.CancelEventArgs e) {
			//此处为复活连续返回操作
			if (!isFirstTime) {
				e.Cancel = true;
				this.ExitScreen();
			} else {
				if (this.handleRestart != null)
					this.handleRestart(this, EventArgs.Empty);
				this.ExitScreen();
			}
		}
		/// <summary>
		/// Swaps in the pressed image, which Released swaps back before it checks the price.
		/// </summary>
		void SaveMeButton_Pressed(object sender, TouchEventArgs e) {
			e.Cancel = true;
			AudioManager.Current.PlaySoundEffect("button_click");
			(sender as Button).Background = contentManager.Load<Texture2D>(@"Textures\GameScreen\" + PopStarGame.Current.Language + @"\btn_saveme_on");
		}
		void SaveMeButton_Released(object sender, TouchEventArgs e) {
			e.Cancel = true;
			(sender as Button).Background = contentManager.Load<Texture2D>(@"Textures\GameScreen\" + PopStarGame.Current.Language + @"\btn_saveme");
			//判断金币是否足够
			int coinCost = (int)(100 * Math.Pow(2, variableBank.undoTimesSave));
			if (coinCost > variableBank.coins) {
				// IsSaveMeHandling stays true while the coin popup is open, which stops the
				// auto-skip countdown in Update from advancing.
				variableBank.IsSaveMeHandling = true;
				variableBank.at = CoinNotEnoughScreen.ActionType.SaveMe;
				base.Popup(new CoinNotEnoughScreen(p) {
					Scale = 0,
					Origin = new Vector2(240, 400),
					Width = 480,
					Height = 800,
					Position = new Vector2(240, 400)
				}, new AEScaleEffect(TimeSpan.FromSeconds(.2), 1));
			} else {
				// With enough coins the revive is paid at once, and IsSaveMeHandled then makes
				// Update slide the panel out and continue the game.
				setSaveParam(coinCost);
			}
		}
		/// <summary>
		/// Uses the same doubling formula as the release handler, so the shown cost matches what a
		/// press would charge.
		/// </summary>
		void setSaveMeLabelInfo() {
			int coinCost = (int)(100 * Math.Pow(2, variableBank.undoTimesSave));
			coinsCostLblSave.Text = String.Format("{0}", coinCost);
			coinsLblSave.Text = String.Format("{0} {1}", PopStarGame.Current.Language == PopStarGame.Lan.ch ? "金币总数" : "total coins", variableBank.coins);
		}
		/// <summary>
		/// Pays for one revive and persists it. Setting IsSaveMeHandled here is what Update watches
		/// to start the exit, so callers need not touch the panel themselves.
		/// </summary>
		public void setSaveParam(int coinCost) {
			#region 存盘
			variableBank.IsSaveMeHandling = false;
			variableBank.IsSaveMeHandled = true;
			// Three counters move together: undoTimesSave drives the price, undoTimesSaveAll
			// drives the achievements, and undoTimesSaveLevel is kept alongside them.
			variableBank.undoTimesSave += 1;
			variableBank.undoTimesSaveAll += 1;
			variableBank.undoTimesSaveLevel += 1;
			variableBank.coins -= coinCost;
			// Takes back the points earned in the current level; for example, score 5200 with
			// scoreLevel 1200 leaves 4000.
			variableBank.score -= variableBank.scoreLevel;
			// Stores the updated bank and saves it at once, so the spent coins and counters
			// survive if the game closes straight after.
			StateManager.Shared.Set<VariableBank>("variableBank", variableBank);
			StateManager.Shared.Save();
			#endregion
		}
		void SkipButton_Pressed(object sender, TouchEventArgs e) {
			e.Cancel = true;
		}
		void SkipButton_Released(object sender, TouchEventArgs e) {
			e.Cancel = true;
			// Only raises the flag; Update starts the slide-out once the 500 ms settle phase has
			// passed.
			variableBank.IsCanceled = true;
		}
		public override void Update(TimeSpan elapsedTime, TimeSpan totalTime) {
			if (!variableBank.isOnPosition) {//进入
				// The quadratic term is tiny: with a 16 ms frame the speed is 3000 -
				// 20*256/1,000,000, about 2999.99 px/s.
				variableBank.fallingSpeed = 3000f - 20f * elapsedTime.Milliseconds * elapsedTime.Milliseconds / 1000f / 1000f;
				// Pixels for this frame, about 48 px at 16 ms, so the 800 px drop takes roughly 17
				// frames.
				Vector2 movement = new Vector2(0, variableBank.fallingSpeed * elapsedTime.Milliseconds / 1000);
				SaveMeLayer.Position += movement;
				SaveMeButton.Position += movement;
				SkipButton.Position += movement;

				progressVec += movement;
				// The overshoot past 0 is not clamped here, because the settle branch below resets
				// the layer to zero on every frame.
				if (SaveMeLayer.Position.Y > 0) {
					variableBank.isOnPosition = true;
					variableBank.holdTime = 0;

					//播放音效
					AudioManager.Current.PlaySoundEffect("saveme");
				}
			} else {
				variableBank.holdTime += elapsedTime.Milliseconds;
				// The first 500 ms after arrival are the settle motion; flags and the countdown
				// are looked at only after that.
				if (variableBank.holdTime > 500) {
					//是否退出界面
					if (variableBank.IsCanceled || variableBank.IsSaveMeHandled) {
						// Fades the mask by a fixed 0.05 per frame, whatever the frame length.
						variableBank.maskAlpha -= 0.05f;
						// Upward speed of about -2000 px/s, roughly 32 px per 16 ms frame.
						variableBank.fallingSpeed = -2000f - 20f * elapsedTime.Milliseconds * elapsedTime.Milliseconds / 1000f / 1000f;
						Vector2 movement = new Vector2(0, variableBank.fallingSpeed * elapsedTime.Milliseconds / 1000);
						SaveMeLayer.Position += movement;
						SaveMeButton.Position += movement;
						SkipButton.Position += movement;

						progressVec += movement;
						// Only once the panel is fully above the screen does the chosen outcome
						// run.
						if (SaveMeLayer.Position.Y < -800) {
							// Skip or timeout: clears the flags, turns the buttons back on, closes
							// this screen and lets the play screen run its game-over step.
							if (variableBank.IsCanceled) {
								variableBank.IsCanceled = false;
								variableBank.IsSaveMeHandling = false;
								ButtonLayer.Enabled = true;
						variableBank.isOnPosition = false;
								this.ExitScreen();
								p.PopStepGameover();
							} else {
								ButtonLayer.Enabled = true;
								variableBank.IsSaveMeHandling = false;
								variableBank.level -= 1;//跳转到下一关前减一防止在面板上直接调用加等
								p.handleNextLevel(true);
								//检测成就
								if (variableBank.undoTimesSaveAll == 1) {
									if (!variableBank.achi_saveme_1 && variableBank.state != GameState.Pause) {//这个判断方式不然导致此成就被报中
										variableBank.achi_saveme_1 = true;
										variableBank.achievementType = AchievementScreen.SAVEME_1;
										Popup(new AchievementScreen() {
											Scale = 0,
											Origin = new Vector2(240, 400),
											Width = 480,
											Height = 800,
											Position = new Vector2(240, 400),
										}, new AEScaleEffect(TimeSpan.FromSeconds(.2), 1));
									}
								} else if (variableBank.undoTimesSaveAll == 100) {
									if (!variableBank.achi_saveme_100 && variableBank.state != GameState.Pause) {
										variableBank.achi_saveme_100 = true;
										variableBank.achievementType = AchievementScreen.SAVEME_100;
										Popup(new AchievementScreen() {
											Scale = 0,
											Origin = new Vector2(240, 400),
											Width = 480,
											Height = 800,
											Position = new Vector2(240, 400),
										}, new AEScaleEffect(TimeSpan.FromSeconds(.2), 1));
									}

								}
							}
						// Cleared on both paths so the next panel that shares this bank starts
						// again with the slide-in phase.
						variableBank.isOnPosition = false;
							return;
						}
					} else {//一直在显示
						// Snaps the layer, buttons and bar to their resting layout if anything
						// left them offset, for example a pause during the motion.
						if (SaveMeLayer.Position != Vector2.Zero) {//初始化 位置布局，但是被停顿打断的情况
							SaveMeLayer.Position = Vector2.Zero;
							SaveMeButton.Position = new Vector2(180, 327);
							progressVec = new Vector2(161, 294);
							SkipButton.Position = new Vector2(317, 196);
						}

						//处理自动跳过的时间
						if (!variableBank.IsSaveMeHandling) {
							variableBank.effectKeepTime += elapsedTime.Milliseconds;
						}
						// Past 5000 ms this sets IsCanceled, and from the next frame the slide-out
						// branch above takes over.
						if (variableBank.effectKeepTime > SAVEME_KEEP_TIME) {
							variableBank.IsCanceled = true;
							return;
						}
					}
				} else {
					// Each settle frame rebuilds the position from the resting layout and then
					// adds the offsets below, so no error builds up over frames.
					SaveMeLayer.Position = Vector2.Zero;
					SaveMeButton.Position = new Vector2(180, 327);
					progressVec = new Vector2(161, 294);
					SkipButton.Position = new Vector2(317, 196);
					//第一期效果
					for (int i = 0; i < Config.Vector2s.Count; i++) {
						// Each Config.Vector2s offset is weighted by Maths.Bernstein(i, count - 1,
						// holdTime / 500), and the weighted sum moves all four elements by the
						// same amount.
						Vector2 v = Maths.Bernstein(i, Config.Vector2s.Count - 1, variableBank.holdTime / 500) * Config.Vector2s[i];
						SaveMeLayer.Position += v;
						SaveMeButton.Position += v;
						SkipButton.Position += v;
						progressVec += v;
					}
				}
			}
		}
	}
}
