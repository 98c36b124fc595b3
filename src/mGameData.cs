using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 全局游戏数据。带“存档”的字段由 DataManager 通过 PlayerPrefs 读写，其余是本局状态。
/// </summary>
public static class mGameData
{
    #region 本局状态
    /// <summary>
    /// 当前模式
    /// </summary>
    public static GameModel mGameModel = GameModel.UILevel;
    /// <summary>
    /// 是否在对战中（可以发射）
    /// </summary>
    public static bool OnBattle;
    /// <summary>
    /// 还在场上的小球数
    /// </summary>
    public static int BallNum;
    /// <summary>
    /// 小球落地点
    /// </summary>
    public static Vector2 dropPoint = new Vector2(0, -4);
    /// <summary>
    /// 本回合落地点是否还未确定（第一个落地的球来设置）
    /// </summary>
    public static bool hasDropPoint;
    /// <summary>
    /// 初始发射点标记
    /// </summary>
    public static Vector2 Origin = new Vector2(0, -4);
    /// <summary>
    /// 当前分数
    /// </summary>
    public static int CurrentScore;
    /// <summary>
    /// 本回合连击得分（每消一块加 10）
    /// </summary>
    public static int gainScore;
    /// <summary>
    /// 本关获得的星数
    /// </summary>
    public static int successStars;
    /// <summary>
    /// 当前关卡（从 1 开始）
    /// </summary>
    public static int currentLevel;
    /// <summary>
    /// 一、二、三星分数线
    /// </summary>
    public static int oneStar;
    public static int twoStar;
    public static int threeStar;
    /// <summary>
    /// 最后初始化的方块的分数
    /// </summary>
    public static int squareScore;
    /// <summary>
    /// 所有关卡的星数总和
    /// </summary>
    public static int TotalScore;
    #endregion

    #region 存档
    /// <summary>
    /// 宝石
    /// </summary>
    public static int CurrentGems;
    /// <summary>
    /// 道具数量："0"地震 "1"加球 "2"消一层 "3"闪电 "4"固定
    /// </summary>
    public static Dictionary<string, int> DBPropNums = new Dictionary<string, int>();
    /// <summary>
    /// 小球皮肤是否已解锁："0".."8"
    /// </summary>
    public static Dictionary<string, bool> DBBallPerfabs = new Dictionary<string, bool>();
    /// <summary>
    /// 正在使用的皮肤
    /// </summary>
    public static int CurrentBallPerfabs;
    /// <summary>
    /// 已签到天数（1..7 循环）
    /// </summary>
    public static int CurrentSignInTimes;
    /// <summary>
    /// 最后签到日期 yyyyMMdd
    /// </summary>
    public static string SignInTimer = string.Empty;
    /// <summary>
    /// 挑战模式奖励是否在冷却（24 小时）
    /// </summary>
    public static bool isAward;
    /// <summary>
    /// 挑战奖励开启的时间
    /// </summary>
    public static int OpenGiftTimeDay;
    public static int OpenGiftTimeHour;
    public static int OpenGiftTimerMinute;
    public static int OpenGiftTimerSecond;
    #endregion

    #region 配置表
    /// <summary>
    /// 无限模式方块权重表："Loop_0"（空）.."Loop_12"，顺序与 LevelBuilder._tiles 对应
    /// </summary>
    public static Dictionary<string, LoopBattle> loopBattleDic = new Dictionary<string, LoopBattle>();
    /// <summary>
    /// 无限模式耐久权重："高耐久"、"普通耐久"
    /// </summary>
    public static Dictionary<string, int> loopDurabilityDic = new Dictionary<string, int>();
    #endregion
}
