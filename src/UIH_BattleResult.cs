/*
 * Shows the end-of-run result for H_Battle mode and pays out its reward. Start does nothing, so
 * ShowH_BattleGift must be called to find the widgets, show the final score, run
 * JudgeGiftTypeByScore and rebind the restart and close buttons. JudgeGiftTypeByScore picks a
 * reward tier by score only while no gift countdown is active. It adds gems and props, fills the
 * giftItems labels and reveals the matching slots after a scheduled delay; it also starts the
 * countdown that UIH_Battle keeps and sends an analytics event. Restart builds a fresh battle run,
 * while close returns to the main game.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// HBattle界面。
/// </summary>
public class UIH_BattleResult : BaseView
{
    /// <summary>
    /// 统计的分数。
    /// </summary>
    Text ResultScore;
    /// <summary>
    /// 重开按钮。
    /// </summary>
    Button restartButton;
    /// <summary>
    /// 退出HBattle界面按钮。
    /// </summary>
    Button closeButton;
    /// <summary>
    /// 所有的奖励。
    /// </summary>
    GameObject gifts;
    /// <summary>
    /// 显示的数字。
    /// </summary>
    public Text[] giftItems;
    /// <summary>
    /// 奖励的类型如果奖励钻石则显示钻石的图片，奖励道具则显示道具图标。
    /// </summary>
    public GameObject[] giftType;
    /// <summary>
    /// 类型为H_Battle时的奖励信息。
    /// </summary>
    H_BattleGift giftInfo;
    // Use this for initialization
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// 重新开始按钮点击。
    /// </summary>
    void OnRestartButtonClick()
    {
        // Score, gained score and stars are zeroed before the battle panel reopens, so the new run
        // starts from nothing.
        SoundManager.Instance.PlaySoundAudio("Click");
        PanelManager.instance.uIH_Battle.ReSetScore();
        mGameData.CurrentScore = 0;
        mGameData.gainScore = 0;
        mGameData.successStars = 0;
        mGameData.OnBattle = false;
        GameController._instance.mapRoot.DesPreview();
        GameController._instance.pm.CloseCurrentPanel();//关闭当前UIH_BattleResult界面。
        GameController._instance.pm.CloseCurrentPanel();//关闭当前的HBattle界面
        GameController._instance.OpenUIH_Battle(); //重新从最开始的地方重新生成
        // Must run before any ShowStarScroll call, because it assigns the battle HUD's score
        // slider.
        PanelManager.instance.uIH_Battle.ShowH_BattleGift();
        GameController._instance.mapRoot.GoLevelHome();
        PanelManager.instance.uIH_Battle.ShowPreview();
        PanelManager.instance.uiMain.ShowH_Ball();
        GameController._instance.mapRoot.ShowDiamond();
        // The ball-count label is shown at the drop point with the gun's current ball number.
        PanelManager.instance.uIH_Battle.ShowBallCount(mGameData.dropPoint,GameController._instance.mapRoot.shootGun.ballNum,true); //重新打开按钮时的位置，球的数量
        mGameData.Origin = new Vector2(0f, -4f);
        GameController._instance.mapRoot.shootGun.isUpPress = false;
    }
    void OnCloseButtonClick()
    {
        // isBack is set here and cleared by UIH_Battle.ShowPreview.
        PanelManager.instance.uiSettlement.isBack = true;
        PanelManager.instance.uIH_Battle.ReSetScore();
        // Unlike restart, mGameData.CurrentScore is not zeroed here; only the score label is
        // cleared.
        GameController._instance.pm.CloseCurrentPanel();//关闭当前HBattle界面。
        GameController._instance.pm.CloseCurrentPanel();//关闭当前HBattleResult界面。
        GameController._instance.StartGame();//开始游戏。
        GameController._instance.mapRoot.GoLevelHome();
    }
    /// <summary>
    /// 显示奖励的类型。
    /// </summary>
    void ShowResultGiftType(int index)
    {
        // Shows only giftType[index]. An index with no matching entry, such as 5 when the array is
        // shorter, hides every icon.
        for (int i = 0; i < giftType.Length; i++)
        {
            if (index != i)
            {
                giftType[i].SetActive(false);

            }
            else
            {
                giftType[i].SetActive(true);
            }
        }
    }
    /// <summary>
    /// 显示中奖的值。
    /// </summary>
    void ShowGiftItem(int num1 = 20, int num2 = 20, int num3 = 20)
    {
        // Every type icon is hidden first. When this runs from the delayed callback, the icon
        // shown by ShowResultGiftType therefore stays up only for the delay.
        for (int j = 0; j < giftType.Length; j++)
        {
            giftType[j].SetActive(false);
        }
        // Shows the slots at up to three indices. An index at or past giftItems.Length matches
        // nothing, which is how the default 20 leaves an argument unused when the array has 20 or
        // fewer entries.
        for (int i = 0; i < giftItems.Length; i++)
        {
            if (i == num1 || i == num2 || i == num3)
            {
                giftItems[i].transform.parent.gameObject.SetActive(true);
            }
            else
            {
                giftItems[i].transform.parent.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// H_Battle的界面显示。
    /// </summary>
    public void ShowH_BattleGift()
    {
        ResultScore = transform.Find("Result/CurretScore").GetComponent<Text>();
        restartButton = transform.Find("Result/Button").GetComponent<Button>();
        closeButton = transform.Find("CloseButton").GetComponent<Button>();
        SoundManager.Instance.PlaySoundAudio("Win");
        mGameData.OnBattle = false;
        ResultScore.text = mGameData.CurrentScore.ToString();
        // The reward is judged after the score text is set and before the buttons are wired.
        JudgeGiftTypeByScore();
        // Listeners are cleared before adding, so repeated calls leave one handler per button.
        restartButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
        restartButton.onClick.AddListener(OnRestartButtonClick);
        closeButton.onClick.AddListener(OnCloseButtonClick);
    }
    /// <summary>
    /// 通过分数判断奖励的类型。
    /// </summary>
    void JudgeGiftTypeByScore()
    {
        // Tier rewards are paid only while no gift countdown is running; otherwise only the
        // diamonds picked up in the run are paid.
        if (mGameData.isAward == false)
        {
            giftInfo = DataManager.GetGiftInfo(1);//通过Id读取奖励信息;
            // Reaching gift 1's score starts the 24-hour countdown. isAward is set before
            // ShowOpenedGift so that it takes the opened branch, and then the current day, hour
            // and minute are stored for UIH_Battle.Update to count from. The tier chain below
            // still runs in this call.
            if (mGameData.CurrentScore >= giftInfo.score)
            {
                mGameData.isAward = true;
                PanelManager.instance.uIH_Battle.ShowTimeText();
                PanelManager.instance.uIH_Battle.ShowOpenedGift();
                mGameData.OpenGiftTimeHour = System.DateTime.Now.Hour;
                mGameData.OpenGiftTimerMinute = System.DateTime.Now.Minute;
                mGameData.OpenGiftTimeDay = System.DateTime.Now.Day;
            }
            // Tiers are checked from highest to lowest, so each score lands in exactly one. Each
            // tier pays rewardCount[0] plus diamondCount; for example, 50 plus 7 collected
            // diamonds gives 57 gems. Higher tiers also add props by rewardID. Slot labels are
            // filled now, while the slots appear after the scheduled 0.8 delay.
            if (mGameData.CurrentScore >= 18000)
            {
                giftInfo = DataManager.GetGiftInfo(5);
                mGameData.CurrentGems += giftInfo.rewardCount[0] + GameController._instance.mapRoot.diamondCount;
                DataManager.AddPropNum(giftInfo.rewardID[1], giftInfo.rewardCount[1]);
                DataManager.AddPropNum(giftInfo.rewardID[2], giftInfo.rewardCount[2]);
                ShowResultGiftType(4);
                GameController._instance.mLogicScheduler.Schedule(() => { ShowGiftItem(4, 10, 8); }, 0.8f, string.Empty);
                giftItems[4].text = (giftInfo.rewardCount[0] + GameController._instance.mapRoot.diamondCount).ToString();
                giftItems[10].text = giftInfo.rewardCount[1].ToString();
                giftItems[8].text = giftInfo.rewardCount[2].ToString();
            }
            else if (mGameData.CurrentScore >= 12000)
            {
                giftInfo = DataManager.GetGiftInfo(4);
                mGameData.CurrentGems += giftInfo.rewardCount[0] + GameController._instance.mapRoot.diamondCount;
                DataManager.AddPropNum(giftInfo.rewardID[1], giftInfo.rewardCount[1]);
                ShowResultGiftType(3);
                GameController._instance.mLogicScheduler.Schedule(() => { ShowGiftItem(3, 9, 20); }, 0.8f, string.Empty);
                giftItems[3].text = (giftInfo.rewardCount[0] + GameController._instance.mapRoot.diamondCount).ToString();
                giftItems[9].text = giftInfo.rewardCount[1].ToString();
            }
            else if (mGameData.CurrentScore >= 6000)
            {
                giftInfo = DataManager.GetGiftInfo(3);
                mGameData.CurrentGems += giftInfo.rewardCount[0] + GameController._instance.mapRoot.diamondCount;
                DataManager.AddPropNum(giftInfo.rewardID[1], giftInfo.rewardCount[1]);
                ShowResultGiftType(2);
                GameController._instance.mLogicScheduler.Schedule(() => { ShowGiftItem(2, 8, 20); }, 0.8f, string.Empty);
                giftItems[2].text = (giftInfo.rewardCount[0] + GameController._instance.mapRoot.diamondCount).ToString();
                giftItems[8].text = giftInfo.rewardCount[1].ToString();
            }
            else if (mGameData.CurrentScore >= 2000)
            {
                giftInfo = DataManager.GetGiftInfo(2);
                ShowResultGiftType(1);
                GameController._instance.mLogicScheduler.Schedule(() => { ShowGiftItem(1, 20, 20); }, 0.8f, string.Empty);
                mGameData.CurrentGems += giftInfo.rewardCount[0] + GameController._instance.mapRoot.diamondCount;
                giftItems[1].text = (giftInfo.rewardCount[0] + GameController._instance.mapRoot.diamondCount).ToString();
            }
            else if (mGameData.CurrentScore >= 800)
            {
                giftInfo = DataManager.GetGiftInfo(1);
                ShowResultGiftType(0);
                GameController._instance.mLogicScheduler.Schedule(() => { ShowGiftItem(0, 20, 20);},0.8f, string.Empty);
                mGameData.CurrentGems += giftInfo.rewardCount[0] + GameController._instance.mapRoot.diamondCount;
                giftItems[0].text = (giftInfo.rewardCount[0] + GameController._instance.mapRoot.diamondCount).ToString();
            }
            else if (GameController._instance.mapRoot.diamondCount > 0)
            {
                mGameData.CurrentGems += GameController._instance.mapRoot.diamondCount;
                ShowGiftItem(0, 20, 20);
                giftItems[0].text = GameController._instance.mapRoot.diamondCount.ToString();
            }
        }
        else
        {
            if (GameController._instance.mapRoot.diamondCount > 0)
            {
                mGameData.CurrentGems += GameController._instance.mapRoot.diamondCount;
                ShowGiftItem(0, 20, 20);
                giftItems[0].text = GameController._instance.mapRoot.diamondCount.ToString();
            }
            else
            {
                // With nothing to pay, every slot is hidden and type 5 is requested.
                ShowGiftItem(20, 20, 20);
                ShowResultGiftType(5);
            }

        }
        // The analytics thresholds differ from the reward tiers, and an event is sent on every
        // call, awarded or not; a score of 10000 sends the 8000 event.
        if(mGameData.CurrentScore >= 15000)
        {
            Umeng.Analytics.Event("100ball_15000");
        }
        else if(mGameData.CurrentScore >= 12000)
        {
            Umeng.Analytics.Event("100ball_12000");
        }
        else if(mGameData.CurrentScore >= 8000)
        {
            Umeng.Analytics.Event("100ball_8000");
        }
        else if (mGameData.CurrentScore >= 3000)
        {
            Umeng.Analytics.Event("100ball_3000");
        }
        else if (mGameData.CurrentScore >= 800)
        {
            Umeng.Analytics.Event("100ball_800");
        }
        else
        {
            Umeng.Analytics.Event("100ball_0");
        }
    }
}
