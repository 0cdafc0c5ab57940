/*
 * Shows a scrollable list of 28 achievements, each with an icon, title, description and coin
 * reward, all built from flags and counters read from the shared variable bank. Each finished
 * achievement shows either a claim button or a completed label, and each unfinished one shows a
 * percentage and a progress bar. Claiming adds coins to the bank and marks that achievement's slot
 * in the claimed-flag array. Touch input and gestures move only the background layer, which holds
 * all rows; the title layer stays fixed. Update carries on flick inertia and eases the list back
 * within its bounds after a drag.
 */
using System;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.Input;
using MelraRel.Android.GameFramework.XNA.Effects;
using MelraRel.Android.GameFramework.UI;
using MelraRel.Android.GameFramework.UI.Control;

namespace MelraRel.PopStar
{
	public class AchievementListScreen : Android.GameFramework.UI.GameScreen
	{
		private ContentManager contentManager;
		private SpriteFont f15;
		private Layer backgroundLayer;
		private VariableBank variableBank;
		public AchievementListScreen ()
		{
			Name = "AchievementListScreen";
      Orientation = DisplayOrientation.PortraitDown;
			// Scales the unscaled list height (3320) by the M22 element of the screen matrix, so
			// the bounds tests compare against the list's on-screen height. With M22 = 1 the
			// lowest position of the list is 800 - 3320 = -2520.
			_listHeight = LIST_DEFAULT_HEIGHT * AEGame.ScreenMatrix.M22;
		}

		/// <summary>
		/// Vertical offset of the background layer; 0 means the top of the list is at the top of
		/// the screen, and scrolling down the list makes it negative.
		/// </summary>
		private float listPositionY = 0f;

		private void Load<T>(string group, string key, string path)
		{
			LoadSync<T>(group, key, path);
		}

		private const int MESSAGE_CELL_HEIGHT=111;//社交信息cell高度
		/// <summary>
		/// Height of the visible window used in every bounds test; the bottom of the list may not
		/// rise above this line.
		/// </summary>
		private const int MESSAGE_SCREEN_HEIGHT=800;
		/// <summary>
		/// Overscroll allowance past the top and bottom edges; at 0 the list cannot be pulled past
		/// either edge.
		/// </summary>
		private const int LIST_SCROLL_LIMIT=0;
		private const int LIST_SCROLL_DOWN_HEIGHT=0;
		private const int LIST_DEFAULT_HEIGHT=3320;
		private readonly float _listHeight;
		/// <summary>
		/// Builds every row in one pass; the loop index i (1 to 28) selects the achievement, and
		/// i-1 is its slot in the claimed-flag array.
		/// </summary>
		protected override void LoadContent ()
		{
			EnabledGestures = GestureType.VerticalDrag |
				GestureType.DragComplete;
			BackKeyPressed += Screen_BackKeyPressed;

			// Held for the screen's lifetime; reward claims later write coins and claimed flags
			// back into this same bank object.
			variableBank = PopStarGame.Current.variableBank;

			// A separate content manager owns every asset this screen loads, so UnloadContent can
			// release them all in one call.
			contentManager = new ContentManager (PopStarGame.Current.Services, "Content");

			// Holds all rows and both background images; it is the only layer moveListView moves,
			// so its height covers the whole list.
			backgroundLayer = new Android.GameFramework.UI.Layer(){ ZIndex = 1, Position = new Vector2(0,0),Width=480,Height=3400};
			f15 = contentManager.Load<SpriteFont>(PopStarGame.Current.Language == PopStarGame.Lan.ch?"Fonts\\Huakang15":"Fonts\\RockoUltraFLF13");
			SpriteFont f18=contentManager.Load<SpriteFont>(PopStarGame.Current.Language == PopStarGame.Lan.ch?"Fonts\\Huakang18":"Fonts\\RockoUltraFLF16");
			//背景
      backgroundLayer.AddChild(new Label{Position = new Vector2(0,0), Background=contentManager.Load<Texture2D>("Textures\\AchievementList\\bj1")});
      // The second background image begins at y 1408, below the first one, to extend the
      // background down the long list.
      backgroundLayer.AddChild(new Label{Position = new Vector2(0,1408), Background=contentManager.Load<Texture2D>("Textures\\AchievementList\\bj2")});
			AddLayer(backgroundLayer);

			// Title layer added after the background layer with the same ZIndex and never moved,
			// so the title stays in place while the rows scroll under it.
			Layer iconLayer = new Android.GameFramework.UI.Layer(){ ZIndex = 1, Position = new Vector2(0,0),Width=480,Height=100};
			iconLayer.AddChild(new Label{Position = new Vector2(0,0), Background=contentManager.Load<Texture2D>("Textures\\AchievementList\\title2")});
			iconLayer.AddChild(new Label{Position = new Vector2(0,0), Background=contentManager.Load<Texture2D>("Textures\\AchievementList\\"+PopStarGame.Current.Language+"\\title1")});
			AddLayer(iconLayer);

			Texture2D unknow=contentManager.Load<Texture2D>("Textures\\AchievementList\\unknow");
			Texture2D goldIcon=contentManager.Load<Texture2D>("Textures\\AchievementList\\coin");
			Texture2D progressTop=contentManager.Load<Texture2D>("Textures\\AchievementList\\time1");
			Texture2D progressDown=contentManager.Load<Texture2D>("Textures\\AchievementList\\time2");
			// Each case sets the reward, text and icon; completed achievements get their own icon
			// and progress 100, others keep the unknown icon. Counter-based ones compute progress
			// as count / target * 100, truncated by the int cast, e.g. 125 Excellents gives
			// 125/500*100 = 25.
			for(int i=1;i<29;i++){
				int gold=0;
				string title="";
				string content="";
				float progress=0;
				Texture2D icon=unknow;
				switch(i){
				case 1:
					gold=5;
					title=PopStarGame.Current.Language==PopStarGame.Lan.ch?"新手上路":"Rookie Start";
					content=PopStarGame.Current.Language==PopStarGame.Lan.ch?"第一关通关":"Pass the Level 1";
					if(variableBank.achi_pass_stage_1){
						icon=contentManager.Load<Texture2D>("Textures\\AchievementList\\achievement1");
						progress=100;
					}else{
						icon=unknow;
						progress=0;
					}
					break;
				case 2:
					gold=20;
					title=PopStarGame.Current.Language==PopStarGame.Lan.ch?"菜鸟进阶":"Noob Growing";
					content=PopStarGame.Current.Language==PopStarGame.Lan.ch?"第10关通关":"Pass the Level 10";
					if(variableBank.achi_pass_stage_10){
						icon=contentManager.Load<Texture2D>("Textures\\AchievementList\\achievement2");
						progress=100;
					}else{
						icon=unknow;
						progress=0;
					}
					break;
				case 3:
					gold=30;
					title=PopStarGame.Current.Language==PopStarGame.Lan.ch?"初窥门径":"Hero Growling";
					content=PopStarGame.Current.Language==PopStarGame.Lan.ch?"第30关通关":"Pass the Level 30";
					if(variableBank.achi_pass_stage_30){
						icon=contentManager.Load<Texture2D>("Textures\\AchievementList\\achievement3");
						progress=100;
					}else{
						icon=unknow;
						progress=0;
					}
					break;
				case 4:
					gold=50;
					title=PopStarGame.Current.Language==PopStarGame.Lan.ch?"欢迎归来":"Welcome Back";
					content=PopStarGame.Current.Language==PopStarGame.Lan.ch?"拯救紫色朗迪":"Save the purple Roundy";
					if(variableBank.achi_pass_stage_50){
						icon=contentManager.Load<Texture2D>("Textures\\AchievementList\\achievement4");
						progress=100;
					}else{
						icon=unknow;
						progress=0;
					}
					break;
				case 5:
					gold=60;
					title=PopStarGame.Current.Language==PopStarGame.Lan.ch?"登堂入室":"Reach the halo";
					content=PopStarGame.Current.Language==PopStarGame.Lan.ch?"第60关通关":"Pass the Level 60";
					if(variableBank.achi_pass_stage_60){
						icon=contentManager.Load<Texture2D>("Textures\\AchievementList\\achievement5");
						progress=100;
					}else{
						icon=unknow;
						progress=0;
					}
					break;
				case 6:
					gold=80;
					title=PopStarGame.Current.Language==PopStarGame.Lan.ch?"个中高手":"Brave Hero";
					content=PopStarGame.Current.Language==PopStarGame.Lan.ch?"第80关通关":"Pass the Level 80";
					if(variableBank.achi_pass_stage_80){
						icon=contentManager.Load<Texture2D>("Textures\\AchievementList\\achievement6");
						progress=100;
					}else{
						icon=unknow;
						progress=0;
					}
					break;
				case 7:
					gold=100;
					title=PopStarGame.Current.Language==PopStarGame.Lan.ch?"大团圆":"Happy Reunion";
					content=PopStarGame.Current.Language==PopStarGame.Lan.ch?"拯救白色朗迪":"Save the white Roundy";
					if(variableBank.achi_pass_stage_100){
						icon=contentManager.Load<Texture2D>("Textures\\AchievementList\\achievement7");
						progress=100;
					}else{
						icon=unknow;
						progress=0;
					}
					break;
				case 8:
					gold=100;
					title="Excellent";
					content=PopStarGame.Current.Language==PopStarGame.Lan.ch?"获得500次Excellent":"Get Excellent 500 times";
					if(variableBank.achi_excellent_500){
						icon=contentManager.Load<Texture2D>("Textures\\AchievementList\\achievement8");
						progress=100;
					}else{
						icon=unknow;
						progress=(int)(variableBank.excellentTimesAll/500f*100);
					}
					break;
				case 9:
					gold=100;
					title="Perfect";
					content=PopStarGame.Current.Language==PopStarGame.Lan.ch?"获得100次Perfect":"Get Perfect 100 times";
					if(variableBank.achi_perfect_100){
						icon=contentManager.Load<Texture2D>("Textures\\AchievementList\\achievement9");
						progress=100;
					}else{
						icon=unknow;
						progress=(int)(variableBank.perfectTimesAll/100f*100);
					}
					break;
				case 10:
					gold=100;
					title="Impossible";
					content=PopStarGame.Current.Language==PopStarGame.Lan.ch?"获得50次Impossible":"Get Impossible 50 times";
					if(variableBank.achi_impossible_50){
						icon=contentManager.Load<Texture2D>("Textures\\AchievementList\\achievement10");
						progress=100;
					}else{
						icon=unknow;
						progress=(int)(variableBank.impossibleTimesAll/50f*100);
					}
					break;
				case 11:
					gold=50;
					title="Oh My God!";
					content=PopStarGame.Current.Language==PopStarGame.Lan.ch?"获得10次Oh My God!":"Get Oh My God! 10 times";
					if(variableBank.achi_ohmygod_10){
						icon=contentManager.Load<Texture2D>("Textures\\AchievementList\\achievement11");
						progress=100;
					}else{
						icon=unknow;
						progress=(int)(variableBank.ohMyGodTimesAll/10f*100);
					}
					break;
				case 12:
					gold=500;
					title=PopStarGame.Current.Language==PopStarGame.Lan.ch?"神级般存在":"Unbelievable Miracle";
					content=PopStarGame.Current.Language==PopStarGame.Lan.ch?"获得200次Oh My God!":"Get Oh My God! 200 times";
					if(variableBank.achi_ohmygod_200){
						icon=contentManager.Load<Texture2D>("Textures\\AchievementList\\achievement12");
						progress=100;
					}else{
						icon=unknow;
						progress=(int)(variableBank.ohMyGodTimesAll/200f*100);
					}
					break;
				case 13:
					gold=20;
					title=PopStarGame.Current.Language==PopStarGame.Lan.ch?"清道夫":"Sweeper";
					content=PopStarGame.Current.Language==PopStarGame.Lan.ch?"获得1次全消":"Get total clear once";
					if(variableBank.achi_clear_all_1){
						icon=contentManager.Load<Texture2D>("Textures\\AchievementList\\achievement13");
						progress=100;
					}else{
						icon=unknow;
						progress=0;
					}
					break;
				case 14:
					gold=50;
					title=PopStarGame.Current.Language==PopStarGame.Lan.ch?"职业清道夫":"Professional Sweeper";
					content=PopStarGame.Current.Language==PopStarGame.Lan.ch?"获得500次全消":"Get total clear 500 times";
					if(variableBank.achi_clear_all_500){
						icon=contentManager.Load<Texture2D>("Textures\\AchievementList\\achievement14");
						progress=100;
					}else{
						icon=unknow;
						progress=(int)(variableBank.clearAllTimesAll/500f*100);
					}
					break;
				case 15:
					gold=100;
					title=PopStarGame.Current.Language==PopStarGame.Lan.ch?"超级清道夫":"Super Sweeper";
					content=PopStarGame.Current.Language==PopStarGame.Lan.ch?"获得1000次全消":"Get total clear 1000 times";
					if(variableBank.achi_clear_all_1000){
						icon=contentManager.Load<Texture2D>("Textures\\AchievementList\\achievement15");
						progress=100;
					}else{
						icon=unknow;
						progress=(int)(variableBank.clearAllTimesAll/1000f*100);
					}
					break;
				case 16:
					gold=5;
					title=PopStarGame.Current.Language==PopStarGame.Lan.ch?"我后悔了！":"I Regret it!";
					content=PopStarGame.Current.Language==PopStarGame.Lan.ch?"使用1次Undo":"Use an Undo";
					if(variableBank.achi_undo_1){
						icon=contentManager.Load<Texture2D>("Textures\\AchievementList\\achievement16");
						progress=100;
					}else{
						icon=unknow;
						progress=0;
					}
					break;
				case 17:
					gold=50;
					title=PopStarGame.Current.Language==PopStarGame.Lan.ch?"反复无常":"Play Fast And Loose";
					content=PopStarGame.Current.Language==PopStarGame.Lan.ch?"使用100次Undo":"Use Undo 100 times";
					if(variableBank.achi_undo_100){
						icon=contentManager.Load<Texture2D>("Textures\\AchievementList\\achievement17");
						progress=100;
					}else{
						icon=unknow;
						progress=(int)(variableBank.undoTimesAll/100f*100);
					}
					break;
				case 18:
					gold=50;
					title=PopStarGame.Current.Language==PopStarGame.Lan.ch?"更多金币！":"More Coins!";
					content=PopStarGame.Current.Language==PopStarGame.Lan.ch?"购买一次金币":"Buy coins once";
					if(variableBank.achi_cost_1){
						icon=contentManager.Load<Texture2D>("Textures\\AchievementList\\achievement18");
						progress=100;
					}else{
						icon=unknow;
						progress=0;
					}
					break;
				case 19:
					gold=20;
					title=PopStarGame.Current.Language==PopStarGame.Lan.ch?"重玩本关！":"SAVE ME!";
					content=PopStarGame.Current.Language==PopStarGame.Lan.ch?"使用一次重玩本关":"Use Save Me once";
					if(variableBank.achi_saveme_1){
						icon=contentManager.Load<Texture2D>("Textures\\AchievementList\\achievement19");
						progress=100;
					}else{
						icon=unknow;
						progress=0;
					}
					break;
				case 20:
					gold=100;
					title=PopStarGame.Current.Language==PopStarGame.Lan.ch?"复活专业户":"Save Me Specialist";
					content=PopStarGame.Current.Language==PopStarGame.Lan.ch?"使用100次重玩本关":"Use Save Me 100 times";
					if(variableBank.achi_saveme_100){
						icon=contentManager.Load<Texture2D>("Textures\\AchievementList\\achievement20");
						progress=100;
					}else{
						icon=unknow;
						progress=(int)(variableBank.undoTimesSaveAll/100f*100);
					}
					break;
				case 21:
					gold=10;
					title=PopStarGame.Current.Language==PopStarGame.Lan.ch?"就差一点":"Just a Bit More";
					content=PopStarGame.Current.Language==PopStarGame.Lan.ch?"过关还剩一个方块":"1 block left when level up";
					if(variableBank.achi_left_1){
						icon=contentManager.Load<Texture2D>("Textures\\AchievementList\\achievement21");
						progress=100;
					}else{
						icon=unknow;
						progress=0;
					}
					break;
				case 22:
					gold=20;
					title=PopStarGame.Current.Language==PopStarGame.Lan.ch?"眼疾手快":"Quick Action";
					content=PopStarGame.Current.Language==PopStarGame.Lan.ch?"30秒内过关":"Level up in 30 seconds";
					if(variableBank.achi_pass_in_one_minute){
						icon=contentManager.Load<Texture2D>("Textures\\AchievementList\\achievement22");
						progress=100;
					}else{
						icon=unknow;
						progress=0;
					}
					break;
				case 23:
					gold=50;
					title=PopStarGame.Current.Language==PopStarGame.Lan.ch?"闪电过关":"Lightning Action";
					content=PopStarGame.Current.Language==PopStarGame.Lan.ch?"10秒内过关":"Level up in 10 seconds";
					if(variableBank.achi_pass_in_half_minute){
						icon=contentManager.Load<Texture2D>("Textures\\AchievementList\\achievement23");
						progress=100;
					}else{
						icon=unknow;
						progress=0;
					}
					break;
				case 24:
					gold=10;
					title=PopStarGame.Current.Language==PopStarGame.Lan.ch?"大富翁":"Zillionaire";
					content=PopStarGame.Current.Language==PopStarGame.Lan.ch?"累计获得10000金币":"Get 10000 coins in total";
					if(variableBank.achi_have_10000_coin){
						icon=contentManager.Load<Texture2D>("Textures\\AchievementList\\achievement24");
						progress=100;
					}else{
						icon=unknow;
						progress=(int)(variableBank.historyCoins/10000f*100);
					}
					break;
				case 25:
					gold=20;
					title=PopStarGame.Current.Language==PopStarGame.Lan.ch?"身经百战":"Battle-scarred";
					content=PopStarGame.Current.Language==PopStarGame.Lan.ch?"完成100局游戏":"Complete 100 games";
					if(variableBank.achi_complete_100){
						icon=contentManager.Load<Texture2D>("Textures\\AchievementList\\achievement25");
						progress=100;
					}else{
						icon=unknow;
						progress=(int)(variableBank.gameoverCount/100f*100);
					}
					break;
				case 26:
					gold=50;
					title=PopStarGame.Current.Language==PopStarGame.Lan.ch?"忠实玩家":"Faithful Player";
					content=PopStarGame.Current.Language==PopStarGame.Lan.ch?"累计游戏时间10小时":"Game time accumulated \r\n10 hours";
					if(variableBank.achi_cost_time_36000){
						icon=contentManager.Load<Texture2D>("Textures\\AchievementList\\achievement26");
						progress=100;
					}else{
						icon=unknow;
						// 36,000,000 is ten hours in milliseconds, matching the 10-hour text;
						// likewise 180,000,000 below is fifty hours.
						progress=(int)(variableBank.gameKeepTime/36000000f*100);
					}
					break;
				case 27:
					gold=100;
					title=PopStarGame.Current.Language==PopStarGame.Lan.ch?"骨灰玩家":"Super Player";
					content=PopStarGame.Current.Language==PopStarGame.Lan.ch?"累计游戏时间50小时":"Game time accumulated \r\n50 hours";
					if(variableBank.achi_cost_time_180000){
						icon=contentManager.Load<Texture2D>("Textures\\AchievementList\\achievement27");
						progress=100;
					}else{
						icon=unknow;
						progress=(int)(variableBank.gameKeepTime/180000000f*100);
					}
					break;
				case 28:
					gold=50;
					title=PopStarGame.Current.Language==PopStarGame.Lan.ch?"名列前茅":"Top 10%";
					content=PopStarGame.Current.Language==PopStarGame.Lan.ch?"最好成绩冲上历史\r\n排行榜前10%":"Ranked the top 10% in \r\nleaderboard history";
					if(variableBank.achi_level_top_10){
						icon=contentManager.Load<Texture2D>("Textures\\AchievementList\\achievement28");
						progress=100;
					}else{
						icon=unknow;
						progress=0;
					}
					break;
				}
				// Rows are 111 px apart; e.g. achievement 3 gets yAdjust 222, so its icon centre
				// sits at y 178 + 222 = 400.
				int yAdjust=MESSAGE_CELL_HEIGHT*(i-1);
				// The origin is set to the icon's centre, so the position (78, 178+yAdjust) places
				// the middle of the icon, whatever the icon's size.
				var button=new Button{Background=icon, Position=new Vector2(78f,178+yAdjust), Origin=new Vector2(icon.Width/2,icon.Height/2)};
				button.Name=i.ToString();
				backgroundLayer.AddChild(button);

				// In Chinese, rows 26 and 27 use a tighter layout: title and description move up
				// 10 px and the coin icon and amount move down 10 px.
				if(PopStarGame.Current.Language==PopStarGame.Lan.ch&&(i==26||i==27)){
					backgroundLayer.AddChild(new Label{Position=new Vector2(133+2f,140+yAdjust-10), Text=title, Font=f18, Color=new Color(252,206,2)});
					backgroundLayer.AddChild(new Label{Position=new Vector2(133+2f,157+yAdjust-10), Text=content, Font=f15, Color=Color.White});
					backgroundLayer.AddChild(new Label{Position=new Vector2(135f+2f,197+yAdjust+10), Background=goldIcon});
					backgroundLayer.AddChild(new Label{Position=new Vector2(158f,189+yAdjust+10), Width=60, Alignment=AlignmentType.Right, Text=gold.ToString(), Font=contentManager.Load<SpriteFont>("Fonts\\RockoUltraFLF15"), Color=new Color(252,206,2)});
				}else{
					backgroundLayer.AddChild(new Label{Position=new Vector2(133+2,140+yAdjust), Text=title, Font=f18, Color=new Color(252,206,2)});
					// Row 28's description has a line break in both languages, so its text moves
					// up 10 px and the coin icon and amount move down 22 and 20 px to make room.
					backgroundLayer.AddChild(new Label{Position=new Vector2(133+2f,166+yAdjust+(i==28?-10:0)), Text=content, Font=f15, Color=Color.White});
					backgroundLayer.AddChild(new Label{Position=new Vector2(135f+2f,197+yAdjust+(i==28?22:0)), Background=goldIcon});
					backgroundLayer.AddChild(new Label{Position=new Vector2(158f,189+yAdjust+(i==28?20:0)), Width=60, Alignment=AlignmentType.Right, Text=gold.ToString(), Font=contentManager.Load<SpriteFont>("Fonts\\RockoUltraFLF15"), Color=new Color(252,206,2)});
				}
				// A counter can pass its target before the flag is set (e.g. 600 of 500 gives
				// 120), and that also counts as finished here, so a claim button appears.
				if(progress>=100){
					// The claimed-flag array is created on first need with one slot per
					// achievement; indexes 0 to 27 match i-1.
					if(variableBank.achi_achievement_get==null){
						variableBank.achi_achievement_get=new bool[28];
					}
					// Already claimed rows show only the completed label and skip the claim
					// button.
					if(variableBank.achi_achievement_get[i-1]){
						addCompleteLabel(yAdjust);
						continue;
					}
					var giftButton = new Button();
					// Encodes the slot index and coin amount in the name, e.g. "11_500" for
					// achievement 12; getGift_Released parses this back, so the format must stay
					// "index_gold".
					giftButton.Name = string.Format("{0}_{1}",(i-1),gold);
					giftButton.Background=contentManager.Load<Texture2D>(string.Format("Textures/AchievementList/{0}/btn_getcoins",PopStarGame.Current.Language));
					giftButton.Position=new Vector2(349,164+yAdjust);
					giftButton.Pressed += getGift_Pressed;
					giftButton.Released += getGift_Released;
					backgroundLayer.AddChild(giftButton);
				}else{
					// This branch only runs when progress is below 100, and the text is centred on
					// x 403 by using half its measured size as origin.
					var progressText=string.Format("{0}%", progress>100?100:progress);
					backgroundLayer.AddChild(new Label{Position = new Vector2(403f,155+yAdjust), Origin=f15.MeasureString(progressText)/2, Text=progressText, Font=f15, Color=new Color(0,255,230)});//进度
					// The bar's fill fraction is progress/100, e.g. 25 gives 0.25.
					backgroundLayer.AddChild(new ProgressBar(progressTop, progressDown, new Vector2(365f,168+yAdjust), new Vector2(370f,172+yAdjust), progress/100f));
				}
			}
			base.LoadContent ();
		}

		/// <summary>
		/// Places the completed text centred at x 403 and 185+yAdjust; yAdjust must be 111 times
		/// the zero-based slot so the text lines up with its row.
		/// </summary>
		public void addCompleteLabel(int yAdjust){
			string content=PopStarGame.Current.Language == PopStarGame.Lan.ch?"已完成":"Completed";
			backgroundLayer.AddChild(new Label{Position = new Vector2(403f,185+yAdjust), Origin=f15.MeasureString(content)/2, Text=content, Font=f15, Color=new Color(0,255,230)});//进度
		}

		public override void UnloadContent()
		{
			contentManager.Unload();
			base.UnloadContent();
		}

		/// <summary>
		/// Touch state for one gesture: prePosition and lastMovedY track the last per-move change,
		/// and isDragged tells Update to keep moving the list after release.
		/// </summary>
		private Vector2 prePosition;
		private float lastMovedY;
		private float actionMovedY;

		private float dragCompleteSpeedY;
		private float dragCompleteY;

		private bool isDragged=false;

		/// <summary>
		/// Raw touches run first and set up a possible flick on release; then gestures move the
		/// list and set up the snap back. The base result is ignored and true is always returned.
		/// </summary>
		public override bool HandleInput (InputState input)
		{
			base.HandleInput (input);
			TouchCollection touches = input.TouchState;
			foreach (TouchLocation tl in touches) {
				switch (tl.State) {
				case TouchLocationState.Pressed:
					// A new press resets all scroll state, which stops any inertia or snap back
					// still running from the last drag.
					prePosition=tl.Position;
					actionMovedY=0f;
					lastMovedY=0f;
					dragCompleteSpeedY=0f;
					isDragged = false;
					break;

				case TouchLocationState.Moved:
					//判断是否拖拽
					lastMovedY=tl.Position.Y-prePosition.Y;
					prePosition=tl.Position;
					break;
				
				case TouchLocationState.Released:
					if(!isDragged){
						// A flick needs a last move over 10 px; its speed is half that move, e.g.
						// 30 px gives 15 per frame. If the list is beyond either edge the speed is
						// set to 0 instead.
						if(System.Math.Abs(lastMovedY)>10f){
							//判断边界
							if(listPositionY>0||listPositionY+_listHeight+LIST_SCROLL_LIMIT+LIST_SCROLL_DOWN_HEIGHT<MESSAGE_SCREEN_HEIGHT){
								dragCompleteSpeedY=0;
							}else{
								isDragged = true;
								dragCompleteSpeedY=lastMovedY/2f;
							}
						}
					}
					break;
				}
			}
			//本游戏中列表只允许上下拖拽,所以不判断水平方向的偏移量
			foreach (var gesture in input.Gestures) {
				switch (gesture.GestureType) {
				// When the list is beyond an edge, dragCompleteY is set to the distance back to
				// that edge, e.g. listPositionY 40 gives -40; any nonzero value starts the easing
				// in Update.
				case GestureType.DragComplete:
					if(listPositionY>0)dragCompleteY=-listPositionY;
					else if(listPositionY+_listHeight+LIST_SCROLL_LIMIT+LIST_SCROLL_DOWN_HEIGHT<MESSAGE_SCREEN_HEIGHT)dragCompleteY=MESSAGE_SCREEN_HEIGHT-listPositionY-_listHeight-LIST_SCROLL_LIMIT-LIST_SCROLL_DOWN_HEIGHT;
					if(dragCompleteY>0||dragCompleteY<0){
						isDragged = true;
					}
					break; 
				case GestureType.VerticalDrag:
					// Each drag delta moves the list at once in drag mode, and the delta is kept
					// as the inertia speed unless the list is beyond an edge.
					actionMovedY+=gesture.Delta.Y;
					moveListView(gesture.Delta.Y,false);
					if(listPositionY>0||listPositionY+_listHeight+LIST_SCROLL_LIMIT+LIST_SCROLL_DOWN_HEIGHT<MESSAGE_SCREEN_HEIGHT){
						dragCompleteSpeedY=0;
					}else{
						dragCompleteSpeedY=gesture.Delta.Y;
					}
					// Clearing isDragged stops Update from moving the list while the finger is
					// still dragging it.
					isDragged=false;
					break;
				default:
					break;
				}

			}
			return true;
		}

		//获发金币成就奖励
		private void getGift_Pressed(object sender,TouchEventArgs e)
		{
			// Cancelling the event stops it from passing further; the button then swaps to its
			// pressed image.
			e.Cancel=true;
			AudioManager.Current.PlaySoundEffect("button_click");
			(sender as Button).Background=contentManager.Load<Texture2D>(string.Format("Textures/AchievementList/{0}/btn_getcoins_on",PopStarGame.Current.Language));
		}

		private void getGift_Released(object sender,TouchEventArgs e)
		{
			(sender as Button).Background=contentManager.Load<Texture2D>(string.Format("Textures/AchievementList/{0}/btn_getcoins",PopStarGame.Current.Language));
			// Reads back the "index_gold" name set in LoadContent; both parts are parsed as short,
			// which holds the largest reward of 500.
			var nameArray = (sender as Button).Name.Split('_');
			int gold = short.Parse(nameArray[1]);
			int index = short.Parse(nameArray[0]);
			variableBank.coins+=gold;
			// The reward also adds to historyCoins, which drives the progress of the 10000-coin
			// achievement.
			variableBank.historyCoins+=gold;
			variableBank.achi_achievement_get[index]=true;
			(sender as Button).Visible=false;
			int yAdjust=MESSAGE_CELL_HEIGHT*index;
			addCompleteLabel(yAdjust);
		}


		/// <summary>
		/// Swaps the share button to its pressed image and cancels the event.
		/// </summary>
		private void Share_Pressed(object sender,TouchEventArgs e)
		{
			e.Cancel=true;
			(sender as Button).Background=contentManager.Load<Texture2D>(string.Format("Textures/GameOver/btn_photo_on"));
		}

		/// <summary>
		/// Starts a screen capture, records this screen's name so the share flow can return here,
		/// and sets the share text in the current language.
		/// </summary>
		private void Share_Released(object sender,TouchEventArgs e)
		{
			e.Cancel=true;
			(sender as Button).Background=contentManager.Load<Texture2D>(string.Format("Textures/GameOver/btn_photo"));
			//截取屏幕
			PrintScreenHelper.Current.StartPrintScreen(this,sender as Button);
			//回调界面，需要保存当前界面的类型
			variableBank.screenShare="AchievementListScreen";
			variableBank.titleForShare=PopStarGame.Current.Language==PopStarGame.Lan.ch?"我获得了好多成就啦！大家快来和我一起玩朗迪爆爆吧！":"I have got a lot of achievements! Come on guys!";
			PrintScreenHelper.Current.setText(variableBank.titleForShare);
		}

		/// <summary>
		/// Inertia runs first: while the speed is nonzero, each frame moves the list by the speed
		/// and eases it toward 0 by about 4.6% (SmoothStep at 0.13), e.g. 20 becomes about 19.07.
		/// Once the speed is zero, the snap back moves the list by the drop in dragCompleteY, which
		/// loses about 10.4% per frame (SmoothStep at 0.2), e.g. 50 moves 5.2 and leaves 44.8.
		/// </summary>
		public override void Update (TimeSpan elapsedTime, TimeSpan totalTime)
		{
			if(isDragged){
				if(System.Math.Abs(dragCompleteSpeedY)>0f){//膨胀滑动惯性
					dragCompleteSpeedY=MathHelper.SmoothStep (dragCompleteSpeedY, 0, 0.13F);
					moveListView(dragCompleteSpeedY, true);
				}else{
					//自动位移
					float lastDraggedCompleteY=dragCompleteY;
					dragCompleteY=MathHelper.SmoothStep (dragCompleteY, 0, 0.2F);
					moveListView(lastDraggedCompleteY-dragCompleteY, true);
				}
			}
			base.Update (elapsedTime, totalTime);
		}

		/// <summary>
		/// Moves the list by movedY, first trimming the amount so the list stays within its edges.
		/// isUpdate picks the edge tests for inertia and snap back (true) or for a live drag
		/// (false). A list shorter than the window that sits at the top never moves.
		/// </summary>
		private void moveListView(float movedY, bool isUpdate){
			if(_listHeight > MESSAGE_SCREEN_HEIGHT || listPositionY < 0)
			{
				if (movedY != 0) {
					var isMove=false;
					// A positive movedY moves the list down toward its top edge; e.g. at -10 a
					// move of 25 is cut to 10, leaving the list at 0.
					if(movedY>0){//下拉
						if(isUpdate){
							if(listPositionY<0){
								isMove=true;
								if(listPositionY+movedY>0){
									movedY=-listPositionY;
								}
							}
						}else{
							if(listPositionY-LIST_SCROLL_LIMIT<0){
								isMove=true;
								if(listPositionY+movedY-LIST_SCROLL_LIMIT>0){
									movedY=-listPositionY+LIST_SCROLL_LIMIT;
								}
							}
						}
					}else{//上拉
						if(isUpdate){
							if(listPositionY+_listHeight+LIST_SCROLL_LIMIT>MESSAGE_SCREEN_HEIGHT){
								isMove=true;
								if(listPositionY+_listHeight+movedY+LIST_SCROLL_LIMIT<MESSAGE_SCREEN_HEIGHT){
									movedY=MESSAGE_SCREEN_HEIGHT-(listPositionY+_listHeight+LIST_SCROLL_LIMIT);
								}
							}
						}else{
							if(listPositionY+_listHeight+LIST_SCROLL_LIMIT+LIST_SCROLL_DOWN_HEIGHT>MESSAGE_SCREEN_HEIGHT){
								isMove=true;
								if(listPositionY+_listHeight+movedY+LIST_SCROLL_LIMIT+LIST_SCROLL_DOWN_HEIGHT<MESSAGE_SCREEN_HEIGHT){
									movedY=MESSAGE_SCREEN_HEIGHT-(listPositionY+_listHeight+LIST_SCROLL_LIMIT)-LIST_SCROLL_DOWN_HEIGHT;
								}
							}

						}
					}
					// Moves only if a branch above allowed it, and keeps listPositionY and the
					// layer position equal.
					if(isMove){
						listPositionY += movedY;
						backgroundLayer.Position = new Vector2(0,listPositionY);
					}
				}
			}
		}

		/// <summary>
		/// Cancels the default back-key handling and closes this screen with a 0.2-second scale
		/// effect.
		/// </summary>
		private void Screen_BackKeyPressed(object sender, CancelEventArgs e)
		{
			e.Cancel = true;

			this.ExitScreen (new AEScaleEffect(TimeSpan.FromSeconds (0.2f),0));
		}
	}
}
