using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace MelraRel.PopStar
{
    /// <summary>
    /// 游戏常量与共享列表
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// 宫格边长: 480 像素宽的棋盘共 10 列
        /// </summary>
        public const int SIDE = 48;

        /// <summary>
        /// 开局宝石落下的重力加速度 (像素/秒²)
        /// </summary>
        public const float G = 1000f;

        /// <summary>
        /// 消除后宝石以 -800 的初速度弹起再落下的重力加速度 (像素/秒²)
        /// </summary>
        public const float G800 = 8000f;

        /// <summary>
        /// 剩余宝石奖励的满分: 剩 r 个时奖励 MAX_BONUS - 20 * min(r, 10)²
        /// </summary>
        public const int MAX_BONUS = 2000;

        /// <summary>
        /// 炸弹动画的时间 (毫秒), 之后宝石才被移走
        /// </summary>
        public const int BOMB_DELAY = 300;

        /// <summary>
        /// 龙卷风的中心: 棋盘的中心
        /// </summary>
        public static Vector2 ROTATE_CENTER = new Vector2(240, 384);

        /// <summary>
        /// 分数数字飞向的位置: 左上角的总分
        /// </summary>
        public static Vector2 scorePosition = new Vector2(60, 66);

        /// <summary>
        /// 上传关卡解法的服务器地址
        /// </summary>
        public static string URL = Environment.GetEnvironmentVariable("ROUNDYPOP_UPLOAD_URL") ?? "http://127.0.0.1:8731/gamesolutions/upload";

        /// <summary>
        /// 关卡地图上每一关的位置 (由 SplashScreen 填入)
        /// </summary>
        public static List<Vector2> ROUTE_POINTS = new List<Vector2>();

        /// <summary>
        /// 成就奖励的金币 (由 SplashScreen 填入)
        /// </summary>
        public static List<int> achievementCoins = new List<int>();

        /// <summary>
        /// 面板落下弹动的贝塞尔控制点 (由 PopStarGame 填入)
        /// </summary>
        public static List<Vector2> Vector2s = new List<Vector2>();

        /// <summary>
        /// Like Vector2s, these lists are static, so their contents carry over from one screen to
        /// the next unless they are cleared.
        /// </summary>
        public static List<Vector2> Vector2g = new List<Vector2>();

        public static List<Vector2> Vector2l = new List<Vector2>();

        /// <summary>
        /// Shared lists of live effects and sprites. Whatever is left in them outlives the screen
        /// that added it.
        /// </summary>
        public static List<ParticleSystem> psList = new List<ParticleSystem>();

        public static List<ScoreSprite> scoreSpriteList = new List<ScoreSprite>();

        public static List<ScoreTotalSprite> scoreTotalList = new List<ScoreTotalSprite>();

        public static List<BompCoinSprite> bompCoinList = new List<BompCoinSprite>();

        /// <summary>
        /// 刚从旧版本存档恢复
        /// </summary>
        public static bool isUpdatedNow;

        /// <summary>
        /// 正在显示广播横幅
        /// </summary>
        public static bool isRadio;

        /// <summary>
        /// Goes with isRadio. It stays empty until set.
        /// </summary>
        public static string radioAwardName = "";

        /// <summary>
        /// 横幅显示的剩余时间 (秒), 25 秒以下开始滚动
        /// </summary>
        public static float radioTime = 30;

        /// <summary>
        /// 横幅文字的左边界
        /// </summary>
        public static Vector2 hengfuPosition1 = new Vector2(50, 28);

        /// <summary>
        /// 横幅文字滚出后重新开始的位置: 右边界
        /// </summary>
        public static Vector2 hengfuPosition2 = new Vector2(430, 28);

        /// <summary>
        /// 打开着的金币不足画面
        /// </summary>
        public static CoinNotEnoughScreen ceScreen;
    }
}
