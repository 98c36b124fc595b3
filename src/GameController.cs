/*
 * Starts and ends the game. Awake records the static instance, finds the sibling components,
 * creates the logic scheduler and loads all data. Start opens the main view, Update ticks the
 * scheduler every frame, and quitting saves the player record. Each Open method passes one
 * PanelManager view to Open.
 */
using UnityEngine;

/// <summary>
/// 游戏入口：启动时读取存档和配置表，打开主界面；负责打开各个界面，驱动逻辑定时器，退出时存档。
/// 与 PanelManager、SoundManager、InputManager、Purchaser 挂在同一个物体上。
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController _instance;

    public MapRoot mapRoot;
    public PanelManager pm;
    public LogicScheduler mLogicScheduler;
    public Purchaser purchaser;

    void Awake()
    {
        _instance = this;
        pm = GetComponent<PanelManager>();
        purchaser = GetComponent<Purchaser>();
        mLogicScheduler = new LogicScheduler();
        // Data is loaded in Awake so that it is ready before Start opens the main view.
        DataManager.LoadGameData();
    }

    void Start()
    {
        StartGame();
    }

    void Update()
    {
        // 游戏时间：暂停（timeScale 为 0）时定时也停
        mLogicScheduler.Tick(Time.deltaTime);
    }

    void OnApplicationQuit()
    {
        DataManager.SavePlayerDataNormal();
    }

    /// <summary>
    /// 显示主界面（选关）
    /// </summary>
    public void StartGame()
    {
        pm.Open(pm.uiMain);
    }

    public void OpenUIBattle()
    {
        pm.Open(pm.uiBattle);
    }

    public void OpenUIH_Battle()
    {
        pm.Open(pm.uIH_Battle);
    }

    public void OpenUILoopBattle()
    {
        pm.Open(pm.uILoopBattle);
    }

    public void OpenUISettlement()
    {
        pm.Open(pm.uiSettlement);
    }

    public void OpenUISetting()
    {
        pm.Open(pm.uiSetting);
    }

    public void OpenUIShop()
    {
        pm.Open(pm.uIShopPanel);
    }

    public void OpenUIH_BattleResult()
    {
        pm.Open(pm.uIH_BattleResult);
    }

    public void OpenUILoopResult()
    {
        pm.Open(pm.uILoopResult);
    }

    /// <summary>
    /// 打开奖励提示：显示 itemNum 个奖励的图标和数量
    /// </summary>
    public void OpenUIAwardTip(int itemNum, Sprite[] sprites, int[] nums)
    {
        pm.Open(pm.uiAwardTip);
        // The view is opened first and its contents are filled afterwards.
        pm.uiAwardTip.initAwardTip(itemNum, sprites, nums);
    }
}
