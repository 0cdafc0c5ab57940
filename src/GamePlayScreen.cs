/*
 * Declares the state of a game play screen that lays its pieces out on a 10 by 10 grid of
 * RoundySprite objects, together with the fonts, textures, buttons, layers and sprite lists used
 * for its Save Me and Undo panels and its effects. Most fields only get their types here; the grid
 * arrays, the content manager, the textures and the layers are left null until other code assigns
 * them. The constructor only names the screen and fixes its orientation, and Initialize runs the
 * base setup before changing a single inherited flag.
 */
using System;
using System.Collections.Generic;

using MelraRel.Android.GameFramework;
using MelraRel.Android.GameFramework.UI;
using MelraRel.Android.GameFramework.UI.Control;
using MelraRel.Android.GameFramework.XNA;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

namespace MelraRel.PopStar
{
    public partial class GamePlayScreen : MelraRel.Android.GameFramework.UI.GameScreen
    {
        private string selectCellScore = "";

        public const string SAVE_STR = "roundy";	// 用于储存游戏的标识符
        private const int ROW = 10;					// 游戏画面宫格的行数（包含消失行）
        private const int COLUMN = 10;				// 划分的宫格的列数
        private const int RETAIN_TIME_DIFF = 140;	// 爆炸动画的间隔时间
        private const int RETAIN_TIME_SINGLE = 100;    // 单体爆炸动画停留的间隔时间
        /// <summary>
        /// Each MIN and MAX pair bounds a range of random multipliers, so each MIN must stay at or
        /// below its MAX: horizontal spans 0.9 to 1.3 and vertical spans 0.9 to 1.4.
        /// </summary>
        private const float DISAPPEAR_RATE_H_MIN = 0.9f;// 横向消失的随机速率最小倍率
        private const float DISAPPEAR_RATE_H_MAX = 1.3f;// 横向消失的随机速率最大倍率
        private const float DISAPPEAR_RATE_V_MIN = 0.9f;// 纵向消失的随机速率最小倍率
        private const float DISAPPEAR_RATE_V_MAX = 1.4f;// 纵向消失的随机速率最大倍率
        private const int SAVEME_KEEP_TIME = 5000;

        /// <summary>
        /// The point (-1, -1) lies outside every 0-based row and column index of the 10 by 10 grid,
        /// so it can never match a real cell.
        /// </summary>
        private Point DIS_POINT = new Point(-1, -1);

        private int startPosX = 66;					// 宫格在画面上的起始X坐标
        private int startPosY = 280;				// 宫格在画面上的起始Y坐标

        private Vector2 vLevelNum = new Vector2(77, 12);   // 关卡显示页面的LEVEL在画面的位置
        private Vector2 vTarget = new Vector2(159, 20);   // 关卡显示页面的TARGET在画面的位置
        private Vector2 vTargetNum = new Vector2(240, 12);   // 过关分数在画面的位置
        private Vector2 vScore = new Vector2(12, 48);   // 分数在画面的位置
        private Vector2 vCoins = new Vector2(63, 658);   // 钻石币在画面的位置

        /// <summary>
        /// Starts at (0, 0), so no shake offset is applied until other code changes it.
        /// </summary>
        private Vector2 vShake = new Vector2(0,0);         // 画面抖动偏移量
        private Vector2 TapVec = Vector2.Zero;	// 画面点击位置
        private Rectangle TapRec;					// 画面点击区域

        private RoundySprite[,] jewels_;				// 画面上的宝石
        private RoundySprite[,] jewels_bk;
        private List<RoundySprite> disappearJewels; // 要消失的宝石
        /// <summary>
        /// Kept alongside the sprite grid, one flag for each cell position.
        /// </summary>
        private bool[,] jewelsCheck;				// 用于检测位置是否已经存在宝石

        private ContentManager contentManager; 		// 资源管理器
        private VariableBank variableBank;			// 各种游戏参数的管理器

        private TimeControl fallControl;							// 时间管理器，用于控制宝石的下落
        /// <summary>
        /// Created empty here, so items can be added without a null check. The other texture fields
        /// stay null until they are loaded.
        /// </summary>
        private List<Texture2D> electricPointTextures = new List<Texture2D>();
        /// <summary>
        /// 0.8 seconds, held as a TimeSpan.
        /// </summary>
        private TimeSpan LifeSpan = TimeSpan.FromSeconds(0.8);//动画播放时间

        private SpriteFont font16;
        private SpriteFont fontRockoUltraFLF16;
        private SpriteFont font20;
        private SpriteFont fontRockoUltraFLF20;
        private SpriteFont font25;
        private SpriteFont fontRockoUltraFLF25;
        private SpriteFont font25S;
        private SpriteFont font30;
        private SpriteFont fontRockoUltraFLF30;
        private SpriteFont font35;
        private SpriteFont font55;
        private SpriteFont font68;

        private int levelScore;     // 当前画面上已获得的分数
        private bool isContinue;    // 游戏已进入下一关但是金币不足，结果是由SaveMe来进入下一关的
        private Layer ButtonLayer;  // 要显示的按钮所在层
        //SaveMe
        private LayerIndependent SaveMeLayer;	// SaveMe按钮所在层
        private Texture2D progressBk;			// 进度条背景
        private Texture2D progressFr;			// 进度条
        private Label coinsCostLblSave;			// SaveMe所需消费的钻石币金额
        private Label coinsLblSave;			    // 现在持有的钻石币数
        private Button SaveMeButton;			// SaveMe按钮
        private Button SkipButton;				// Skip按钮
        private Vector2 progressVec;            // 进度条位置
        private List<CoinSprite> csList;		// 用来表现出SaveMe后消费的钻石币飘出动画的对象列表

        //Undo
        private LayerIndependent UndoLayer;		// UndoMe按钮所在层
        private Button OkButton;				// Ok按钮
        private Button CancelButton;			// Cancel按钮
        private Label coinsCostLblUndo;			// Undo所需消费的钻石币数量
        private Label coinsLblUndo;				// 现在持有的钻石币数

        /// <summary>
        /// Only this list and the other list fields below that have initializers exist from
        /// construction. disappearJewels and findJewelsClickBk keep the default null until code
        /// assigns them.
        /// </summary>
        private List<RoundySprite> findJewelsClick 			// 找到的连接宝石的表现用list
            = new List<RoundySprite>();
        private List<RoundySprite> findJewelsClickBk;
        private List<RoundySprite> findJewelsAutoDetect		// 找到的无可消除宝石的表现用list
            = new List<RoundySprite>();
        /// <summary>
        /// With ROW at 10 and rows indexed from 0, the value 9 is ROW - 1, the last row index.
        /// </summary>
        private int generateRow = 9;								// 新生成的宝石的所在列为第几行
        private List<int> findJewelsColumn 					// 填充用
            = new List<int>();
        private List<List<RoundySprite>> findJewelsRowFalling	// 填充用
            = new List<List<RoundySprite>>();
        private List<int> findJewelsNow							// 填充用
            = new List<int>();
        private List<RoundySprite> disappearJewelsListInColumn 	// 填充用
            = new List<RoundySprite>();

        private SystemData.EffectList el;                  // 在爆炸点表示的动画

        //LevelFinsh皇冠动画
        private Texture2D coinStar;
        private Texture2D levelClearMark;

        //用于闪烁，d
        private Texture2D guang;

        private Texture2D starBig;
        private Texture2D starSmall;
        private Texture2D coinTexture;
        private Texture2D lightBg;
        private Texture2D maskBg;

        /// <summary>
        /// Starts false. isLight and isMyGodLight have no initializer and also start false by
        /// default.
        /// </summary>
        bool isTargetScoreHandle = false;
        bool isLight;
        bool isMyGodLight;

        //HD image
        private Texture2D nice;
        private Texture2D niceLight;
        private Texture2D perfect;
        private Texture2D perfectLight;
        private Texture2D lightMask;
        private MarkSprite[,] lightSprite;

        private Texture2D ohmygod;
        private Texture2D rondyElectricity;
        private Texture2D rondyElectricity2;

        private Texture2D impossible;
        private Texture2D impossibleLight;

        private Texture2D rondySurprise;

        private Texture2D excllent;
        private Texture2D excllentLight;

        private Texture2D rotate;
        private Texture2D kuan;

        private Texture2D undo;
        private Texture2D undoOff;
        private Button UndoButton;
        private int testStep;

        private Vector2 levelClearPos;

        private Vector2 starBigOrigin;
        private Vector2 starSmallOrigin;
        private Vector2 niceOrigin;
        private Vector2 perfectOrigin;
        private Vector2 rotateOrigin;
        private Vector2 ohmygodOrigin;
        private Vector2 impossibleOrigin;
        private Vector2 levelClearMarkOrigin;
        private Vector2 hdRotateOrigin;

        private List<CoinFallingSprite> coinFallingList;
        private List<CoinDisappearSprite> coinDisappearingList;

        private Texture2D hdScale;
        private Texture2D hdScroll;
        private Button SoundButton;
        private Button BompButton;

        /// <summary>
        /// Has no initializer, so it starts at 0.
        /// </summary>
        private int index;

        private Song _backgroundSong;

        private ElectricEffect[] electricEffectSpe;


        /// <summary>
        /// Sets only the screen name and a portrait-down orientation. Content, fonts and layers are
        /// not touched here.
        /// </summary>
        public GamePlayScreen()
        {
            this.Name = "GamePlayScreen";
            this.Orientation = DisplayOrientation.PortraitDown;

        }

        /// <summary>
        /// Calls the base Initialize first and only then sets MovedDetectionDisabled to true, so
        /// the flag has its final value once the base setup has finished.
        /// </summary>
        public override void Initialize ()
        {
            base.Initialize ();
            MovedDetectionDisabled = true;
        }
    }
}
