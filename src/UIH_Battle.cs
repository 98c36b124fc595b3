/*
 * Drives the in-battle HUD for H_Battle mode. Start caches widgets by hierarchy path and wires the
 * button listeners. Each frame, Update checks the score-based gift trigger and, while
 * mGameData.isAward is set, turns the stored gift-open clock fields into an HH:MM:SS countdown in
 * timeText. Other screens set up a run through the public Show methods: ShowH_BattleGift must run
 * before ShowStarScroll because it assigns the score slider, and ShowPreview shows a preview
 * panel, then enables battle in a scheduled callback. The five prop buttons share one rule: spend
 * a stocked item, otherwise pay gems, otherwise open the shop.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
/// <summary>
/// H_Battle界面。
/// </summary>
public class UIH_Battle : BaseView
{
    /// <summary>
    /// 在地图上方的球的数量。
    /// </summary>
    Text ballCountText;
    /// <summary>
    /// 道具面板按钮。
    /// </summary>
    Button propButton;
    /// <summary>
    /// 暂停按钮。
    /// </summary>
    Button stopButton;
    /// <summary>
    /// 退出道具面板按钮。
    /// </summary>
    Button propClseButton;
    /// <summary>
    /// 拖拽球按钮。
    /// </summary>
    Button collectBallButton;
    /// <summary>
    /// 地震按钮。
    /// </summary>
    Button earthquakeButton;
    /// <summary>
    /// 增加小弹球的按钮。
    /// </summary>
    Button addBallButton;
    /// <summary>
    /// 清除按钮。
    /// </summary>
    Button destroyButton;
    /// <summary>
    /// 闪电按钮。
    /// </summary>
    Button flashButton;
    /// <summary>
    /// 固定装置按钮。
    /// </summary>
    Button fixationButton;
    /// <summary>
    /// 左右控制滑块。
    /// </summary>
    [HideInInspector] public Slider scrollButton;
    /// <summary>
    /// 关卡的分数。
    /// </summary>
    Slider battleScoreSlider;
    /// <summary>
    /// 分数钻石的标致。
    /// </summary>
    Image earthquakeImage;
    /// <summary>
    /// Diamond icons for the five prop buttons. Each is shown, with a gem price in the matching
    /// Count text, when that prop's stock is zero, and hidden when a stocked count is shown.
    /// </summary>
    Image addBallImage;
    Image destroyImage;
    Image flashImage;
    Image fixationImage;
    /// <summary>
    /// H_Ball的供应量。
    /// </summary>
    Image propHBallImage;
    /// <summary>
    /// 当前分数。
    /// </summary>
    Text currentScore;
    /// <summary>
    /// 地震的数量。
    /// </summary>
    Text earthquakeText;
    /// <summary>
    /// 增加小的弹球。
    /// </summary>
    Text addBallText;
    /// <summary>
    /// 清除的数量。
    /// </summary>
    Text destroyText;
    /// <summary>
    /// 闪电的数量。
    /// </summary>
    Text flashText;
    /// <summary>
    /// 冻结的数量。
    /// </summary>
    Text fixationText;
    /// <summary>
    /// 时间。
    /// </summary>
    public Text timeText;
    /// <summary>
    /// 道具面板。
    /// </summary>
    GameObject propPanel;
    /// <summary>
    /// 预览面板。
    /// </summary>
    GameObject previewPanel;
    /// <summary>
    /// 方块控制的游戏物体。
    /// </summary>
    GameObject movngCtrl;
    /// <summary>
    /// Bar holding the collect-ball button; ShowBottmBar swaps it with bottomProp.
    /// </summary>
    GameObject dropDown;
    /// <summary>
    /// 道具栏选项的游戏物体。
    /// </summary>
    GameObject bottomProp;
    /// <summary>
    /// 奖励礼物。
    /// </summary>
    public Image gifts;
    /// <summary>
    /// 预览界面的球。
    /// </summary>
    GameObject h_BallPreview;
    /// <summary>
    /// 已经开启的奖励礼包。
    /// </summary>
    Sprite H_BallOpenedGift;
    /// <summary>
    /// 原始纹理。
    /// </summary>
    Sprite originSprite;
    /// <summary>
    /// 是否是第一关。
    /// </summary>
    public bool isFirst = false;
    /// <summary>
    /// 控制奖励礼物开启的时间。
    /// </summary>
    float Timer;
    int minute;
    int hour;
    /// <summary>
    /// Countdown fields shown in timeText; while isAward is set, Update recomputes both every frame
    /// from DateTime.Now and the stored open time.
    /// </summary>
    int remainMinute;
    int remainHour;
    /// <summary>
    /// gifts and timeText are public and not looked up here, so they must be assigned before Start,
    /// because ShowOpenedGift below uses both.
    /// </summary>
    void Start()
    {
        // Each lookup uses a fixed hierarchy path; if a child is renamed, Find returns null and
        // the GetComponent call throws.
        propButton = transform.Find("TopPlane/BG/prop").GetComponent<Button>();
        stopButton = transform.Find("TopPlane/BG/Stop").GetComponent<Button>();
        propPanel = transform.Find("PropInfor").gameObject;
        propHBallImage = propPanel.transform.Find("BG/Content/H_BallImage").GetComponent<Image>();
        propClseButton = transform.Find("PropInfor/Close").GetComponent<Button>();
        currentScore = transform.Find("TopPlane/BG/TitleScore").GetComponent<Text>();
        movngCtrl = transform.Find("BottomPlane/BG/MovngCtrl").gameObject;
        dropDown = transform.Find("BottomPlane/BG/DropDown").gameObject;
        bottomProp = transform.Find("BottomPlane/BG/BottomProp").gameObject;
        earthquakeText = bottomProp.transform.Find("Prop/Earthquake/Count").GetComponent<Text>();
        addBallText = bottomProp.transform.Find("Prop/AddBall/Count").GetComponent<Text>();
        destroyText = bottomProp.transform.Find("Prop/Destroy/Count").GetComponent<Text>();
        flashText = bottomProp.transform.Find("Prop/Flash/Count").GetComponent<Text>();
        fixationText = bottomProp.transform.Find("Prop/Fixation/Count").GetComponent<Text>();
        earthquakeImage = bottomProp.transform.Find("Prop/Earthquake/Diamond").GetComponent<Image>();
        addBallImage = bottomProp.transform.Find("Prop/AddBall/Diamond").GetComponent<Image>();
        destroyImage = bottomProp.transform.Find("Prop/Destroy/Diamond").GetComponent<Image>();
        flashImage = bottomProp.transform.Find("Prop/Flash/Diamond").GetComponent<Image>();
        fixationImage = bottomProp.transform.Find("Prop/Fixation/Diamond").GetComponent<Image>();
        earthquakeButton = bottomProp.transform.Find("Prop/Earthquake").GetComponent<Button>();
        addBallButton = bottomProp.transform.Find("Prop/AddBall").GetComponent<Button>();
        destroyButton = bottomProp.transform.Find("Prop/Destroy").GetComponent<Button>();
        flashButton = bottomProp.transform.Find("Prop/Flash").GetComponent<Button>();
        fixationButton = bottomProp.transform.Find("Prop/Fixation").GetComponent<Button>();
        collectBallButton = transform.Find("BottomPlane/BG/DropDown/Image").GetComponent<Button>();
        scrollButton = movngCtrl.transform.Find("Slider").GetComponent<Slider>();
        // Both sprites must be loaded before ShowOpenedGift below, which assigns one of them to
        // gifts.
        H_BallOpenedGift = Resources.Load<Sprite>("Prefab/Textures/DisableGift");
        originSprite = Resources.Load<Sprite>("Prefab/Textures/4_Gift");
        ShowOpenedGift();
        // Starts with the prop bar visible and the drop-down bar parked below it.
        ShowBottmBar(1);
        // Listeners are added only here, so each button gets one handler per Start.
        propButton.onClick.AddListener(OnPropButtonClick);
        stopButton.onClick.AddListener(OnStopButtonClick);
        propClseButton.onClick.AddListener(OnPropCloseButtonClick);
        collectBallButton.onClick.AddListener(OnCollectBallButton);
        earthquakeButton.onClick.AddListener(OnEarthquakeButtonClick);
        addBallButton.onClick.AddListener(OnAddBallButtonClick);
        destroyButton.onClick.AddListener(OnDestroyButtonClick);
        flashButton.onClick.AddListener(OnFlashButtonClick);
        fixationButton.onClick.AddListener(OnFixationButtonClick);
    }
    void Update()
    {
        // Update still runs while Time.timeScale is 0, so the gift check and countdown keep going
        // while the prop panel or pause screen is open.
        Jugde();
        // The countdown reads DateTime.Now rather than Unity time, so it follows real time even
        // when the game is paused.
        if(mGameData.isAward == true)
        {
            Timer += Time.deltaTime;
            if (Timer > 60f)
            {
                minute++;
                Timer = 0;
                remainMinute--;
                if (minute >= 60)
                {
                    hour++;
                    minute = 0;
                    remainHour--;
                }
            }
            // Time passed since the open time, each unit borrowing from the next one up. Example:
            // opened at 10:50:40, now 11:05:20, gives 0 h 14 min 40 s.
            int passSecond = System.DateTime.Now.Second - mGameData.OpenGiftTimerSecond;
            int passMinute = System.DateTime.Now.Minute - mGameData.OpenGiftTimerMinute - (passSecond < 0 ? 1 : 0);
            // Minutes left in the current hour of the 24h wait: 59 - 14 = 45 in the example.
            remainMinute = 59 - (passMinute + 60) % 60;
            // Seconds passed in the current minute; the seconds field shows 59 minus this.
            Timer = (passSecond + 60) % 60;
            // Same calendar day: hours left are 23 minus the elapsed hours, borrowing one when the
            // minutes went negative. Opened 10:50:40, now 11:05:20: 23 - |11 - 10 - 1| = 23, and
            // the display shows 23:45:19.
            if (System.DateTime.Now.Day - mGameData.OpenGiftTimeDay == 0)
            {
                remainHour = 23 - Mathf.Abs(System.DateTime.Now.Hour - mGameData.OpenGiftTimeHour - (passMinute < 0 ? 1 : 0));
                
            }
            else if(System.DateTime.Now.AddDays(-1).Day == mGameData.OpenGiftTimeDay) //相差一天（月末也算）
            {
                // Previous day, including across a month end: the elapsed hours add 24 minus the
                // open hour. Opened 22:00 yesterday, now 03:00 with no borrow: 23 - |3 + 2| = 18
                // hours left. Opened 10:00 yesterday, now 11:00: 23 - 25 = -2, which the expiry
                // check below catches.
                remainHour = 23 - Mathf.Abs(System.DateTime.Now.Hour + (24 - mGameData.OpenGiftTimeHour) - (passMinute < 0 ? 1 : 0));
            }
            else
            {
                // Two or more days apart: the countdown is dropped and the gift becomes available
                // again.
                mGameData.isAward = false;
                // The stored open time is cleared. ShowOpenedGift then replaces these fields with
                // out-of-range values when the mode is H_Battle, because isAward is now false.
                mGameData.OpenGiftTimeHour = 0;
                mGameData.OpenGiftTimeDay = 0;
                mGameData.OpenGiftTimerMinute = 0;
                mGameData.OpenGiftTimerSecond = 0;
                // The gift icon resets right away, and the formatting below still runs this frame.
                ShowOpenedGift();
            }
            
            // Each part is zero-padded to two digits. Timer 40 gives 59 - 40 = 19; remainMinute 5
            // gives "05".
            string secondPart = (59 - (int)Timer) <= 9 ? "0" + (59 - (int)Timer) : (59 - (int)Timer).ToString();
            string minutePart = remainMinute <= 9 ? "0" + remainMinute : remainMinute.ToString();
            string hourPart = remainHour <= 9 ? "0" + remainHour : remainHour.ToString();
            timeText.text = hourPart + ":" + minutePart + ":" + secondPart;
            // The gift expires when every field reads 00, or when remainHour went negative after
            // more than 24 hours passed. The icon then returns to its unopened sprite and the
            // timer is hidden.
            if((hourPart.Equals("00")&&minutePart.Equals("00")&&secondPart.Equals("00"))||remainHour <0)
            {
                mGameData.isAward = false;
                ShowOpenedGift();
            }
		}
    }
    /// <summary>
    /// 判断分数，控制游戏关卡过关奖励。
    /// </summary>
    void Jugde()
    {
        // Because of the inactive-parent check, the star sound plays once each time the gift
        // parent has been hidden, not on every frame after the score reaches threeStar.
        if (mGameData.mGameModel == GameModel.H_Battle && mGameData.CurrentScore >= mGameData.threeStar && !gifts.transform.parent.gameObject.active)
        {
            SoundManager.Instance.PlayStarAudio();
            gifts.transform.parent.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 已经开启奖励礼物的情况.
    /// </summary>
    public void ShowOpenedGift()
    {
        // Called from Start, ShowPreview, the expiry paths in Update and the result screen to keep
        // the gift icon and timer in step with isAward.
        if (mGameData.mGameModel == GameModel.H_Battle)
        {
            gifts.transform.parent.gameObject.SetActive(true);
            if (mGameData.isAward == true)
            {
                gifts.sprite = H_BallOpenedGift;
                timeText.gameObject.SetActive(true);
            }
            else
            {
                gifts.sprite = originSprite;
                timeText.gameObject.SetActive(false);
                // With no award pending, the open-time fields get values outside what DateTime
                // returns for day (1–31), hour (0–23) and minute (0–59), so they cannot match a
                // real time.
                mGameData.OpenGiftTimeDay = 32;
                mGameData.OpenGiftTimeHour = 25;
                mGameData.OpenGiftTimerMinute = 61;
                mGameData.OpenGiftTimerSecond = 0;
            }
        }
        else
        {
            timeText.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 显示关卡分数。
    /// </summary>
    public void ShowStarScroll()
    {
        // The cast to float avoids integer division: a score of 1500 with threeStar 3000 gives 0.5
        // instead of 0. battleScoreSlider is assigned only in ShowH_BattleGift, so that call must
        // come first.
        battleScoreSlider.value = (float)mGameData.CurrentScore / mGameData.threeStar;
    }
    /// <summary>
    /// 显示H_Battle的奖励。
    /// </summary>
    public void ShowH_BattleGift()
    {
        // The slider is looked up here rather than in Start, so ShowStarScroll depends on this
        // call.
        battleScoreSlider = transform.Find("TopPlane/BG/StarScorll/Image/FillImage").GetComponent<Slider>();
        gifts.transform.parent.gameObject.SetActive(true);
        battleScoreSlider.value = 0;
    }
    /// <summary>
    /// 显示关卡需要发射的球的数量。
    /// </summary>
    /// <param name="pos">位置。</param>
    /// <param name="count">个数。</param>
    /// <param name="isShow">是否显示。"True"为显示.</param>
    public void ShowBallCount(Vector2 pos, int count, bool isShow)
    {
        // The text is looked up on every call. It is hidden first and shown again only when isShow
        // is true.
        ballCountText = transform.Find("BallCountText").GetComponent<Text>();
        ballCountText.gameObject.SetActive(false);
        if (isShow)
        {
            if(isFirst)
            {
                // When isFirst is set, the caller's position is ignored: (0, -4) plus the offset
                // puts the label at world position (2.5, 1.13).
                pos = new Vector2(0f, -4f);
                ballCountText.transform.position = new Vector2(pos.x + 2.5f, pos.y + 5.13f);
                
            }
            else
            {
                // Otherwise the label sits 0.4 world units above the given point.
                ballCountText.transform.position = new Vector2(pos.x, pos.y + 0.4f);
            }

            ballCountText.gameObject.SetActive(true);
            ballCountText.text = count.ToString();
        }
        else
        {
            ballCountText.gameObject.SetActive(false);
        }
        
    }
    /// <summary>
    /// 显示分数。
    /// </summary>
    public void ShowScore()
    {
        // Only the label is refreshed; the score value lives in mGameData.
        currentScore.text = mGameData.CurrentScore.ToString();
    }
    /// <summary>
    /// 重置分数
    /// </summary>
    public void ReSetScore()
    {
        // Clears only the label. Callers such as the result screen's restart reset
        // mGameData.CurrentScore themselves.
        currentScore.text = "0";
    }
    /// <summary>
    /// 显示倒计时
    /// </summary>
    public void ShowTimeText()
    {
        // JudgeGiftTypeByScore calls this when the score reaches the gift threshold. The text
        // starts at 23:59:59, and Update overwrites it from the clock on the next frame.
        mGameData.isAward = true;
        timeText.gameObject.SetActive(true);
        timeText.text = "23:59:59";
    }
    /// <summary>
    /// 预览关卡。
    /// </summary>
    public void ShowPreview()
    {
        // Undoes the pause left by OnStopButtonClick or OnPropButtonClick before the preview runs.
        Time.timeScale = 1;
        mGameData.mGameModel = GameModel.H_Battle;
        // Collected diamonds start at zero each run; the result screen adds this count to the gem
        // reward.
        GameController._instance.mapRoot.diamondCount = 0;
        // isBack is cleared here and set again by the result screen's close button.
        PanelManager.instance.uiSettlement.isBack = false;
        previewPanel = transform.Find("PerviewPlane").gameObject;
        h_BallPreview = previewPanel.transform.Find("Perview/BG/H_BallPreview").gameObject;
        ShowOpenedGift();
        previewPanel.SetActive(true);
        if (mGameData.mGameModel == GameModel.H_Battle)
        {
            h_BallPreview.SetActive(true);
        }
        // The deferred callback ends the preview. It sets isFirst, which makes ShowBallCount use
        // its fixed label position, enables battle, shows the prop bar, refreshes the prop counts
        // and hides the map preview.
        GameController._instance.mLogicScheduler.Schedule(() =>
        {
            isFirst = true;
            previewPanel.SetActive(false);
            mGameData.OnBattle = true;
            ShowBottmBar(1);
            ShowPropCount();
            GameController._instance.mapRoot.HidePreview();
        }, 1f, string.Empty);
    }
    /// <summary>
    /// 显示底部工具栏。
    /// </summary>
    /// <param name="index">1,2位置。</param>
    public void ShowBottmBar(int index)
    {
        // Index 1 shows the prop bar and index 2 the drop-down; any other value changes nothing.
        // The hidden bar is moved to local y -220 over 0.6 s, so the next show slides it up by 220
        // units.
        if (index == 1)
        {
            bottomProp.SetActive(true);
            bottomProp.transform.DOLocalMove(Vector2.zero, 0.6f);
            dropDown.SetActive(false);
            dropDown.transform.DOLocalMove(new Vector2(0, -220), 0.6f);
        }
        else if (index == 2)
        {
            bottomProp.SetActive(false);
            bottomProp.transform.DOLocalMove(new Vector2(0, -220), 0.6f);
            dropDown.SetActive(true);
            dropDown.transform.DOLocalMove(Vector2.zero, 0.6f);
        }
    }
    /// <summary>
    /// 道具栏按钮。
    /// </summary>
    void OnPropButtonClick()
    {
        // Ignored while shootGun.isCollectBall is set.
        if (GameController._instance.mapRoot.shootGun.isCollectBall == true)
        {
            return;
        }
        SoundManager.Instance.PlaySoundAudio("Click");
        // Sets timeScale to 0 and OnBattle to false together; OnPropCloseButtonClick restores
        // both.
        Time.timeScale = 0;
        mGameData.OnBattle = false;
        propPanel.SetActive(true);
        if (mGameData.mGameModel == GameModel.H_Battle)
        {
            propHBallImage.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 暂停按钮。
    /// </summary>
    void OnStopButtonClick()
    {
        // Ignored while shootGun.isCollectBall is set.
        if (GameController._instance.mapRoot.shootGun.isCollectBall == true)
        {
            return;
        }
        SoundManager.Instance.PlaySoundAudio("Click");
        mGameData.OnBattle = false;
        GameController._instance.OpenUISetting();
        GameController._instance.OpenUISettlement();
        GameController._instance.pm.CloseCurrentPanel();//关闭当前的HBattle界面。

        // Play stays paused after the settlement screens open; ShowPreview sets timeScale back to
        // 1 when a new run starts.
        Time.timeScale = 0;
    }
    /// <summary>
    /// 退出道具栏面板。
    /// </summary>
    void OnPropCloseButtonClick()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        Time.timeScale = 1;
        propPanel.SetActive(false);
        // Battle resumes only after timeScale is back to 1 and the panel is closed.
        mGameData.OnBattle = true;
    }
    /// <summary>
    /// 拖拽小球。
    /// </summary>
    void OnCollectBallButton()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        // Recalls the balls in play through the map; this button sits only in the drop-down bar.
        GameController._instance.mapRoot.RecyclingBall();
    }
    void OnEarthquakeButtonClick()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        // Prop key "0" is earthquake. With stock, one item is consumed through DataManager before
        // the effect runs, and then the count is read again: going from 1 to 0 switches the label
        // to the 200-gem price and shows the diamond icon.
        if (mGameData.DBPropNums["0"] != 0)
        {
            DataManager.CaculatingPropNum(0, 1);
            GameController._instance.mapRoot.OnEarthquake();
            if (mGameData.DBPropNums["0"] == 0)
            {
                earthquakeImage.gameObject.SetActive(true);
                earthquakeText.text = "200";
            }
            else
            {
                earthquakeText.text = mGameData.DBPropNums["0"].ToString();
            }
        }
        else
        {
            // Without stock, the gem price is paid only if affordable: 250 gems leaves 50, while
            // 150 gems deducts nothing and opens the shop. The label already shows the price, so
            // it is left unchanged.
            if (mGameData.CurrentGems >= 200)
            {
                mGameData.CurrentGems -= 200;
                GameController._instance.mapRoot.OnEarthquake();
            }
            else
            {
                GameController._instance.OpenUIShop();
            }
        }
    }
    void OnAddBallButtonClick()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        // Same pattern as the earthquake button, with key "1" and a 100-gem price.
        if (mGameData.DBPropNums["1"] != 0)
        {
            DataManager.CaculatingPropNum(1, 1);
            GameController._instance.mapRoot.AddSmallBallInRound();
            if (mGameData.DBPropNums["1"] == 0)
            {
                addBallImage.gameObject.SetActive(true);
                addBallText.text = "100";
            }
            else
            {
                addBallText.text = mGameData.DBPropNums["1"].ToString();
            }
        }
        else
        {
            if (mGameData.CurrentGems >= 100)
            {
                mGameData.CurrentGems -= 100;
                GameController._instance.mapRoot.AddSmallBallInRound();
            }
            else
            {
                GameController._instance.OpenUIShop();
            }
        }
    }
    void OnDestroyButtonClick()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        // Same pattern, with key "2" and a 150-gem price.
        if (mGameData.DBPropNums["2"] != 0)
        {
            DataManager.CaculatingPropNum(2, 1);
            GameController._instance.mapRoot.CleanAlayerOfChunk();
            if (mGameData.DBPropNums["2"] == 0)
            {
                destroyImage.gameObject.SetActive(true);
                destroyText.text = "150";
            }
            else
            {
                destroyText.text = mGameData.DBPropNums["2"].ToString();
            }
        }
        else
        {
            if (mGameData.CurrentGems >= 150)
            {
                mGameData.CurrentGems -= 150;
                GameController._instance.mapRoot.CleanAlayerOfChunk();
            }
            else
            {
                GameController._instance.OpenUIShop();
            }
        }
    }
    void OnFlashButtonClick()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        // Same pattern, with key "3" and a 100-gem price.
        if (mGameData.DBPropNums["3"] != 0)
        {
            DataManager.CaculatingPropNum(3, 1);
            GameController._instance.mapRoot.Onlightning();
            if (mGameData.DBPropNums["3"] == 0)
            {
                flashImage.gameObject.SetActive(true);
                flashText.text = "100";
            }
            else
            {
                flashText.text = mGameData.DBPropNums["3"].ToString();
            }       
        }
        else
        {
            if (mGameData.CurrentGems >= 100)
            {
                mGameData.CurrentGems -= 100;
                GameController._instance.mapRoot.Onlightning();
            }
            else
            {
                GameController._instance.OpenUIShop();
            }
        }
    }
    void OnFixationButtonClick()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        // Same pattern, with key "4" and a 150-gem price.
        if (mGameData.DBPropNums["4"] != 0)
        {
            DataManager.CaculatingPropNum(4, 1);
            GameController._instance.mapRoot.CreateSingleSquare();
            if (mGameData.DBPropNums["4"] == 0)
            {
                fixationImage.gameObject.SetActive(true);
                fixationText.text = "150";
            }
            else
            {
                fixationText.text = mGameData.DBPropNums["4"].ToString();
            }
        }
        else
        {
            if (mGameData.CurrentGems >= 150)
            {
                mGameData.CurrentGems -= 150;
                GameController._instance.mapRoot.CreateSingleSquare();
            }
            else
            {
                GameController._instance.OpenUIShop();
            }
        }
    }
    /// <summary>
    /// 显示道具提供的数量。
    /// </summary>
    void ShowPropCount()
    {
        // Called from the preview callback at the start of a run. For each key from "0" to "4", a
        // non-zero stock is shown as a count; a zero stock shows the diamond icon and the same gem
        // price its click handler charges.
        if (mGameData.DBPropNums["0"] != 0)
        {
            earthquakeImage.gameObject.SetActive(false);
            earthquakeText.text = mGameData.DBPropNums["0"].ToString();
        }
        else
        {
            earthquakeImage.gameObject.SetActive(true);
            earthquakeText.text = "200";
        }
        if (mGameData.DBPropNums["1"] != 0)
        {
            addBallImage.gameObject.SetActive(false);
            addBallText.text = mGameData.DBPropNums["1"].ToString();
        }
        else
        {
            addBallImage.gameObject.SetActive(true);
            addBallText.text = "100";
        }
        if (mGameData.DBPropNums["2"] != 0)
        {
            destroyImage.gameObject.SetActive(false);
            destroyText.text = mGameData.DBPropNums["2"].ToString();
        }
        else
        {
            destroyImage.gameObject.SetActive(true);
            destroyText.text = "150";
        }
        if (mGameData.DBPropNums["3"] != 0)
        {
            flashImage.gameObject.SetActive(false);
            flashText.text = mGameData.DBPropNums["3"].ToString();
        }
        else
        {
            flashImage.gameObject.SetActive(true);
            flashText.text = "100";
        }
        if (mGameData.DBPropNums["4"] != 0)
        {
            fixationImage.gameObject.SetActive(false);
            fixationText.text = mGameData.DBPropNums["4"].ToString();
        }
        else
        {
            fixationImage.gameObject.SetActive(true);
            fixationText.text = "150";
        }
    }

}
