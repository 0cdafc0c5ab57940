/*
 * Shows a pop-up for one unlocked medal, chosen by the shared variableBank.achievementType, with
 * text in Chinese or English depending on PopStarGame.Current.Language. The constructor pauses the
 * shared game state, keeps the state it replaced in lastState, and plays a sound. LoadContent then
 * builds one layer holding a frame, a rotating light sprite, the medal image, a one- or two-line
 * title, a description and a close button, and it also writes the share caption into
 * variableBank.titleForShare. Closing through the close button or the back key restores lastState
 * unless the screen's Tag is "ToSaveMe", then exits with a 0.2-second AEScaleEffect. UnloadContent
 * releases every asset loaded through the screen's own ContentManager.
 */
namespace MelraRel.PopStar
{
    using MelraRel.Android.GameFramework;
    using MelraRel.Android.GameFramework.UI;
    using MelraRel.Android.GameFramework.UI.Control;
    using MelraRel.Android.GameFramework.XNA.Effects;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using System;
    using System.ComponentModel;

    /// <summary>
    /// The integer constants below are the values LoadContent compares against
    /// variableBank.achievementType, one switch case per constant, so a new achievement needs both
    /// a constant and a matching case.
    /// </summary>
    public class AchievementScreen : GameScreen
    {
        /// <summary>
        /// IDs run from 1 to 28 with no gaps. A value outside that range matches no case, so
        /// texture stays null and the medal setup after the switch throws when it reads
        /// texture.Width.
        /// </summary>
        public const int PASS_STAGE_1 = 1;
        public const int PASS_STAGE_10 = 2;
        public const int PASS_STAGE_30 = 3;
        public const int PASS_STAGE_50 = 4;
        public const int PASS_STAGE_60 = 5;
        public const int PASS_STAGE_80 = 6;
        public const int PASS_STAGE_100 = 7;
        public const int Excellent_500 = 8;
        public const int Perfect_100 = 9;
        public const int Impossible_50 = 10;
        public const int OhMyGod_10 = 11;
        public const int OhMyGod_200 = 12;
        public const int CLEAR_ALL_1 = 13;
        public const int CLEAR_ALL_500 = 14;
        public const int CLEAR_ALL_1000 = 15;
        public const int UNDO_1 = 16;
        public const int UNDO_100 = 17;
        public const int COST_1 = 18;
        public const int SAVEME_1 = 19;
        public const int SAVEME_100 = 20;
        public const int LEFT_1 = 21;
        public const int PASS_IN_ONE_MINUTE = 22;
        public const int PASS_IN_HALF_MINUTE = 23;
        public const int HAVE_10000_COIN = 24;
        public const int COMPLETE_100 = 25;
        public const int COST_TIME_36000 = 26;
        public const int COST_TIME_180000 = 27;
        public const int LEVEL_TOP_10 = 28;
        /// <summary>
        /// Created in LoadContent and emptied in UnloadContent, so every texture and font loaded
        /// through it belongs to this screen and must not be used after the screen unloads.
        /// </summary>
        private ContentManager contentManager;
        private Button buttonOk;
        /// <summary>
        /// The close button. Besides closing the screen, it is also passed to
        /// PrintScreenHelper.StartPrintScreen in buttonOk_Released.
        /// </summary>
        private Button buttonCancel;
        /// <summary>
        /// Game-wide state shared with other screens. This screen reads achievementType and
        /// lastState and writes state, lastState and titleForShare.
        /// </summary>
        private VariableBank variableBank;
        /// <summary>
        /// title1 and title2 hold an English title split over two lines. title2 is empty when the
        /// title fits on one line, and that empty value is what selects the single-label layout in
        /// LoadContent.
        /// </summary>
        private string title1;
        private string title2;
        /// <summary>
        /// Full title text, drawn as one label whenever the single-line layout is used.
        /// </summary>
        private string title = "";

        /// <summary>
        /// The game is paused as soon as the screen object is constructed, before LoadContent runs,
        /// so gameplay stops even while content is still loading.
        /// </summary>
        public AchievementScreen()
        {
            base.Name = "AchievementScreen";
            base.Orientation = DisplayOrientation.PortraitDown;
            variableBank = PopStarGame.Current.variableBank;
            // If the game is already paused, lastState is left as it was. Without this check, a
            // second pop-up would record Pause as lastState, and closing it would leave the game
            // paused instead of returning to the earlier state.
            if (variableBank.state != GameState.Pause)
            {
                variableBank.lastState = variableBank.state;
                variableBank.state = GameState.Pause;
            }
            // The sound plays once per constructed screen, so each achievement pop-up gets its own
            // cue.
            MelraRel.Android.GameFramework.AudioManager.Current.PlaySoundEffect("Achievement", false);
        }

        /// <summary>
        /// Builds the whole layout in one pass: choose fonts, run the per-achievement switch, place
        /// the medal, title and description, and add the close button. Only after that is the layer
        /// handed to the screen.
        /// </summary>
        protected override void LoadContent()
        {
            // The back key is wired here rather than in the constructor, so it is only hooked once
            // the screen is loading content.
            base.BackKeyPressed += new EventHandler<CancelEventArgs>(Screen_BackKeyPressed);
            // A private manager rooted at "Content", so Unload frees only this screen's assets.
            // The rotating-light texture below comes from base.Get with the "Game" group instead,
            // so it is not released here.
            contentManager = new ContentManager(PopStarGame.Current.Services, "Content");
            Layer layer = new Layer();
            layer.ZIndex = 1;
            // Fonts are chosen by language. For Chinese, both title fonts are the same Huakang35
            // asset, so switching titleFont to smallTitleFont only changes the look in English.
            SpriteFont font = contentManager.Load<SpriteFont>(PopStarGame.Current.Language == PopStarGame.Lan.ch ? @"Fonts\Huakang25" : @"Fonts\RockoUltraFLF20");
            SpriteFont largeTitleFont = contentManager.Load<SpriteFont>(PopStarGame.Current.Language == PopStarGame.Lan.ch ? @"Fonts\Huakang35" : @"Fonts\RockoUltraFLF35B");
            SpriteFont smallTitleFont = contentManager.Load<SpriteFont>(PopStarGame.Current.Language == PopStarGame.Lan.ch ? @"Fonts\Huakang35" : @"Fonts\RockoUltraFLF30B");
            // Frame background at (58,218), added before the light and the medal.
            Label element = new Label();
            element.Position = new Vector2(58f, 218f);
            element.Background = contentManager.Load<Texture2D>(@"Textures\Achievement\kuang");
            layer.AddChild(element);
            layer.AddChild(new LightRotateSprite(base.Get<Texture2D>("Game", "rotate")));
            // Defaults for the title and description fonts. Some cases switch titleFont to the
            // smaller font, and OhMyGod_200 replaces textFont for English.
            SpriteFont titleFont = largeTitleFont;
            SpriteFont textFont = font;
            string text = "";
            Texture2D texture = null;
            // Each case sets titleForShare, title, title1, title2, text and texture. titleForShare
            // is stored in variableBank so buttonOk_Released can read it later. The "\r\n"
            // sequences in text are explicit line breaks inside the description label.
            switch (variableBank.achievementType)
            {
                case PASS_STAGE_1:
                    variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "好棒啊！我获得了新手上路勋章！" : "Great!I’ve got Rookie Start medal!";
                    title = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "新手上路" : "Rookie Start";
                    title1 = title;
                    title2 = "";
                    text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "第一关通关" : "Pass the Level 1";
                    texture = contentManager.Load<Texture2D>(@"Textures\Achievement\achievement1");
                    break;

                case PASS_STAGE_10:
                    variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "好棒啊！我获得了菜鸟进阶勋章！" : "Great!I’ve got Noob Growing medal!";
                    title = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "菜鸟进阶" : "Noob Growing";
                    title1 = title;
                    title2 = "";
                    titleFont = smallTitleFont;
                    text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "第10关通关" : "Pass the Level 10";
                    texture = contentManager.Load<Texture2D>(@"Textures\Achievement\achievement2");
                    break;

                case PASS_STAGE_30:
                    variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "好棒啊！我获得了初窥门径勋章！" : "Great!I’ve got Hero Growing medal!";
                    titleFont = smallTitleFont;
                    title = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "初窥门径" : "Hero Growling";
                    title1 = title;
                    title2 = "";
                    text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "第30关通关" : "Pass the Level 30";
                    texture = contentManager.Load<Texture2D>(@"Textures\Achievement\achievement3");
                    break;

                case PASS_STAGE_50:
                    variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "好棒啊！我获得了欢迎归来勋章！" : "Great!I’ve got Welcome Back medal!";
                    title = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "欢迎归来" : "Welcome Back";
                    title1 = title;
                    title2 = "";
                    titleFont = smallTitleFont;
                    text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "拯救紫色朗迪" : "Save the \r\npurple Roundy";
                    texture = contentManager.Load<Texture2D>(@"Textures\Achievement\achievement4");
                    break;

                case PASS_STAGE_60:
                    variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "好棒啊！我获得了登堂入室勋章！" : "Great!I’ve got Reach the halo medal!";
                    title = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "登堂入室" : "Reach the halo";
                    title1 = title;
                    title2 = "";
                    titleFont = smallTitleFont;
                    text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "第60关通关" : "Pass the Level 60";
                    texture = contentManager.Load<Texture2D>(@"Textures\Achievement\achievement5");
                    break;

                case PASS_STAGE_80:
                    variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "好棒啊！我获得了个中高手勋章！" : "Great!I’ve got Brave Hero medal!";
                    title = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "个中高手" : "Brave Hero";
                    title1 = title;
                    title2 = "";
                    text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "第80关通关" : "Pass the Level 80";
                    texture = contentManager.Load<Texture2D>(@"Textures\Achievement\achievement6");
                    break;

                case PASS_STAGE_100:
                    variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "好棒啊！我获得了大团圆勋章！" : "Great!I’ve got Happy Reunion medal!";
                    title = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "大团圆" : "Happy Reunion";
                    title1 = title;
                    title2 = "";
                    text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "拯救白色朗迪" : "Save the white Roundy";
                    texture = contentManager.Load<Texture2D>(@"Textures\Achievement\achievement7");
                    break;

                case Excellent_500:
                    variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "我厉害吧！有谁想来挑战我吗？" : "Awesome!Who want to challenge me?";
                    title = "Excellent";
                    title1 = title;
                    title2 = "";
                    text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "获得500次\r\nExcellent" : "Get Excellent \r\n500 times";
                    texture = contentManager.Load<Texture2D>(@"Textures\Achievement\achievement8");
                    break;

                case Perfect_100:
                    variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "我厉害吧！有谁想来挑战我吗？" : "Awesome!Who want to challenge me?";
                    title = "Perfect";
                    title1 = title;
                    title2 = "";
                    text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "获得100次\r\nPerfect" : "Get Perfect \r\n100 times";
                    texture = contentManager.Load<Texture2D>(@"Textures\Achievement\achievement9");
                    break;

                case Impossible_50:
                    variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "我厉害吧！有谁想来挑战我吗？" : "Awesome!Who want to challenge me?";
                    title = "Impossible";
                    title1 = title;
                    title2 = "";
                    text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "获得50次\r\nImpossible" : "Get Impossible \r\n50 times";
                    texture = contentManager.Load<Texture2D>(@"Textures\Achievement\achievement10");
                    break;

                case OhMyGod_10:
                    variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "我厉害吧！有谁想来挑战我吗？" : "Awesome!Who want to challenge me?";
                    title = "Oh My God!";
                    title1 = title;
                    title2 = "";
                    text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "获得10次\r\nOh My God!" : "Get Oh My God! \r\n10 times";
                    texture = contentManager.Load<Texture2D>(@"Textures\Achievement\achievement11");
                    break;

                // title1 and title2 get English words whatever the language. In Chinese they are
                // never shown, because Chinese always takes the single-label branch that draws
                // title.
                case OhMyGod_200:
                    variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "我厉害吧！有谁想来挑战我吗？" : "Awesome!Who want to challenge me?";
                    titleFont = smallTitleFont;
                    title = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "神级般存在" : "Unbelievable Miracle";
                    title1 = "Unbelievable";
                    title2 = "Miracle";
                    text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "获得200次\r\nOh My God!" : "Get Oh My God! 200 times";
                    // Only English swaps in the separate RockoUltraFLF18 description font for this
                    // case. Chinese keeps the default font.
                    if (PopStarGame.Current.Language != PopStarGame.Lan.ch)
                    {
                        textFont = contentManager.Load<SpriteFont>(@"Fonts\RockoUltraFLF18");
                    }
                    texture = contentManager.Load<Texture2D>(@"Textures\Achievement\achievement12");
                    break;

                case CLEAR_ALL_1:
                    variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "好棒啊！我获得了清道夫勋章！" : "Great！I’ve got Sweeper medal?";
                    title = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "清道夫" : "Sweeper";
                    title1 = title;
                    title2 = "";
                    text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "获得1次全消" : "Get total clear once";
                    texture = contentManager.Load<Texture2D>(@"Textures\Achievement\achievement13");
                    break;

                // Two-line English title: title1 "Professional" and title2 "Sweeper" go to
                // separate labels, while the Chinese title shows as one line.
                case CLEAR_ALL_500:
                    variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "好棒啊！我获得了职业清道夫勋章！" : "Great！I’ve got Professional Sweeper medal?";
                    title = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "职业清道夫" : "Professional Sweeper";
                    titleFont = smallTitleFont;
                    title1 = "Professional";
                    title2 = "Sweeper";
                    text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "获得500次全消" : "Get total clear 500 times";
                    texture = contentManager.Load<Texture2D>(@"Textures\Achievement\achievement14");
                    break;

                case CLEAR_ALL_1000:
                    variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "好棒啊！我获得了超级清道夫勋章！" : "Great！I’ve got Super Sweeper medal?";
                    title = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "超级清道夫" : "Super Sweeper";
                    title1 = title;
                    title2 = "";
                    titleFont = smallTitleFont;
                    text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "获得1000次全消" : "Get total clear \r\n1000 times";
                    texture = contentManager.Load<Texture2D>(@"Textures\Achievement\achievement15");
                    break;

                case UNDO_1:
                    variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "太赞了！一起来比试吧！" : "Wow! Multiple opportunities! Want a try?";
                    title = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "我后悔了！" : "I Regret it!";
                    title1 = title;
                    title2 = "";
                    text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "使用1次Undo" : "Use an Undo";
                    texture = contentManager.Load<Texture2D>(@"Textures\Achievement\achievement16");
                    break;

                case UNDO_100:
                    variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "太赞了！一起来比试吧！" : "Wow! Multiple opportunities! Want a try?";
                    title = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "反复无常" : "Play Fast And Loose";
                    titleFont = smallTitleFont;
                    title1 = "Play Fast";
                    title2 = "And Loose";
                    text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "使用100次Undo" : "Use Undo 100 times";
                    texture = contentManager.Load<Texture2D>(@"Textures\Achievement\achievement17");
                    break;

                case COST_1:
                    variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "太赞了！一起来比试吧！" : "Wow! Multiple opportunities! Want a try?";
                    title = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "更多金币！" : "More Coins!";
                    title1 = title;
                    title2 = "";
                    text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "购买一次金币" : "Buy coins once";
                    texture = contentManager.Load<Texture2D>(@"Textures\Achievement\achievement18");
                    break;

                case SAVEME_1:
                    variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "太赞了！一起来比试吧！" : "Wow! Multiple opportunities! Want a try?";
                    title = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "重玩本关！" : "SAVE ME!";
                    title1 = title;
                    title2 = "";
                    text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "使用一次重玩本关" : "Use Save Me once";
                    texture = contentManager.Load<Texture2D>(@"Textures\Achievement\achievement19");
                    break;

                case SAVEME_100:
                    variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "太赞了！一起来比试吧！" : "Wow! Multiple opportunities! Want a try?";
                    title = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "复活专业户" : "Save Me Specialist";
                    titleFont = smallTitleFont;
                    title1 = "Save Me";
                    title2 = "Specialist";
                    text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "使用100次重玩本关" : "Use Save Me 100 times";
                    texture = contentManager.Load<Texture2D>(@"Textures\Achievement\achievement20");
                    break;

                case LEFT_1:
                    variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "我厉害吧！有谁想来挑战我吗？" : "Awesome!Who want to challenge me?";
                    titleFont = smallTitleFont;
                    title = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "就差一点" : "Just a Bit More";
                    title1 = title;
                    title2 = "";
                    text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "过关的时候，还剩下\r\n一个方块没有消除" : "1 block left when level up";
                    texture = contentManager.Load<Texture2D>(@"Textures\Achievement\achievement21");
                    break;

                case PASS_IN_ONE_MINUTE:
                    variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "我厉害吧！有谁想来挑战我吗？" : "Awesome!Who want to challenge me?";
                    title = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "眼疾手快" : "Quick Action";
                    title1 = title;
                    title2 = "";
                    text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "30秒内过关" : "Level up \r\nwithin 30 seconds";
                    texture = contentManager.Load<Texture2D>(@"Textures\Achievement\achievement22");
                    break;

                // title1 holds the whole phrase and title2 is empty, so this title is drawn by the
                // single-label branch in both languages.
                case PASS_IN_HALF_MINUTE:
                    variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "我厉害吧！有谁想来挑战我吗？" : "Awesome!Who want to challenge me?";
                    title = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "闪电过关" : "Lightning Action";
                    titleFont = smallTitleFont;
                    title1 = "Lightning Action";
                    title2 = "";
                    text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "10秒内过关" : "Level up \r\nwithin 10 seconds";
                    texture = contentManager.Load<Texture2D>(@"Textures\Achievement\achievement23");
                    break;

                case HAVE_10000_COIN:
                    variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "好棒啊！我获得了大富翁勋章！" : "Great!I’ve got Zillionaire medal！";
                    title = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "大富翁" : "Zillionaire";
                    title1 = title;
                    title2 = "";
                    text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "累计获得10000金币" : "Get 10000 coins \r\nin total";
                    texture = contentManager.Load<Texture2D>(@"Textures\Achievement\achievement24");
                    break;

                case COMPLETE_100:
                    variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "好棒啊！我获得了身经百战勋章！" : "Great!I’ve got Battle-scarred medal！";
                    title = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "身经百战" : "Battle-scarred";
                    title1 = title;
                    title2 = "";
                    text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "完成100局游戏" : "Complete 100 games";
                    texture = contentManager.Load<Texture2D>(@"Textures\Achievement\achievement25");
                    break;

                case COST_TIME_36000:
                    variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "好棒啊！我获得了忠实玩家勋章！" : "Great!I’ve got Faithful Player medal！";
                    title = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "忠实玩家" : "Faithful Player";
                    title1 = title;
                    title2 = "";
                    text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "累计游戏时间10小时" : "Game time \r\naccumulated 10 hours";
                    texture = contentManager.Load<Texture2D>(@"Textures\Achievement\achievement26");
                    break;

                case COST_TIME_180000:
                    variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "好棒啊！我获得了骨灰玩家勋章！" : "Great!I’ve got Super Player medal！";
                    title = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "骨灰玩家" : "Super Player";
                    title1 = title;
                    title2 = "";
                    text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "累计游戏时间50小时" : "Game time \r\naccumulated 50 hours";
                    texture = contentManager.Load<Texture2D>(@"Textures\Achievement\achievement27");
                    break;

                case LEVEL_TOP_10:
                    variableBank.titleForShare = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "我厉害吧！有谁想来挑战我吗？" : "Awesome!Who want to challenge me?";
                    title = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "名列前茅" : "Top 10%";
                    title1 = title;
                    title2 = "";
                    text = PopStarGame.Current.Language == PopStarGame.Lan.ch ? "最好成绩冲上历史排\r\n行榜前10%" : "Ranked the top 10% in \r\nleaderboard history";
                    texture = contentManager.Load<Texture2D>(@"Textures\Achievement\achievement28");
                    break;
            }
            // Origin is the texture's center, so the position (240,246) is where the medal's
            // center lands. For example, a 200x200 texture gets origin (100,100). The integer
            // division rounds down odd sizes, so a width of 201 gives 100.
            Label medal = new Label();
            medal.Position = new Vector2(240f, 246f);
            medal.Origin = new Vector2(texture.Width / 2, texture.Height / 2);
            medal.Background = texture;
            layer.AddChild(medal);
            // Extra vertical shift for the description. It stays 0 for a single-line title and
            // becomes 10 when two title lines are drawn.
            int textOffsetY = 0;
            // The single label is used for Chinese always, and for English only when title2 is
            // empty. Any other combination, including a language that is neither ch nor en, takes
            // the two-label branch.
            if ((PopStarGame.Current.Language == PopStarGame.Lan.ch) || ((PopStarGame.Current.Language == PopStarGame.Lan.en) && (title2 == "")))
            {
                Label titleLabel = new Label();
                // Width 335 starting at x=70 centers the text around x=237.5, close to the medal
                // center at x=240. All title and description labels use this same span.
                titleLabel.Position = new Vector2(70f, 345f);
                titleLabel.Width = 335;
                titleLabel.Alignment = AlignmentType.Center;
                titleLabel.Font = titleFont;
                titleLabel.Color = new Color(0xfc, 0xce, 2);
                titleLabel.Text = title;
                layer.AddChild(titleLabel);
            }
            else
            {
                // The two title lines sit at y=325 and y=365, 20 above and 20 below the
                // single-line position of 345, so the pair stays centered on the same spot.
                Label titleLine1Label = new Label();
                titleLine1Label.Position = new Vector2(70f, 325f);
                titleLine1Label.Width = 335;
                titleLine1Label.Alignment = AlignmentType.Center;
                titleLine1Label.Font = titleFont;
                titleLine1Label.Color = new Color(0xfc, 0xce, 2);
                titleLine1Label.Text = title1;
                layer.AddChild(titleLine1Label);
                Label titleLine2Label = new Label();
                titleLine2Label.Position = new Vector2(70f, 365f);
                titleLine2Label.Width = 335;
                titleLine2Label.Alignment = AlignmentType.Center;
                titleLine2Label.Font = titleFont;
                titleLine2Label.Color = new Color(0xfc, 0xce, 2);
                titleLine2Label.Text = title2;
                layer.AddChild(titleLine2Label);
                // Pushes the description from y=386 down to 396 so it clears the lower title line
                // at 365.
                textOffsetY = 10;
            }
            // Height is fixed at 100, so a description with several "\r\n" breaks has to fit in
            // that space.
            Label textLabel = new Label();
            textLabel.Position = new Vector2(70f, 386 + textOffsetY);
            textLabel.Alignment = AlignmentType.Center;
            textLabel.Width = 335;
            textLabel.Height = 100;
            textLabel.Font = textFont;
            textLabel.Color = Color.White;
            textLabel.Text = text;
            layer.AddChild(textLabel);

            // The close button is the only button added to the layer. Its Released handler
            // restores the game state and exits.
            buttonCancel = new Button();
            buttonCancel.Background = contentManager.Load<Texture2D>(@"Textures\Achievement\btn_close");
            buttonCancel.Position = new Vector2(368f, 205f);
            buttonCancel.Released += new EventHandler<TouchEventArgs>(buttonCancel_Released);
            layer.AddChild(buttonCancel);
            // The layer is added only after all its children are attached, and base.LoadContent
            // runs last.
            base.AddLayer(layer);
            base.LoadContent();
        }

        /// <summary>
        /// Unload releases everything loaded through contentManager, including the medal texture
        /// and fonts picked in the switch. The shared rotate texture is not among them.
        /// </summary>
        public override void UnloadContent()
        {
            contentManager.Unload();
            base.UnloadContent();
        }

        /// <summary>
        /// Sets Cancel on the touch args, then swaps in the pressed share texture. {0} formats the
        /// Language enum as its member name, so for ch the path is Textures\Shared\ch\btn_share_on.
        /// </summary>
        private void buttonOk_Pressed(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            MelraRel.Android.GameFramework.AudioManager.Current.PlaySoundEffect("button_click");
            buttonOk.Background = contentManager.Load<Texture2D>(string.Format(@"Textures\Shared\{0}\btn_share_on", PopStarGame.Current.Language));
        }

        /// <summary>
        /// Restores the normal share texture first, then passes the caption stored during
        /// LoadContent to PrintScreenHelper. It then starts the capture with this screen, the
        /// pressed button and the close button.
        /// </summary>
        private void buttonOk_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            buttonOk.Background = contentManager.Load<Texture2D>(string.Format(@"Textures\Shared\{0}\btn_share", PopStarGame.Current.Language));
            PrintScreenHelper.Current.setText(variableBank.titleForShare);
            PrintScreenHelper.Current.StartPrintScreen(this, sender as MelraRel.Android.GameFramework.UI.Control.Button, buttonCancel);
        }

        /// <summary>
        /// Convert.ToString turns a null Tag into an empty string, so an untagged screen still
        /// restores lastState. With Tag "ToSaveMe", state is left as Pause after the screen closes.
        /// </summary>
        private void buttonCancel_Released(object sender, TouchEventArgs e)
        {
            e.Cancel = true;
            if (Convert.ToString(base.Tag) != "ToSaveMe")
            {
                variableBank.state = variableBank.lastState;
            }
            // The exit effect runs for 0.2 seconds. Both close paths use the same effect and the
            // same state handling.
            base.ExitScreen(new AEScaleEffect(TimeSpan.FromSeconds(0.2), 0f));
        }

        /// <summary>
        /// Mirrors buttonCancel_Released. Setting Cancel on the CancelEventArgs marks the back
        /// press as handled by this screen before the same restore-and-exit steps run.
        /// </summary>
        private void Screen_BackKeyPressed(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            if (Convert.ToString(base.Tag) != "ToSaveMe")
            {
                variableBank.state = variableBank.lastState;
            }
            base.ExitScreen(new AEScaleEffect(TimeSpan.FromSeconds(0.2), 0f));
        }

        /// <summary>
        /// No per-frame logic of its own: every update is forwarded to GameScreen, which drives the
        /// layer and its children.
        /// </summary>
        public override void Update(TimeSpan elapsedTime, TimeSpan totalTime)
        {
            base.Update(elapsedTime, totalTime);
        }
    }
}
