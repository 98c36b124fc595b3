/*
 * A numbered block that loses points when hit and breaks at zero. OnRaycast subtracts the attack
 * from Score, updates the label, and flashes and shifts the hue of normal blocks. On reaching zero
 * or below it plays the break effect, hides the block, adds to the running score, floats the
 * gained points, refreshes the battle panel for the current game mode and drops a gem if it
 * carries a diamond. initChunk sets up the score and colour for a new block, while ResetChunk only
 * turns sprite, collider and label back on.
 */
using UnityEngine;
using DG.Tweening;

public class ChunkCollider : BaseCollider
{
    [SerializeField] protected ColliderSquareType squareType = ColliderSquareType.Normal;   //砖块类型
    [SerializeField]
    private int mScore;
    public int Score
    {
        get
        {
            return mScore;
        }

        set
        {
            mScore = value;
        }
    }
    /// <summary>
    /// Each break raises gainScore by this step and then adds the new gainScore to CurrentScore, so
    /// from a gainScore of 0 successive breaks add 10, 20, 30 and so on.
    /// </summary>
    int scoreStep = 10;
    public int TotalScore;
    TextMesh uiText = null;
    public TextMesh UIText
    {
        get
        {
            if (uiText == null)
            {
                this.uiText = transform.Find("Text").GetComponent<TextMesh>();
            }

            return uiText;
        }
    }

    TextMesh scoreText = null;
    /// <summary>
    /// Damage taken since the last hue step; ColorChange clears it after each 10.
    /// </summary>
    [SerializeField]
    private int DesScore;
    [SerializeField]
    private Color totalColor;

    public bool isDiamond;

    public ColliderSquareType SquareType
    {
        get
        {
            return squareType;
        }
    }

    public bool isSquare = true;    // 用于判定是否是砖头
    private float H;
    private float S;
    private float B;
    Color hightColor;
    [HideInInspector]
    public GameObject EffectBoom = null;
    public virtual void Awake()
    {
        mboxCollier = GetComponent<Collider2D>();
        scoreText = transform.Find("Text (1)").GetComponent<TextMesh>();
        // Parks the floating score label off-screen at (-10, -10, -10) until a break uses it.
        scoreText.transform.position = Vector3.one * -10;
        EffectBoom = transform.Find("boom").gameObject;
        // default(ColliderSquareType) is the enum's zero value, so a type left at zero is coloured
        // like Normal.
        if (squareType == ColliderSquareType.Normal || squareType == default(ColliderSquareType))
        {
            ColorInit();
        }
        isDestory = false;
        // Keeps the serialized starting score; initChunk does not update it.
        TotalScore = Score;
    }

    private void Start()
    {
        // Copies this block's score into the shared game data; with several blocks, whichever
        // starts last sets the value.
        mGameData.squareScore = mScore;
    }

    public override void HideThisCollider()
    {
        base.HideThisCollider();
        UIText.gameObject.SetActive(false);
    }

    public override void ShowThisCollider()
    {
        base.ShowThisCollider();
        UIText.gameObject.SetActive(true);
    }

    public virtual void initChunk(int score)
    {
        this.Score = score;
        this.UIText.text = Score.ToString();
        this.isDestory = false;
        if (squareType == ColliderSquareType.Normal || squareType == default(ColliderSquareType))
        {
            ColorInit();
        }
        this.isDiamond = false;
    }

    public virtual void ResetChunk()
    {
        mSprite.enabled = true;
        mboxCollier.enabled = true;
        UIText.gameObject.SetActive(true);
    }

    public void ColorInit()
    {
        if (this.isDiamond)
        {
            return;
        }
        hightColor = new Color(255 / 255f, 216 / 255f, 220 / 255f, 255 / 255f);
        H = 353f;
        S = 155f;
        B = 207f;
        // Integer division lowers the hue by 5 for each full 10 points, e.g. Score 37 gives 352 -
        // 15 = 337; scores of 150 and above reach the 277 floor.
        H = 352 - 5 * (Score / 10);
        H = Mathf.Clamp(H, 277, 353);
        // HSBColor takes components from 0 to 1, so hue is divided by 359 and saturation and
        // brightness by 255.
        totalColor = new HSBColor(H / 359f, S / 255f, B / 255f).ToColor();
        mSprite.color = totalColor;
    }

    public void ColorChange()
    {
        if (isDiamond)
        {
            totalColor = Color.white;
        }
        // After each 10 damage the hue moves 5 back toward 353, undoing one step of ColorInit.
        if (DesScore >= 10 && !isDiamond)
        {
            DesScore = 0;
            H += 5f;
            H = Mathf.Clamp(H, 277, 353);
            totalColor = new HSBColor(H / 359f, S / 255f, B / 255f).ToColor();
            mSprite.color = totalColor;
        }
        // The highlight shows for 0.01 seconds through the logic scheduler, then the stored colour
        // returns.
        mSprite.color = hightColor;
        GameController._instance.mLogicScheduler.Schedule(() =>
        {
            mSprite.color = totalColor;
            return;
        }, 0.01f);
    }

    public override void OnRaycast(int atk)
    {
        // Later hits on a broken block are ignored.
        if (isDestory)
            return;

        SoundManager.Instance.PlaySoundAudio("Brick");
        // Score can drop below zero, e.g. Score 1 hit with attack 2 leaves -1, which still breaks
        // the block.
        Score -= atk;
        DesScore += atk;
        UIText.text = Score.ToString();
        if (squareType == ColliderSquareType.Normal || squareType == default(ColliderSquareType))
        {
            ColorChange();
        }
        if (Score <= 0)
        {
            if (squareType == ColliderSquareType.Boom)
            {
                SoundManager.Instance.PlayBoomAudio();
            }
            EffectBoom.SetActive(true);

            mSprite.enabled = false;
            mboxCollier.enabled = false;
            UIText.gameObject.SetActive(false);
            isDestory = true;
            mGameData.gainScore += scoreStep;
            mGameData.CurrentScore += mGameData.gainScore;
            // The label starts at the block's centre and rises to local y 1 over 0.5 seconds, then
            // is parked off-screen again.
            scoreText.transform.localPosition = Vector3.zero;
            scoreText.text = mGameData.gainScore.ToString();
            scoreText.transform.DOLocalMove(new Vector3(scoreText.transform.localPosition.x, 1, -10), 0.5f, false).OnComplete(() =>
            {
                scoreText.transform.position = Vector3.one * -10;
            });
            // Only these three modes get a panel refresh; in any other mode the score changes
            // without one.
            if (mGameData.mGameModel == GameModel.LevelBattle)
            {
                PanelManager.instance.uiBattle.ShowScore();
                PanelManager.instance.uiBattle.ShowStarScroll();
            }
            else if (mGameData.mGameModel == GameModel.H_Battle)
            {
                PanelManager.instance.uIH_Battle.ShowScore();
                PanelManager.instance.uIH_Battle.ShowStarScroll();
            }
            else if (mGameData.mGameModel == GameModel.C_Battle)
            {
                PanelManager.instance.uILoopBattle.ShowScore();
                PanelManager.instance.uILoopBattle.ShowStarScroll();
            }

            if (isDiamond)
            {
                GameController._instance.mapRoot.GemFallDownEffectFunc(this.transform.localPosition);   //爆掉时钻石掉落特效
                GameController._instance.mapRoot.diamondCount++;
            }            
            HideThisCollider();
        }
    }

    /// <summary>
    /// 显示爆炸特效
    /// </summary>
    public void ShowEffect()
    {
        EffectBoom.SetActive(true);
    }
}
