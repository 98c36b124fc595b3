/*
 * Runs the battle HUD. On Start it finds each widget under fixed child paths, hooks up the click
 * handlers and shows the prop bar. Update calls Jugde every frame, which compares the shared
 * mGameData score against three star thresholds. The five prop buttons each spend a stored prop
 * count if it is nonzero, or else a fixed gem price, then call the matching action on
 * GameController._instance.mapRoot. They open the shop when gems fall short. Opening the prop
 * panel or the stop menu sets Time.timeScale to 0 and clears mGameData.OnBattle, and closing the
 * prop panel restores both.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIBattle : BaseView
{

    /// <summary>
    /// Looked up again on every ShowBallCount call rather than in Start, so it is null until that
    /// method first runs.
    /// </summary>
    private Text ballCountText;
    /// <summary>
    /// 道具按钮
    /// </summary>
    private Button propButton;
    /// <summary>
    /// 停止按钮
    /// </summary>
    private Button stopButton;
    /// <summary>
    /// 道具关闭按钮
    /// </summary>
    private Button propClseButton;

    /// <summary>
    /// 收回球按钮
    /// </summary>
    private Button collectBallButton;
    /// <summary>
    /// 地震按钮
    /// </summary>
    private Button earthquakeButton;
    /// <summary>
    /// 增加小球按钮
    /// </summary>
    private Button addBallButton;
    /// <summary>
    /// 消除一层按钮
    /// </summary>
    private Button destroyButton;
    /// <summary>
    /// 闪电按钮
    /// </summary>
    private Button flashButton;
    /// <summary>
    /// 固定按钮
    /// </summary>
    private Button fixationButton;

    /// <summary>
    /// 滑动按钮
    /// </summary>
    [HideInInspector]
    public Slider scrollButton;

    /// <summary>
    /// Assigned only in ReStarScroll, so ReStarScroll must run before ShowStarScroll or the slider
    /// reference is null.
    /// </summary>
    private Slider battleScoreSlider;
    private Image earthquakeImage;
    private Image addBallImage;
    private Image destroyImage;
    private Image flashImage;
    private Image fixationImage;
    private Image propLevelImage;

    /// <summary>
    /// Fetched in Start and fetched again in ShowPreview, so ShowPreview still works if it runs
    /// before Start.
    /// </summary>
    private Animator newPlayerTip;

    private Text currentScore;

    /// <summary>
    /// 地震数
    /// </summary>
    private Text earthquakeText;
    /// <summary>
    /// 小球数
    /// </summary>
    private Text addBallText;
    /// <summary>
    /// 消一层数
    /// </summary>
    private Text destroyText;
    /// <summary>
    /// 闪电数
    /// </summary>
    private Text flashText;
    /// <summary>
    /// 固定数
    /// </summary>
    private Text fixationText;
    /// <summary>
    /// 道具栏
    /// </summary>
    private GameObject propPanel;

    /// <summary>
    /// Assigned only inside ShowPreview.
    /// </summary>
    private GameObject previewPanel;

    /// <summary>
    /// 移动栏
    /// </summary>
    private GameObject movngCtrl;

    /// <summary>
    /// 收回栏
    /// </summary>
    private GameObject dropDown;

    /// <summary>
    /// 道具栏
    /// </summary>
    private GameObject bottomProp;

    /// <summary>
    /// Set in the inspector. Jugde indexes 0, 1 and 2 directly, so the array needs at least three
    /// entries, ordered one, two and three stars. ReStarScroll positions each entry's parent, not
    /// the star itself.
    /// </summary>
    public GameObject[] stars;

    private Sprite originSprite;

    /// <summary>
    /// Set to true in ShowPreview's scheduled callback. While it is true, ShowBallCount ignores the
    /// passed position and uses a fixed spot.
    /// </summary>
    public bool isFirst;

    void Start()
    {
        //获取物体
        propButton = transform.Find("TopPlane/BG/prop").GetComponent<Button>();
        // Every path below must match the prefab hierarchy exactly, or GetComponent is called on a
        // null Transform and Start throws before any listener is added.
        stopButton = transform.Find("TopPlane/BG/Stop").GetComponent<Button>();

        propPanel = transform.Find("PropInfor").gameObject;
        propLevelImage = propPanel.transform.Find("BG/Content/Image").GetComponent<Image>();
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

        newPlayerTip = transform.Find("NewPlayerTip").GetComponent<Animator>();

        originSprite = Resources.Load<Sprite>("Prefab/Textures/4_Gift");

        // Needs bottomProp and dropDown to be found first. It shows the prop bar and hides the
        // recall bar at startup.
        ShowBottmBar(1);

        //添加事件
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
    /// <summary>
    /// Update still runs while Time.timeScale is 0, so the star check keeps going when the prop
    /// panel or stop menu pauses the game.
    /// </summary>
    private void Update()
    {
        Jugde();

    }

    /// <summary>
    /// Only applies in LevelBattle mode. Each branch also checks that its highest star is still
    /// inactive, so the star sound plays once per threshold crossing rather than every frame. For
    /// example, with thresholds 100, 200 and 300 and a score of 250, the two-star branch runs once:
    /// it plays the sound and shows stars 0 and 1 while hiding star 2. On the next frame stars[1]
    /// is active, so nothing repeats.
    /// </summary>
    private void Jugde()
    {
        if (mGameData.mGameModel == GameModel.LevelBattle)
        {
            // A score below the first threshold, such as after a reset, hides every star. No sound
            // plays in this case.
            if (mGameData.CurrentScore < mGameData.oneStar)
            {
                for (int i = 0; i < stars.Length; i++)
                {
                    stars[i].SetActive(false);
                }
            }
            if (mGameData.CurrentScore >= mGameData.oneStar && mGameData.CurrentScore < mGameData.twoStar && !stars[0].active)
            {
                SoundManager.Instance.PlayStarAudio();
                stars[2].SetActive(false);
                stars[1].SetActive(false);
                stars[0].SetActive(true);
            }
            else if (mGameData.CurrentScore >= mGameData.twoStar && mGameData.CurrentScore < mGameData.threeStar && !stars[1].active)
            {
                SoundManager.Instance.PlayStarAudio();
                stars[0].SetActive(true);
                stars[1].SetActive(true);
                stars[2].SetActive(false);
            }
            else if (mGameData.CurrentScore >= mGameData.threeStar && !stars[2].active)
            {
                SoundManager.Instance.PlayStarAudio();
                for (int i = 0; i < stars.Length; i++)
                {
                    stars[i].SetActive(true);
                }
            }
        }
    }
    /// <summary>
    /// The float cast avoids integer division, which would give 0 for every score below threeStar.
    /// For example, a score of 150 with threeStar 300 gives 0.5. Unity's Slider clamps values above
    /// its maximum.
    /// </summary>
    public void ShowStarScroll()
    {
        battleScoreSlider.value = (float)mGameData.CurrentScore / mGameData.threeStar;
    }
    /// <summary>
    /// Also resolves battleScoreSlider, then places each star's parent along the bar at its
    /// threshold's fraction of threeStar. It ends by emptying the bar. Call it before
    /// ShowStarScroll whenever the thresholds change.
    /// </summary>
    public void ReStarScroll()
    {
        battleScoreSlider = transform.Find("TopPlane/BG/StarScorll/Image/FillImage").GetComponent<Slider>();
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].transform.parent.gameObject.SetActive(true);
            switch (i)
            {
                case 0:
                    // With oneStar 100 and threeStar 300, x is 100/300 × 440 ≈ 146.7. Each star
                    // uses its own multiplier, and all three share y = -136.
                    stars[i].transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2((float)mGameData.oneStar / mGameData.threeStar * 440, -136);
                  
                    break;
                case 1:
                    stars[i].transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2((float)mGameData.twoStar / mGameData.threeStar * 480, -136);
                   
                    break;
                case 2:
                    // The ratio here is always 1, so the third star sits at x = 485 whenever
                    // threeStar is nonzero.
                    stars[i].transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2((float)mGameData.threeStar / mGameData.threeStar * 485, -136);
                    break;
            }
        }
      
        battleScoreSlider.value = 0;
    }
    /// <summary>
    /// 显示回收球
    /// </summary>
    /// <param name="pos"></param>
    public void ShowBallCount(Vector2 pos,int count, bool isShow)
    {
        // The text is hidden first, so a call with isShow false leaves it hidden no matter what
        // state it was in before.
        ballCountText = transform.Find("BallCountText").GetComponent<Text>();
        ballCountText.gameObject.SetActive(false);
        if (isShow)
        {

            if (isFirst)
            {
                // On the first shot after the preview, the incoming position is replaced by (0,
                // -4). After the offset below, the text lands at world position (2.5, 1.13).
                pos = new Vector2(0.0f, -4.0f);
                ballCountText.transform.position = new Vector2(pos.x+2.5f, pos.y + 5.13f);
            }
            else
            {
                // In other cases the count floats 0.4 world units above the given position. This
                // is transform.position, not a RectTransform anchor.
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
    /// 显示分数
    /// </summary>
    public void ShowScore()
    {
        currentScore.text = mGameData.CurrentScore.ToString();
    }
    /// <summary>
    /// 重置分数
    /// </summary>
    public void ReSetScore()
    {
        currentScore.text = "0";
    }
    /// <summary>
    /// 显示预览界面
    /// </summary>
    public void ShowPreview()
    {
        // Unpauses the game, forces LevelBattle mode and zeroes the map's diamond count before the
        // preview is shown.
        Time.timeScale = 1;
        mGameData.mGameModel = GameModel.LevelBattle;
        GameController._instance.mapRoot.diamondCount = 0;
        PanelManager.instance.uiSettlement.isBack = false;
        previewPanel = transform.Find("PerviewPlane").gameObject;
        newPlayerTip = transform.Find("NewPlayerTip").GetComponent<Animator>();
        
        previewPanel.SetActive(true);
        if (mGameData.mGameModel== GameModel.LevelBattle)
        {
            GameController._instance.mapRoot.ShowPreview();
        }        
        // The callback runs later through mLogicScheduler, with the arguments 1 and an empty
        // string. It ends the preview, sets OnBattle so play can start, brings the prop bar back
        // and refreshes the prop counts.
        GameController._instance.mLogicScheduler.Schedule(() =>
        {
            isFirst = true;
            previewPanel.SetActive(false);
            mGameData.OnBattle = true;
            ShowBottmBar(1);
            ShowPropCount();
            // Level 1 in LevelBattle shows the NewPlayerTip animation at the local origin after
            // hiding the map preview. H_Battle only hides the tip. Every other case only hides the
            // map preview.
            if (mGameData.currentLevel==1 && mGameData.mGameModel== GameModel.LevelBattle)
            {
                newPlayerTip.gameObject.SetActive(true);
                newPlayerTip.transform.localPosition = Vector3.zero;
                GameController._instance.mapRoot.HidePreview();
                newPlayerTip.Play("NewPlayerTip");
            }
            else if (mGameData.mGameModel == GameModel.H_Battle)
            {
                newPlayerTip.gameObject.SetActive(false);
            }
            else
            {
                GameController._instance.mapRoot.HidePreview();
            }
               
        }, 1, string.Empty);
    }
    /// <summary>
    /// 隐藏手指
    /// </summary>
    public void HideNewPlayerTip()
    {
        // Only hides the animator's object and does not stop the animation.
        newPlayerTip.gameObject.SetActive(false);
    }
    /// <summary>
    /// 显示隐藏底部
    /// </summary>
    /// <param name="index"></param>
    public void ShowBottmBar(int index)
    {
        // Index 1 shows the prop bar and index 2 shows the recall bar. Any other value changes
        // nothing. Each bar is tweened over 0.6 to either its local origin or y -220, and its
        // active state is set at the same time.
        if (index == 1)
        {
            bottomProp.SetActive(true);
            bottomProp.transform.DOLocalMove(Vector2.zero, 0.6f);

            dropDown.SetActive(false);
            dropDown.transform.DOLocalMove(new Vector2(0, -220f), 0.6f);
        }
        else if (index == 2)
        {
            bottomProp.SetActive(false);
            bottomProp.transform.DOLocalMove(new Vector2(0, -220f), 0.6f);

            dropDown.SetActive(true);
            dropDown.transform.DOLocalMove(Vector2.zero, 0.6f);
        }

    }
    /// <summary>
    /// 打开道具栏按钮
    /// </summary>
    private void OnPropButtonClick()
    {
        // The button is ignored while the gun is collecting balls, so the game cannot be paused
        // partway through a collection.
        if (GameController._instance.mapRoot.shootGun.isCollectBall)
        {
            return;
        }
        SoundManager.Instance.PlaySoundAudio("Click");

        // A time scale of 0 freezes physics and scaled tweens. OnPropCloseButtonClick restores 1
        // and sets OnBattle back to true.
        Time.timeScale = 0;
        mGameData.OnBattle = false;

        propPanel.SetActive(true);
        // The level image inside the panel is only switched on in LevelBattle mode. Nothing here
        // switches it off again.
        if (mGameData.mGameModel == GameModel.LevelBattle)
        {
            propLevelImage.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 停止按钮
    /// </summary>
    private void OnStopButtonClick()
    {
        // Uses the same guard as the prop button. The setting and settlement panels are opened,
        // the current panel is closed through pm, and the game is paused last.
        if (GameController._instance.mapRoot.shootGun.isCollectBall)
        {
            return;
        }
        SoundManager.Instance.PlaySoundAudio("Click");
        mGameData.OnBattle = false;
        GameController._instance.OpenUISetting();
        GameController._instance.OpenUISettlement();
        GameController._instance.pm.CloseCurrentPanel();
        Time.timeScale = 0;
    }
    /// <summary>
    /// 关闭道具栏按钮
    /// </summary>
    private void OnPropCloseButtonClick()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        Time.timeScale = 1;
        propPanel.SetActive(false);
        mGameData.OnBattle = true;
    }
    /// <summary>
    /// 回收球
    /// </summary>
    private void OnCollectBallButton()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        // Delegates entirely to the map. The button lives on the DropDown bar, which
        // ShowBottmBar(2) shows.
        GameController._instance.mapRoot.RecyclingBall();
    }
    /// <summary>
    /// 地震按钮
    /// </summary>
    private void OnEarthquakeButtonClick()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        // Prop counts are keyed by the strings "0" to "4". Earthquake uses "0" and costs 200 gems
        // once its stock is zero.
        if (mGameData.DBPropNums["0"] != 0)
        {
            DataManager.CaculatingPropNum(0, 1);
            GameController._instance.mapRoot.OnEarthquake();
            // The count is read again after CaculatingPropNum. If it is now 0, the diamond icon
            // and the gem price replace the count, matching what ShowPropCount shows for an empty
            // stock.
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
            // The gem path leaves the display unchanged, since it already shows the price. For
            // example, with 150 gems, 150 < 200, so the shop opens and nothing is spent or
            // triggered.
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
    /// <summary>
    /// 小球按钮
    /// </summary>
    private void OnAddBallButtonClick()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        // Works the same way as the earthquake handler, using key "1" and a price of 100 gems. The
        // displayed price and the charged price must stay equal.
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
    /// <summary>
    /// 销毁一层按钮
    /// </summary>
    private void OnDestroyButtonClick()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        // Works the same way using key "2" and a price of 150 gems. The map action is
        // CleanAlayerOfChunk.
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
    /// <summary>
    /// 闪电按钮
    /// </summary>
    private void OnFlashButtonClick()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        // Works the same way using key "3" and a price of 100 gems. The map action is Onlightning.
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
    /// <summary>
    /// 固定按钮
    /// </summary>
    private void OnFixationButtonClick()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        // Works the same way using key "4" and a price of 150 gems. The map action is
        // CreateSingleSquare.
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
    /// 显示各道具个数
    /// </summary>
    private void ShowPropCount()
    {
        // For each prop, a nonzero stock hides the diamond icon and shows the count, and an empty
        // stock shows the icon and the gem price. The prices 200, 100, 150, 100 and 150 must match
        // the amounts the click handlers charge.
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
