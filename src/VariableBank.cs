/*
 * Stores the game's saved state as one serializable object. It covers mode and state, level
 * progress, score and coin counters, undo and bomb counts, sound switches, achievement flags, 100
 * per-level upload flags, and the frame counters, scales and alphas used while effects play. Every
 * field and property is marked DataMember, whether it is a plain field or an auto-property, so all
 * of them are written and read back. The class has no methods besides its constructor, which sets
 * defaults for a new object. Callers read and write its members directly.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MelraRel.Android.GameFramework;
namespace MelraRel.PopStar
{
	/// <summary>
	/// Members are matched by name when serialized, so renaming one changes its stored name. Saved
	/// data written under the old name is then ignored, and that member is left at its default on
	/// load.
	/// </summary>
	[DataContract]
	public class VariableBank
	{
		/// <summary>
		/// The property shares its name with its enum type. Inside this class, GameMode can mean
		/// either one, and C# resolves it by context.
		/// </summary>
		[DataMember]
		public GameMode GameMode {get;set;}
		[DataMember]
		public int showingLightIndex;
		[DataMember]
		public GameState state{get;set;}
		[DataMember]
		public GameState lastState{get;set;}
		[DataMember]
		public int level{get;set;}
		[DataMember]
		public int maxLevel{get;set;}
		[DataMember]
		public int score{get;set;}
		[DataMember]
		public int moveColumnCount{get;set;}
		[DataMember]
		public int undoTimes {get;set;}
		[DataMember]
		public int undoTimesLevel{get;set;}
		[DataMember]
		public int undoTimesSave{ get; set; }
		[DataMember]
		public int undoTimesSaveLevel{ get; set; }
		[DataMember]
		public int coins{ get; set; }
		[DataMember]
		public int historyCoins{ get; set; }
		[DataMember]
		public int gameoverCount{ get; set; }

		[DataMember]
		public int coinsBuyPopedCnt{ get; set; }
		[DataMember]
		public int coinsBuyClickedCnt{ get; set; }
		[DataMember]
		public int coinsBuySucceedCnt{ get; set; }
		/// <summary>
		/// These switches are plain fields, not properties, but they serialize the same way. The
		/// constructor turns on sounds, music, vibrate and effect, and leaves IsWaSound at false.
		/// </summary>
		[DataMember]
		public bool IsPlaySounds;
		[DataMember]
		public bool IsPlayMusic;
		[DataMember]
		public bool IsPlayVibrate;
		[DataMember]
		public bool IsPlayEffect;
		[DataMember]
		public bool IsWaSound;
		[DataMember]
		public bool isBomb{get;set;}
		/// <summary>
		/// The initializer of 100 runs only when the object is created with new. A data-contract
		/// serializer builds objects without running constructors or field initializers, so a
		/// restored object takes this value from the stream, or 0 if the stream lacks it.
		/// </summary>
		[DataMember]
		public int tmpCount = 100;
		[DataMember]
		public int bombTimes{get;set;}
		[DataMember]
		public int bompTimesLevel{get;set;}
		/// <summary>
		/// Nothing here allocates this list, and scoreSteps and clickSteps below are the same. All
		/// three are null on a new object until something assigns them, unlike newRoundyList, which
		/// the constructor creates.
		/// </summary>
		[DataMember]
		public List<int> coinsSteps{get;set;}
		[DataMember]
		public int coinsAdded {get;set;}
		[DataMember]
		public int scoreWillAdd{get;set;}
		[DataMember]
		public int scoreLevel{get;set;}
		[DataMember]
		public List<int> scoreSteps{get;set;}
		[DataMember]
		public List<Point> clickSteps{get;set;}
		[DataMember]
		public bool IsHandledClear;

		[DataMember]
		public int steps{get;set;}
		[DataMember]
		public int bonus{get;set;}
		[DataMember]
		public int bonusWillMinus{get;set;}
		[DataMember]
		public int bestPop{get;set;}
		[DataMember]
		public bool isDataUploaded{get;set;}
		[DataMember]
		public int highestScore{get;set;}
		[DataMember]
		public EffectType effectType{get;set;}

		/// <summary>
		/// PlayerName, titleForShare, screenShare and userLoginType start as null on a new object,
		/// because the constructor sets none of them.
		/// </summary>
		[DataMember]
		public string PlayerName{get;set;}
		[DataMember]
		public int levelPassTime{get;set;}
		[DataMember]
		public int gameKeepTime{get;set;}
		[DataMember]
		public int gameKeepTimeLevelClear{get;set;}
		/// <summary>
		/// These are 100 separate flags, numbered 1 to 100 in their names, rather than an array.
		/// Each is stored under its own member name. Changing the count therefore means adding or
		/// removing named members, not resizing a collection.
		/// </summary>
		[DataMember]
		public bool blnLevel1Uploaded{get;set;}
		[DataMember]
		public bool blnLevel2Uploaded{get;set;}
		[DataMember]
		public bool blnLevel3Uploaded{get;set;}
		[DataMember]
		public bool blnLevel4Uploaded{get;set;}
		[DataMember]
		public bool blnLevel5Uploaded{get;set;}
		[DataMember]
		public bool blnLevel6Uploaded{get;set;}
		[DataMember]
		public bool blnLevel7Uploaded{get;set;}
		[DataMember]
		public bool blnLevel8Uploaded{get;set;}
		[DataMember]
		public bool blnLevel9Uploaded{get;set;}
		[DataMember]
		public bool blnLevel10Uploaded{get;set;}
		[DataMember]
		public bool blnLevel11Uploaded{get;set;}
		[DataMember]
		public bool blnLevel12Uploaded{get;set;}
		[DataMember]
		public bool blnLevel13Uploaded{get;set;}
		[DataMember]
		public bool blnLevel14Uploaded{get;set;}
		[DataMember]
		public bool blnLevel15Uploaded{get;set;}
		[DataMember]
		public bool blnLevel16Uploaded{get;set;}
		[DataMember]
		public bool blnLevel17Uploaded{get;set;}
		[DataMember]
		public bool blnLevel18Uploaded{get;set;}
		[DataMember]
		public bool blnLevel19Uploaded{get;set;}
		[DataMember]
		public bool blnLevel20Uploaded{get;set;}
		[DataMember]
		public bool blnLevel21Uploaded{get;set;}
		[DataMember]
		public bool blnLevel22Uploaded{get;set;}
		[DataMember]
		public bool blnLevel23Uploaded{get;set;}
		[DataMember]
		public bool blnLevel24Uploaded{get;set;}
		[DataMember]
		public bool blnLevel25Uploaded{get;set;}
		[DataMember]
		public bool blnLevel26Uploaded{get;set;}
		[DataMember]
		public bool blnLevel27Uploaded{get;set;}
		[DataMember]
		public bool blnLevel28Uploaded{get;set;}
		[DataMember]
		public bool blnLevel29Uploaded{get;set;}
		[DataMember]
		public bool blnLevel30Uploaded{get;set;}
		[DataMember]
		public bool blnLevel31Uploaded{get;set;}
		[DataMember]
		public bool blnLevel32Uploaded{get;set;}
		[DataMember]
		public bool blnLevel33Uploaded{get;set;}
		[DataMember]
		public bool blnLevel34Uploaded{get;set;}
		[DataMember]
		public bool blnLevel35Uploaded{get;set;}
		[DataMember]
		public bool blnLevel36Uploaded{get;set;}
		[DataMember]
		public bool blnLevel37Uploaded{get;set;}
		[DataMember]
		public bool blnLevel38Uploaded{get;set;}
		[DataMember]
		public bool blnLevel39Uploaded{get;set;}
		[DataMember]
		public bool blnLevel40Uploaded{get;set;}
		[DataMember]
		public bool blnLevel41Uploaded{get;set;}
		[DataMember]
		public bool blnLevel42Uploaded{get;set;}
		[DataMember]
		public bool blnLevel43Uploaded{get;set;}
		[DataMember]
		public bool blnLevel44Uploaded{get;set;}
		[DataMember]
		public bool blnLevel45Uploaded{get;set;}
		[DataMember]
		public bool blnLevel46Uploaded{get;set;}
		[DataMember]
		public bool blnLevel47Uploaded{get;set;}
		[DataMember]
		public bool blnLevel48Uploaded{get;set;}
		[DataMember]
		public bool blnLevel49Uploaded{get;set;}
		[DataMember]
		public bool blnLevel50Uploaded{get;set;}
		[DataMember]
		public bool blnLevel51Uploaded{get;set;}
		[DataMember]
		public bool blnLevel52Uploaded{get;set;}
		[DataMember]
		public bool blnLevel53Uploaded{get;set;}
		[DataMember]
		public bool blnLevel54Uploaded{get;set;}
		[DataMember]
		public bool blnLevel55Uploaded{get;set;}
		[DataMember]
		public bool blnLevel56Uploaded{get;set;}
		[DataMember]
		public bool blnLevel57Uploaded{get;set;}
		[DataMember]
		public bool blnLevel58Uploaded{get;set;}
		[DataMember]
		public bool blnLevel59Uploaded{get;set;}
		[DataMember]
		public bool blnLevel60Uploaded{get;set;}
		[DataMember]
		public bool blnLevel61Uploaded{get;set;}
		[DataMember]
		public bool blnLevel62Uploaded{get;set;}
		[DataMember]
		public bool blnLevel63Uploaded{get;set;}
		[DataMember]
		public bool blnLevel64Uploaded{get;set;}
		[DataMember]
		public bool blnLevel65Uploaded{get;set;}
		[DataMember]
		public bool blnLevel66Uploaded{get;set;}
		[DataMember]
		public bool blnLevel67Uploaded{get;set;}
		[DataMember]
		public bool blnLevel68Uploaded{get;set;}
		[DataMember]
		public bool blnLevel69Uploaded{get;set;}
		[DataMember]
		public bool blnLevel70Uploaded{get;set;}
		[DataMember]
		public bool blnLevel71Uploaded{get;set;}
		[DataMember]
		public bool blnLevel72Uploaded{get;set;}
		[DataMember]
		public bool blnLevel73Uploaded{get;set;}
		[DataMember]
		public bool blnLevel74Uploaded{get;set;}
		[DataMember]
		public bool blnLevel75Uploaded{get;set;}
		[DataMember]
		public bool blnLevel76Uploaded{get;set;}
		[DataMember]
		public bool blnLevel77Uploaded{get;set;}
		[DataMember]
		public bool blnLevel78Uploaded{get;set;}
		[DataMember]
		public bool blnLevel79Uploaded{get;set;}
		[DataMember]
		public bool blnLevel80Uploaded{get;set;}
		[DataMember]
		public bool blnLevel81Uploaded{get;set;}
		[DataMember]
		public bool blnLevel82Uploaded{get;set;}
		[DataMember]
		public bool blnLevel83Uploaded{get;set;}
		[DataMember]
		public bool blnLevel84Uploaded{get;set;}
		[DataMember]
		public bool blnLevel85Uploaded{get;set;}
		[DataMember]
		public bool blnLevel86Uploaded{get;set;}
		[DataMember]
		public bool blnLevel87Uploaded{get;set;}
		[DataMember]
		public bool blnLevel88Uploaded{get;set;}
		[DataMember]
		public bool blnLevel89Uploaded{get;set;}
		[DataMember]
		public bool blnLevel90Uploaded{get;set;}
		[DataMember]
		public bool blnLevel91Uploaded{get;set;}
		[DataMember]
		public bool blnLevel92Uploaded{get;set;}
		[DataMember]
		public bool blnLevel93Uploaded{get;set;}
		[DataMember]
		public bool blnLevel94Uploaded{get;set;}
		[DataMember]
		public bool blnLevel95Uploaded{get;set;}
		[DataMember]
		public bool blnLevel96Uploaded{get;set;}
		[DataMember]
		public bool blnLevel97Uploaded{get;set;}
		[DataMember]
		public bool blnLevel98Uploaded{get;set;}
		[DataMember]
		public bool blnLevel99Uploaded{get;set;}
		[DataMember]
		public bool blnLevel100Uploaded{get;set;}
		[DataMember]
		public bool isTargetCleared{get;set;}
		[DataMember]
		public bool isStepFirstLoaded;
		[DataMember]
		public string titleForShare;
		[DataMember]
		public string screenShare;
		[DataMember]
		public int targetClearedTime{get;set;}
		[DataMember]
		public bool IsSaveMeHandled;
		[DataMember]
		public bool IsSaveMeHandling;
		[DataMember]
		public bool IsCanceled;
		[DataMember]
		public bool gameDataSaved;
		/// <summary>
		/// This is a two-level jagged array whose elements are separate List&lt;Vector3&gt;
		/// objects. Neither the outer array, the inner arrays nor the lists are created here, so
		/// the whole member is null until assigned. Code that walks it has to allocate both array
		/// levels and each list first.
		/// </summary>
		[DataMember]
		public List<Vector3>[][] jewSteps;
		[DataMember]
		public int tmpColumn;
		[DataMember]
		public int roundyRemain;
		[DataMember]
		public int colorClear;
		[DataMember]
		public int bigWin;
		/// <summary>
		/// Vector2, Point and Vector3 members are XNA structs. When they are unset they hold zero
		/// components, not null.
		/// </summary>
		[DataMember]
		public Vector2 surprisePosition;
		[DataMember]
		public string userLoginType;

		[DataMember]
		public bool isStepPause{get;set;}
		[DataMember]
		public bool isFacebookNavigated{get;set;}
		[DataMember]
		public bool goToStore{get;set;}

		[DataMember]
		public bool hasGoToStoreDeactivated;
		[DataMember]
		public CoinNotEnoughScreen.ActionType at{get;set;}
		[DataMember]
		public bool failedBack{get;set;}
		/// <summary>
		/// The constructor allocates this list. A new object therefore starts with an empty list
		/// rather than null, which lets callers add to it without checking.
		/// </summary>
		[DataMember]
		public List<int> newRoundyList{get;set;}
		[DataMember]
		public Vector2 orginHintScore;
		[DataMember]
		public bool showHintScore;
		[DataMember]
		public int showHintScoreTime;
		[DataMember]
		public int showHintScoreFrame;
		[DataMember]
		public bool showDisppearScore;
		[DataMember]
		public int showDisppearScoreFrame;
		/// <summary>
		/// These float animation values, including scale1 to scale4, are not set in the
		/// constructor. They start at 0 on a new object, so anything drawn with a scale of 0 stays
		/// invisible until the value is assigned.
		/// </summary>
		[DataMember]
		public float fallingSpeed;
		[DataMember]
		public float holdTime;
		[DataMember]
		public bool isOnPosition;
		[DataMember]
		public float scale1;
		[DataMember]
		public float scale2;
		[DataMember]
		public float scale3;
		[DataMember]
		public float scale4;
		[DataMember]
		public int scoreWillAddFrame;
		[DataMember]
		public int coinWillAddFrame;
		[DataMember]
		public int scoreWillAddFrameNow;
		[DataMember]
		public int coinWillAddFrameNow;
		[DataMember]
		public int starFrame;
		[DataMember]
		public bool ohMyGodShare{get;set;}
		/// <summary>
		/// Two sets of tallies are kept: clearAllTimes, perfectTimes, excellentTimes,
		/// impossibleTimes and ohMyGodTimes, and matching counters with an All suffix. Each counter
		/// is a separate member, and nothing here keeps one set in step with the other.
		/// </summary>
		[DataMember]
		public int clearAllTimes{get;set;}
		[DataMember]
		public int niceTimes{get;set;}
		[DataMember]
		public int perfectTimes{get;set;}
		[DataMember]
		public int excellentTimes{get;set;}
		[DataMember]
		public int impossibleTimes{get;set;}
		[DataMember]
		public int ohMyGodTimes{get;set;}
		[DataMember]
		public int perfectTimesAll{get;set;}
		[DataMember]
		public int excellentTimesAll{get;set;}
		[DataMember]
		public int impossibleTimesAll{get;set;}
		[DataMember]
		public int ohMyGodTimesAll{get;set;}
		[DataMember]
		public int clearAllTimesAll{get;set;}
		[DataMember]
		public int undoTimesAll{get;set;}
		[DataMember]
		public int undoTimesSaveAll{get;set;}

		/// <summary>
		/// Only achi_have_10000_coin is an auto-property; the other achi_ flags are fields. All of
		/// them serialize alike and start as false.
		/// </summary>
		[DataMember]
		public bool achi_have_10000_coin{get; set;}
		[DataMember]
		public bool achi_pass_stage_1;
		[DataMember]
		public bool achi_pass_stage_10;
		[DataMember]
		public bool achi_pass_stage_30;
		[DataMember]
		public bool achi_pass_stage_50;
		[DataMember]
		public bool achi_pass_stage_60;
		[DataMember]
		public bool achi_pass_stage_80;
		[DataMember]
		public bool achi_pass_stage_100;
		[DataMember]
		public bool achi_excellent_500;
		[DataMember]
		public bool achi_perfect_100;
		[DataMember]
		public bool achi_impossible_50;
		[DataMember]
		public bool achi_ohmygod_10;
		[DataMember]
		public bool achi_ohmygod_200;
		[DataMember]
		public bool achi_clear_all_1;
		[DataMember]
		public bool achi_clear_all_500;
		[DataMember]
		public bool achi_clear_all_1000;
		[DataMember]
		public bool achi_undo_1;
		[DataMember]
		public bool achi_undo_100;
		[DataMember]
		public bool achi_cost_1;
		[DataMember]
		public bool achi_saveme_1;
		[DataMember]
		public bool achi_saveme_100;
		[DataMember]
		public bool achi_left_1;
		[DataMember]
		public bool achi_pass_in_one_minute;
		[DataMember]
		public bool achi_pass_in_half_minute;
		[DataMember]
		public bool achi_have_10000_minute;
		[DataMember]
		public bool achi_complete_100;
		[DataMember]
		public bool achi_cost_time_36000;
		[DataMember]
		public bool achi_cost_time_180000;
		[DataMember]
		public bool achi_level_top_10;

		[DataMember]
		public int effectKeepTime{get;set;}
		[DataMember]
		public int effectFrame{get;set;}
		[DataMember]
		public int levelClearFrame{get;set;}
		[DataMember]
		public int effectKeepTimeNow{get;set;}
		[DataMember]
		public float effectScale{get;set;}
		[DataMember]
		public float effectScale1{get;set;}
		[DataMember]
		public float effectScale2{get;set;}
		[DataMember]
		public float effectAlpha{get;set;}
		[DataMember]
		public float rotateAngle{get;set;}
		[DataMember]
		public float levelClearScale{get;set;}
		[DataMember]
		public bool isTonadoScaled{get;set;}
		[DataMember]
		public bool isNeddTonado{get;set;}

		/// <summary>
		/// The array has 28 slots, indexes 0 to 27, when created by new. A restored object instead
		/// receives whatever array was stored, including its stored length, or null if the stream
		/// lacks the member. Code indexing it should not assume 28 entries after a load.
		/// </summary>
		[DataMember]
		public bool[] achi_achievement_get = new bool[28];
		[DataMember]
		public int achievementType;

		[DataMember]
		public bool tonadoSoundStatus{get; set;}
		[DataMember]
		public int moneyEarn{ get; set; }           
		[DataMember]
		public int moneyCost{ get; set; }

		[DataMember]
		public bool isUndoing{ get; set; }
		[DataMember]
		public bool addScale{ get; set; }
		[DataMember]
		public float endScale{ get; set; }
		[DataMember]
		public int bonusShow{ get; set; }
		[DataMember]
		public float maskAlpha{ get; set; }

		/// <summary>
		/// The constructor runs only for objects created with new, not for ones rebuilt by a
		/// data-contract serializer. Any default set here, such as maxLevel = 1, is absent on a
		/// restored object unless the saved data carries it.
		/// </summary>
		public VariableBank()
		{
			bestPop = 0;
			// level starts at 0 while maxLevel below starts at 1, so the two values differ on a
			// new object.
			level = 0;
			// Only newRoundyList and listLevelStat get new collections in the constructor. The
			// other lists and arrays are either left null or set by a field initializer.
			newRoundyList = new List<int>();
			effectType = EffectType.None;
			IsPlayVibrate = true;
			IsPlaySounds = true;
			IsPlayMusic = true;
			IsPlayEffect = true;
			isTonadoScaled = false;
			isNeddTonado = false;
			addScale = true;
			// endScale starts at 1.4 and maskAlpha at 1.0. On a restored object whose stream lacks
			// them, both would read 0 instead.
			endScale = 1.4f;
			bonusShow = 0;
			maskAlpha = 1.0f;
			maxLevel = 1;
			// The array gets 100 zeroed entries, indexes 0 to 99. Because it is assigned in the
			// constructor, a restored object gets the stored array, or null if it was never saved.
			listLevelStat = new int[100];
			// percent10Level starts at -1 on a new object. A restored object missing this member
			// would read 0 instead, so the two cases cannot be told apart by a check against 0.
			percent10Level = -1;
		}
		/// <summary>
		/// These two members are declared after the constructor but are serialized exactly like the
		/// ones above it. Where a member sits in the source has no effect on whether it is stored.
		/// </summary>
		[DataMember]
		public int[] listLevelStat;
		[DataMember]
		public int percent10Level;
	}
}
