/*
 * Holds the game's saved and configured data, all written into the static mGameData fields.
 * LoadGameData resets the session fields, reads the player's PlayerPrefs values and loads the two
 * JSON tables. SavePlayerDataNormal writes the same keys back, and every prop change saves the
 * whole record at once. Level stars are kept apart, under one key per level: SaveSuccessStars
 * writes the best result, and LoadLevelStarInfo reads the stars back into the level buttons, which
 * must first have been assigned to _LevelItems.
 */
using System;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

/// <summary>
/// 数据管理：玩家存档（PlayerPrefs）与配置表（Resources/Tables 下的 JSON）。
/// </summary>
public static class DataManager
{
    /// <summary>
    /// 主界面的关卡按钮，第 i 个是第 i + 1 关（由 UIMain 创建后赋值）
    /// </summary>
    public static List<levelItem> _LevelItems;

    /// <summary>
    /// 挑战模式奖励表：id 1..5，id 越大档位越高
    /// </summary>
    private static Dictionary<int, H_BattleGift> giftDic = new Dictionary<int, H_BattleGift>();

    #region 存档键
    private const string GemsKey = "Gems";
    private const string PropKey = "Prop_";            // Prop_0..Prop_4
    private const string SkinKey = "Skin_";            // Skin_0..Skin_8，1 为已解锁
    private const string CurrentSkinKey = "CurrentSkin";
    private const string LevelStarKey = "LevelStar_";  // LevelStar_1..，该关最好的星数
    private const string SignInTimesKey = "SignInTimes";
    private const string SignInTimerKey = "SignInTimer";
    private const string IsAwardKey = "IsAward";
    private const string GiftDayKey = "OpenGiftDay";
    private const string GiftHourKey = "OpenGiftHour";
    private const string GiftMinuteKey = "OpenGiftMinute";
    private const string GiftSecondKey = "OpenGiftSecond";
    #endregion

    /// <summary>
    /// 游戏启动时调用：本局状态归零，读取玩家存档和配置表
    /// </summary>
    public static void LoadGameData()
    {
        // The session starts on the level-select model, with no battle, ball count, score or stars
        // carried in.
        mGameData.mGameModel = GameModel.UILevel;
        mGameData.OnBattle = false;
        mGameData.BallNum = 0;
        mGameData.Origin = new Vector2(0, -4);
        mGameData.dropPoint = mGameData.Origin;
        mGameData.hasDropPoint = false;
        mGameData.CurrentScore = 0;
        mGameData.gainScore = 0;
        mGameData.successStars = 0;
        mGameData.currentLevel = 0;
        mGameData.oneStar = 0;
        mGameData.twoStar = 0;
        mGameData.threeStar = 0;
        mGameData.TotalScore = 0;

        LoadPlayerData();
        LoadLoopTable();
        LoadGiftTable();
    }

    /// <summary>
    /// 读取玩家存档。新玩家：没有宝石和道具，只拥有 0 号皮肤。
    /// </summary>
    static void LoadPlayerData()
    {
        mGameData.CurrentGems = PlayerPrefs.GetInt(GemsKey, 0);
        mGameData.DBPropNums = new Dictionary<string, int>();
        for (int i = 0; i < 5; i++)
        {
            // Prop counts are keyed by the strings "0".."4", the same strings SavePlayerDataNormal
            // appends to "Prop_".
            mGameData.DBPropNums[i.ToString()] = PlayerPrefs.GetInt(PropKey + i, 0);
        }
        mGameData.DBBallPerfabs = new Dictionary<string, bool>();
        for (int i = 0; i < 9; i++)
        {
            // Skin 0 defaults to 1 and all others to 0, so a new player owns one skin; only a
            // stored value of exactly 1 counts as unlocked.
            mGameData.DBBallPerfabs[i.ToString()] = PlayerPrefs.GetInt(SkinKey + i, i == 0 ? 1 : 0) == 1;
        }
        mGameData.CurrentBallPerfabs = PlayerPrefs.GetInt(CurrentSkinKey, 0);
        mGameData.CurrentSignInTimes = PlayerPrefs.GetInt(SignInTimesKey, 0);
        mGameData.SignInTimer = PlayerPrefs.GetString(SignInTimerKey, string.Empty);
        mGameData.isAward = PlayerPrefs.GetInt(IsAwardKey, 0) == 1;
        mGameData.OpenGiftTimeDay = PlayerPrefs.GetInt(GiftDayKey, 0);
        mGameData.OpenGiftTimeHour = PlayerPrefs.GetInt(GiftHourKey, 0);
        mGameData.OpenGiftTimerMinute = PlayerPrefs.GetInt(GiftMinuteKey, 0);
        mGameData.OpenGiftTimerSecond = PlayerPrefs.GetInt(GiftSecondKey, 0);
    }

    /// <summary>
    /// 保存玩家存档（宝石、道具、皮肤、签到、挑战奖励状态）
    /// </summary>
    public static void SavePlayerDataNormal()
    {
        PlayerPrefs.SetInt(GemsKey, mGameData.CurrentGems);
        // Save keys are rebuilt from the dictionary keys, so every entry the dictionaries hold is
        // written; key "3" becomes Prop_3.
        foreach (KeyValuePair<string, int> prop in mGameData.DBPropNums)
        {
            PlayerPrefs.SetInt(PropKey + prop.Key, prop.Value);
        }
        foreach (KeyValuePair<string, bool> skin in mGameData.DBBallPerfabs)
        {
            PlayerPrefs.SetInt(SkinKey + skin.Key, skin.Value ? 1 : 0);
        }
        PlayerPrefs.SetInt(CurrentSkinKey, mGameData.CurrentBallPerfabs);
        PlayerPrefs.SetInt(SignInTimesKey, mGameData.CurrentSignInTimes);
        PlayerPrefs.SetString(SignInTimerKey, mGameData.SignInTimer);
        PlayerPrefs.SetInt(IsAwardKey, mGameData.isAward ? 1 : 0);
        PlayerPrefs.SetInt(GiftDayKey, mGameData.OpenGiftTimeDay);
        PlayerPrefs.SetInt(GiftHourKey, mGameData.OpenGiftTimeHour);
        PlayerPrefs.SetInt(GiftMinuteKey, mGameData.OpenGiftTimerMinute);
        PlayerPrefs.SetInt(GiftSecondKey, mGameData.OpenGiftTimerSecond);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 按存档的星数刷新关卡按钮：显示星星，count 为该关最好的星数；
    /// 第一关和上一关有星的关卡解锁；TotalScore 为星数总和。
    /// </summary>
    public static void LoadLevelStarInfo()
    {
        int total = 0;
        int lastStars = 0;
        for (int i = 0; i < _LevelItems.Count; i++)
        {
            // Button i is level i + 1 and reads LevelStar_(i + 1).
            int stars = PlayerPrefs.GetInt(LevelStarKey + (i + 1), 0);
            _LevelItems[i].OnInit(stars);
            _LevelItems[i].count = stars;
            // Stars [3, 0, 2] unlock levels 1 and 2 but not level 3, because level 2 has no stars;
            // TotalScore becomes 5.
            if (i == 0 || lastStars > 0)
            {
                _LevelItems[i].OpenLock();
            }
            total += stars;
            lastStars = stars;
        }
        mGameData.TotalScore = total;
    }

    /// <summary>
    /// 保存当前关卡的星数（只保留最好成绩）
    /// </summary>
    public static void SaveSuccessStars()
    {
        string key = LevelStarKey + mGameData.currentLevel;
        // Only a better result is written: with 2 stored, a new 1 changes nothing and a new 3
        // replaces it.
        if (mGameData.successStars > PlayerPrefs.GetInt(key, 0))
        {
            PlayerPrefs.SetInt(key, mGameData.successStars);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// 增加道具（id 0..4）
    /// </summary>
    public static void AddPropNum(int id, int num)
    {
        // Only ids 0..4 exist in the dictionary, so any other id throws KeyNotFoundException; each
        // call also saves the whole player record.
        mGameData.DBPropNums[id.ToString()] += num;
        SavePlayerDataNormal();
    }

    /// <summary>
    /// 使用道具（id 0..4），扣除 num 个
    /// </summary>
    public static void CaculatingPropNum(int id, int num)
    {
        // As with AddPropNum, an id outside 0..4 throws, and each call saves the whole record.
        mGameData.DBPropNums[id.ToString()] -= num;
        SavePlayerDataNormal();
    }

    /// <summary>
    /// 挑战模式奖励信息：rewardCount[0] 为宝石数，其后 rewardID[i] / rewardCount[i] 为道具 id 与数量
    /// </summary>
    public static H_BattleGift GetGiftInfo(int id)
    {
        // An id missing from the table throws KeyNotFoundException.
        return giftDic[id];
    }

    /// <summary>
    /// 无限模式权重表：Tables/LoopBattle.json {"Loop":[{"ID","weight"}...], "Durability":{"高耐久":n,"普通耐久":n}}
    /// </summary>
    static void LoadLoopTable()
    {
        // The table is read from a Resources TextAsset, and the casts expect the shape given in
        // the summary: Loop as an array and Durability as an object.
        JsonObject table = SimpleJson.SimpleJson.DeserializeObject(Resources.Load<TextAsset>("Tables/LoopBattle").text) as JsonObject;
        mGameData.loopBattleDic = new Dictionary<string, LoopBattle>();
        List<object> loops = table["Loop"] as List<object>;
        for (int i = 0; i < loops.Count; i++)
        {
            JsonObject item = loops[i] as JsonObject;
            LoopBattle loop = new LoopBattle();
            loop.ID = item.GetString("ID");
            loop.weight = ToInt(item["weight"]);
            // Entries are keyed by their position in the array, not by their ID: the first becomes
            // "Loop_0" and the second "Loop_1".
            mGameData.loopBattleDic["Loop_" + i] = loop;
        }
        mGameData.loopDurabilityDic = new Dictionary<string, int>();
        foreach (KeyValuePair<string, object> pair in table["Durability"] as JsonObject)
        {
            // Durability keys are copied exactly as they appear in the JSON.
            mGameData.loopDurabilityDic[pair.Key] = ToInt(pair.Value);
        }
    }

    /// <summary>
    /// 挑战奖励表：Tables/BattleGift.json [{"id","score","rewardID":[..],"rewardCount":[..]}...]
    /// </summary>
    static void LoadGiftTable()
    {
        List<object> gifts = SimpleJson.SimpleJson.DeserializeObject(Resources.Load<TextAsset>("Tables/BattleGift").text) as List<object>;
        // A fresh dictionary replaces the old one, and a later entry with a repeated id overwrites
        // the earlier one.
        giftDic = new Dictionary<int, H_BattleGift>();
        foreach (object o in gifts)
        {
            JsonObject item = o as JsonObject;
            H_BattleGift gift = new H_BattleGift();
            gift.id = ToInt(item["id"]);
            gift.score = ToInt(item["score"]);
            List<object> ids = item["rewardID"] as List<object>;
            List<object> counts = item["rewardCount"] as List<object>;
            // ids and counts are paired by index, so rewardCount needs at least as many entries as
            // rewardID.
            for (int i = 0; i < ids.Count; i++)
            {
                gift.rewardID[i] = ToInt(ids[i]);
                gift.rewardCount[i] = ToInt(counts[i]);
            }
            giftDic[gift.id] = gift;
        }
    }

    static int ToInt(object value)
    {
        // Convert.ToInt32 accepts whichever boxed number the parser returns; a fractional value is
        // rounded to the nearest integer, with halves going to the even one.
        return Convert.ToInt32(value);
    }
}
