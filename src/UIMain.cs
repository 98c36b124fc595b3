/*
 * Builds and runs the main menu: the scrolling level list, the top bar with star and gem counts,
 * the settings and music toggle, the shop and ball-skin buttons, the two extra game modes, and a
 * seven-day sign-in reward panel. Awake creates one level item per level entry and gives the list
 * to DataManager. Start then looks up the child controls, wires the buttons, fills the counters
 * and opens the sign-in panel when a reward is due. The sign-in methods share the isCanAward and
 * isSign flags and the persisted CurrentSignInTimes and SignInTimer values in mGameData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using SimpleJson;
using System;
using System.Text;
using UnityEngine.Advertisements;

public class UIMain : BaseView {

    private List<levelItem> _LevelItems;

    private GameObject settingPanel;
    private Transform content;
    private RectTransform RectContent;
    private Scrollbar scorBar;
    private GameObject levelItem;
    private Button settingButton;
    private Button colseButton;
    private bool isPress = true;
    private Button musicButton;
    private Button signInButton;
    private Button closeSignInButton;
    private Button CheckButton;
    private Button SignVedioButton;
    private Button h_BallPattern;
    private Button LoopPatternButton; 
    private Button bottomShopButton;
    private Button bottomBallButton;
    private Text levelText;
    private Text starText;
    private Text userDiamond;
    private Transform musicOn;
    private Transform musicOff;
    private Transform signInPanel;


    /// <summary>
    /// 签到天数对应的已签到标记
    /// </summary>
    public GameObject[] CheckArray;
    /// <summary>
    /// 奖励物品样式，0宝石，1子弹，2定点炸弹
    /// </summary>
    public Sprite[] ItemSprite;


    /// <summary>
    /// Runs before Start, so _LevelItems, content and scorBar already exist when Start computes the
    /// scroll position.
    /// </summary>
    void Awake()
    {
        InitLevel();
    }


    /// <summary>
    /// 初始化加载ui UI，绑定按钮事件
    /// </summary>
    IEnumerator Start()
    {
        settingButton = transform.Find("TopPlane/BG/Setting").GetComponent<Button>();
        colseButton = transform.Find("SettingPlane/Close").GetComponent<Button>();
        settingPanel = transform.Find("SettingPlane").gameObject;
        signInPanel = transform.Find("SignInPlane");
        starText = transform.Find("TopPlane/BG/TotalStar/Text").GetComponent<Text>();
        musicButton = transform.Find("SettingPlane/Music").GetComponent<Button>();
        signInButton = transform.Find("TopPlane/BG/LoginGifts").GetComponent<Button>();
        closeSignInButton = signInPanel.Find("CloseButton").GetComponent<Button>();
        CheckButton = signInPanel.transform.Find("BG/SignInButton").GetComponent<Button>();
        SignVedioButton = signInPanel.transform.Find("BG/VedioButton").GetComponent<Button>();
        h_BallPattern = transform.Find("BottonPlane/BG/H_BALL").GetComponent<Button>();
        LoopPatternButton = transform.Find("BottonPlane/BG/LOOP").GetComponent<Button>();
        bottomShopButton = transform.Find("BottonPlane/BG/Shop").GetComponent<Button>();
        bottomBallButton = transform.Find("BottonPlane/BG/BALL").GetComponent<Button>();


        musicOn = musicButton.transform.Find("MusicOn");
        musicOff = musicButton.transform.Find("MusicOFF");
        userDiamond = transform.Find("TopPlane/BG/Used/Text").GetComponent<Text>();
        settingButton.onClick.AddListener(OnSettingButtonClick);
        colseButton.onClick.AddListener(OnCloseButtonClick);
        musicButton.onClick.AddListener(OnMusicButtonClick);
        bottomShopButton.onClick.AddListener(OnShopButtonClick);
        bottomBallButton.onClick.AddListener(OnBallButtonClick);
        signInButton.onClick.AddListener(OnSignInButtonClick);
        closeSignInButton.onClick.AddListener(OnSignInPanelCloseClick);
        CheckButton.onClick.AddListener(OnCheckButtonClick);
        SignVedioButton.onClick.AddListener(OnSignVedioButtonClick);
        h_BallPattern.onClick.AddListener(OnH_BallPatternButtonClick);
        LoopPatternButton.onClick.AddListener(OnLoopPatternButtonClick);
        // Runs after Awake has parented every level item under content.
        InitItemID();
        userDiamond.text = mGameData.CurrentGems.ToString();
        UpdateTotalStar();
        // May open the sign-in panel straight away, so every button and listener must be wired
        // before this call.
        ShowCheck();
        // Start is a coroutine. The scrollbar value is set only after the frame in which the items
        // were created has ended.
        yield return new WaitForEndOfFrame();
        CaculateLevelItemListPos();
    }

    void Update()
    {

    }
    /// <summary>
    /// 加载关卡数据
    /// </summary>
    void InitLevel()
    {
        _LevelItems = new List<levelItem>();
        levelItem = Resources.Load<GameObject>("Prefab/UI/LevelItems");
        content = this.transform.Find("CenterContent/Scroll View/Viewport/Content");
        scorBar = transform.Find("CenterContent/Scrollbar").GetComponent<Scrollbar>();
        RectContent = content.GetComponent<RectTransform>();
        // Creates one item per entry in levelCount. LevelID and the title text are 1-based, so
        // index 0 shows "1".
        for (int i = 0; i < GameController._instance.mapRoot.levelBuilder.levelCount.Length; i++)
        {
            GameObject item = Instantiate(levelItem, Vector2.zero, Quaternion.identity);
            levelItem lItem = item.GetComponent<levelItem>();
            levelText = lItem.transform.Find("BG/UnLock/Title").GetComponent<Text>();
            levelText.text = (i + 1).ToString();
            item.transform.parent = content;
            item.transform.localScale = Vector3.one;
            lItem.LevelID = i + 1;
            _LevelItems.Add(lItem);
        }
        // Sets the shared static list before LoadLevelStarInfo runs, so the star data is read with
        // this list in place.
        DataManager._LevelItems = _LevelItems;
        DataManager.LoadLevelStarInfo();
    }

    
    /// <summary>
    /// 当子物体数量超过显示框子物体数量时启动数做目标大小调整
    /// </summary>
    public void CaculateLevelItemListPos()
    {
        int CurIndex = 0;
        int TotalIndex = 0;
        // Leaves CurIndex at the highest index whose item reports unlocked, or 0 if none are
        // unlocked.
        for (int i = 0; i < _LevelItems.Count; i++)
        {
            if (_LevelItems[i].IsUnLock())
            {
                CurIndex = i;
            }
        }
        TotalIndex = _LevelItems.Count;
        // The first 13 and last 13 positions snap to the ends of the scrollbar. The middle branch
        // is reached only when TotalIndex is greater than 27, so its divisor is at least 2.
        // Example: with 40 levels and CurIndex 20, the value is 1 - 7/14 = 0.5.
        if (CurIndex <= 13)
        {
            scorBar.value = 1;
        }
        else if (TotalIndex - CurIndex <= 13)
        {
            scorBar.value = 0;
        }
        else
        {
            scorBar.value = 1 - (CurIndex - 13) / ((TotalIndex - 26) * 1.0f);
        }
    }

    //调用Content下所有Item的脚本，查看ID
    void InitItemID()
    {
        for (int i = 0; i < content.childCount; i++)
        {
            levelItem lItem = content.GetChild(i).GetComponent<levelItem>();
        }
    }


    #region BUtton click event

    /// <summary>
    /// 无限模式按钮单击事件
    /// </summary>
    void OnLoopPatternButtonClick()
    {
        // Sets the mode to C_Battle and opens its UI. It resets the ball list and the gainScore,
        // CurrentScore and successStars counters, then starts the loop map and restarts that
        // panel's scroll.
        SoundManager.Instance.PlaySoundAudio("Click");
        mGameData.mGameModel = GameModel.C_Battle;
        GameController._instance.OpenUILoopBattle();
        PanelManager.instance.uILoopBattle.ShowPreview();
        GameController._instance.mapRoot.shootGun.InitBallList();
        mGameData.gainScore = 0;
        mGameData.CurrentScore = 0;
        mGameData.successStars = 0;
        GameController._instance.mapRoot.initLoopModel();
        PanelManager.instance.uILoopBattle.ReStarScroll();
    }

    /// <summary>
    /// 挑战模式按钮单击事件
    /// </summary>
    void OnH_BallPatternButtonClick()
    {
        // Follows the same steps for H_Battle. ShowH_Ball then loads a random map and its star
        // thresholds before the gift panel and diamonds are shown.
        SoundManager.Instance.PlaySoundAudio("Click");
        mGameData.mGameModel = GameModel.H_Battle;
        GameController._instance.OpenUIH_Battle();
        PanelManager.instance.uIH_Battle.ShowPreview();
        GameController._instance.mapRoot.shootGun.InitBallList();
        mGameData.gainScore = 0;
        mGameData.CurrentScore = 0;
        mGameData.successStars = 0;
        ShowH_Ball();
        PanelManager.instance.uIH_Battle.ShowH_BattleGift();
        GameController._instance.mapRoot.ShowDiamond();

    }

    /// <summary>
    /// 显示挑战模式数据
    /// </summary>
    public void ShowH_Ball()
    {
        // Random.Range with int arguments excludes the upper bound, so the key runs from 1 to
        // H_BattleCount.Length. With 5 entries the map is one of Map_1 to Map_5.
        int RandomKey = UnityEngine.Random.Range(1, GameController._instance.mapRoot.levelBuilder.H_BattleCount.Length + 1);
        string data = GameController._instance.mapRoot.levelBuilder.GetH_BallData("Map_" + RandomKey);
        GameController._instance.mapRoot.levelBuilder.LoadLevelUsingStr(data);
        GameController._instance.mapRoot.OnBattle();
        string battlestr = GameController._instance.mapRoot.levelBuilder.GetH_BattleGiftData("Map_" + RandomKey);
        JsonObject mbattleData = SimpleJson.SimpleJson.DeserializeObject(battlestr) as JsonObject;
        // If any star threshold is empty, an error is logged and oneStar, twoStar and threeStar
        // keep their previous values. A value that is present but not a number makes int.Parse
        // throw.
        if (mbattleData.GetString("OneStart").Equals(string.Empty) || mbattleData.GetString("TwoStart").Equals(string.Empty) || mbattleData.GetString("ThreeStart").Equals(string.Empty))
        {
            Debug.LogError("关卡编辑器没有 记录星级信息");
            return;
        }
        mGameData.oneStar = int.Parse(mbattleData.GetString("OneStart"));
        mGameData.twoStar = int.Parse(mbattleData.GetString("TwoStart"));
        mGameData.threeStar = int.Parse(mbattleData.GetString("ThreeStart"));
    }

    /// <summary>
    /// 设置按钮单击事件
    /// </summary>
    void OnSettingButtonClick()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        settingPanel.SetActive(true);
    }
    /// <summary>
    /// 设置面板关闭单击事件
    /// </summary>
    void OnCloseButtonClick()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        settingPanel.SetActive(false);
    }
    /// <summary>
    /// 音乐按钮单击事件
    /// </summary>
    void OnMusicButtonClick()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        // The first branch sets isPress to false so the second branch cannot also run in the same
        // click. This makes each click flip the sound state exactly once. isPress is then set back
        // to true for the next click.
        if (isPress && (SoundManager.Instance.isStop == false))
        {
            isPress = false;
            musicOn.gameObject.SetActive(false);
            musicOff.gameObject.SetActive(true);
            SoundManager.Instance.StopSoundAudio();
        }
        if (isPress && (SoundManager.Instance.isStop == true))
        {
            isPress = false;
            musicOn.gameObject.SetActive(true);
            musicOff.gameObject.SetActive(false);
            SoundManager.Instance.OpenSoundAudio();
        }
        isPress = true;
    }
    /// <summary>
    /// 商城按钮单击事件
    /// </summary>
    void OnShopButtonClick()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        GameController._instance.OpenUIShop();
        // Both shop buttons open the same panel. This one selects the first tab, and the ball
        // button selects the second.
        PanelManager.instance.uIShopPanel.shopToggle[0].isOn = true;
    }
    /// <summary>
    /// 皮肤按钮单击事件
    /// </summary>
    void OnBallButtonClick()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        GameController._instance.OpenUIShop();
        PanelManager.instance.uIShopPanel.shopToggle[1].isOn = true;

    }
    /// <summary>
    /// 登录面板显示按钮单击事件
    /// </summary>
    void OnSignInButtonClick()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        // Refreshes isCanAward from the stored date. Both the claim button and the video button
        // are enabled only when no claim has been made today.
        OnCheckSign();
        if (isCanAward)
        {
            CheckButton.interactable = true;
            SignVedioButton.interactable = true;
        }
        else
        {
            CheckButton.interactable = false;
            SignVedioButton.interactable = false;
        }
        signInPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// 登录面板关闭按钮单击事件
    /// </summary>
    void OnSignInPanelCloseClick()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        signInPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// 签到按钮单击事件
    /// </summary>
    void OnCheckButtonClick()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        // The reward comes from the counter before it is incremented. A counter of 0 (never
        // signed) or 7 (a full week) both give case 0, 50 gems. This table uses ItemSprite indices
        // up to 4, so that array needs at least five entries.
        switch (mGameData.CurrentSignInTimes % 7)
        {
            case 0: mGameData.CurrentGems += 50;
                OnInOneSingTips(1, ItemSprite[0], 50);
                break;
            case 1: DataManager.AddPropNum(0, 1);
                OnInOneSingTips(1, ItemSprite[1], 1);
                break;
            case 2: DataManager.AddPropNum(3, 2 );
                OnInOneSingTips(1, ItemSprite[4], 2);
                break;
            case 3: mGameData.CurrentGems += 250;
                OnInOneSingTips(1, ItemSprite[0], 250);
                break;
            case 4: DataManager.AddPropNum(1, 3);
                OnInOneSingTips(1, ItemSprite[3], 3);
                break;
            case 5: mGameData.CurrentGems += 350;
                OnInOneSingTips(1, ItemSprite[0], 350);
                break;
            case 6: mGameData.CurrentGems += 400;
                DataManager.AddPropNum(0, 1);
                DataManager.AddPropNum(2, 1);
                OnInThreeSingTips(3, ItemSprite[0], ItemSprite[1], ItemSprite[2], 400, 1, 1);
                break;
        }
        UpdateTotalStar();
        // Marks today as claimed in this session. OnSignVedioButtonClick uses this flag to choose
        // between a bonus copy and a double claim.
        isSign = true;
        mGameData.SignInTimer = DateTime.Now.ToString("yyyyMMdd");
        // The counter stays within 1 to 7 once signing starts. Example: a counter of 3 pays 250
        // gems, becomes 4 and lights CheckArray[3]. A counter of 7 wraps to 1 and lights
        // CheckArray[0].
        if (mGameData.CurrentSignInTimes == 7)
        {
            mGameData.CurrentSignInTimes = 1;

        }
        else
        {
            mGameData.CurrentSignInTimes++;
        }
        isCanAward = false;
        CheckArray[mGameData.CurrentSignInTimes - 1].SetActive(true);
        CheckButton.interactable = false;
    }


    #endregion

    /// <summary>
    /// 给   1个   奖励时显示信息
    /// </summary>
    /// <param name="itemNum">索引</param>
    /// <param name="ItemSpriteID">奖励物品类型</param>
    /// <param name="ItemNum">奖励个数</param>
    public void OnInOneSingTips(int itemNum, Sprite ItemSprite, int ItemNum)
    {
        // Wraps the single sprite and amount into the parallel arrays OpenUIAwardTip expects. The
        // first argument is passed through as the count of rewards shown.
        Sprite[] sprites = { ItemSprite };
        int[] nums = { ItemNum };
        GameController._instance.OpenUIAwardTip(itemNum, sprites, nums);
    }

    /// <summary>
    ///  给     2个      奖励
    /// </summary>
    public void OnInTwoSingTips(int itemNum, Sprite ItemSprite, Sprite ItemSprite2, int ItemNum, int ItemNum2)
    {
        Sprite[] sprites = { ItemSprite, ItemSprite2 };
        int[] nums = { ItemNum, ItemNum2 };
        GameController._instance.OpenUIAwardTip(itemNum, sprites, nums);
    }

    /// <summary>
    /// 给     3个      奖励
    /// </summary>
    public void OnInThreeSingTips(int itemNum, Sprite ItemSprite, Sprite ItemSprite2, Sprite ItemSprite3, int ItemNum, int ItemNum2, int ItemNum3)
    {
        Sprite[] sprites3 = { ItemSprite, ItemSprite2, ItemSprite3 };
        int[] nums = { ItemNum, ItemNum2, ItemNum3 };
        GameController._instance.OpenUIAwardTip(itemNum, sprites3, nums);
    }

    /// <summary>
    /// 检查是否已经领取
    /// </summary>
    void OnCheckSign()
    {
        // A missing date means the player has never signed, so a reward is available. Otherwise
        // the reward is available only when the stored local date, as yyyyMMdd, differs from
        // today.
        if (!string.IsNullOrEmpty(mGameData.SignInTimer))
        {
            if (mGameData.SignInTimer == DateTime.Now.ToString("yyyyMMdd"))
            {
                isCanAward = false;
            }
            else
            {
                isCanAward = true;
            }
        }
        else
        {
            isCanAward = true;
        }
    }
    /// <summary>
    /// 通过判断是否有签到历史记录来显示面板
    /// </summary>
    void ShowCheck()
    {
        // Lights a mark for each day already claimed. A counter of 0 opens the panel and clears
        // every mark.
        if (mGameData.CurrentSignInTimes != 0)
        {
            for (int i = 0; i < mGameData.CurrentSignInTimes; i++)
            {
                CheckArray[i].SetActive(true);
            }
        }
        else 
        {
            OnSignInButtonClick();
            for (int i = 0; i < CheckArray.Length; i++)
            {
                CheckArray[i].SetActive(false);
            }
        }
        // If today has not been claimed, the panel is opened (this can happen a second time on a
        // first run). A counter of 7 clears all marks so the new week starts with an empty row.
        if (mGameData.SignInTimer == DateTime.Now.ToString("yyyyMMdd"))
        {
            isCanAward = false;
        }
        else
        {
            OnSignInButtonClick();
            isCanAward = true;
            if (mGameData.CurrentSignInTimes == 7)
            {
                for (int i = 0; i < CheckArray.Length; i++)
                {
                    CheckArray[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 视屏播放按钮单击事件
    /// </summary>
    void OnSignVedioButtonClick()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        // The counter is captured at click time, and the ad callback uses this value rather than
        // reading the counter again after the ad.
        int signInTimes = mGameData.CurrentSignInTimes;
        AdShow.ShowAd(()=>{
            // If the player has already signed in this session, the counter was advanced, so
            // signInTimes - 1 is the day just claimed and the ad adds one extra copy (multiple 1).
            // Otherwise the ad claims today at double reward (multiple 2) and also advances the day.
            if (isSign)
            {
                // When the counter was wrapped from 7 to 1, signInTimes - 1 is 0, so this pays the
                // day-1 reward, the same one the claim after day 7 paid.
                CheckVedio(signInTimes - 1, 1);
                SignVedioButton.interactable = false;
            }
            else
            {
                CheckVedio(signInTimes, 2);
                CheckButton.interactable = false;
                SignVedioButton.interactable = false;
            }

        }, null, () =>
        {

        }, null);
    }
    /// <summary>
    /// 根据当前情况判断领取时间 获取的奖励
    /// </summary>
    /// <param name="signInTimes"></param>
    /// <param name="multiple"></param>
    void CheckVedio(int signInTimes, int multiple)
    {
        // multiple multiplies every amount in the reward table. For example, day 4 with multiple 2
        // gives 500 gems.
        switch (signInTimes % 7)
        {
            case 0: mGameData.CurrentGems += 50 * multiple;
                OnInOneSingTips(1, ItemSprite[0], 50 * multiple);
                break;
            case 1: DataManager.AddPropNum(0, multiple);
                OnInOneSingTips(1, ItemSprite[1], multiple);
                break;
            case 2: DataManager.AddPropNum(3, 2 * multiple);
                OnInOneSingTips(1, ItemSprite[4], 2 * multiple);
                break;
            case 3: mGameData.CurrentGems += 250 * multiple;
                OnInOneSingTips(1, ItemSprite[0], 250 * multiple);
                break;
            case 4: DataManager.AddPropNum(1, 3 * multiple);
                OnInOneSingTips(1, ItemSprite[3], 3 * multiple);
                break;
            case 5: mGameData.CurrentGems += 350 * multiple;
                OnInOneSingTips(1, ItemSprite[0], 350 * multiple);
                break;
            case 6: mGameData.CurrentGems += 400 * multiple;
                DataManager.AddPropNum(0, multiple);
                DataManager.AddPropNum(2, multiple);
                OnInThreeSingTips(3, ItemSprite[0], ItemSprite[1], ItemSprite[2], 400 * multiple, multiple, multiple);
                break;
        }
        UpdateTotalStar();
        // Only the double claim counts as today's sign-in. It advances the counter and date in the
        // same way as OnCheckButtonClick. The bonus copy leaves them unchanged.
        if (multiple == 2)
        {
            isSign = true;
            mGameData.SignInTimer = DateTime.Now.ToString("yyyyMMdd");
            if (mGameData.CurrentSignInTimes == 7)
            {
                mGameData.CurrentSignInTimes = 1;
            }
            else
            {
                mGameData.CurrentSignInTimes++;
            }
            isCanAward = false;
            CheckArray[mGameData.CurrentSignInTimes - 1].SetActive(true);
        }
    }
    /// <summary>
    /// 游戏结束或者开始时调用  更新界面星星数与砖石数
    /// </summary>
    public void UpdateTotalStar()
    {
        // The star label shows TotalScore. The scroll position is recomputed here as well, so each
        // reward or refresh also moves the level list.
        starText.text = mGameData.TotalScore.ToString();
        userDiamond.text = mGameData.CurrentGems.ToString();
        CaculateLevelItemListPos();
    }

    private JsonObject Jdata;
    private int TotalStar;
    static System.Action ca;
    /// <summary>
    /// isCanAward is set by OnCheckSign and ShowCheck and cleared by any claim. isSign starts false
    /// for each menu instance and is set by a claim made in this session.
    /// </summary>
    private bool isCanAward;
    private bool isSign;
}
