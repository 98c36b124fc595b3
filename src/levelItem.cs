/*
 * Drives one level cell on the level selection screen. Awake finds the lock and unlock children
 * and disables the cell's button until OpenLock enables it. OnInit shows 0 to 3 earned stars. A
 * click sets the game into level mode, loads the level layout, resets score data, reads the three
 * star thresholds from the level's battle data, and reports the level start to analytics.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using SimpleJson;

public class levelItem : MonoBehaviour
{
    private int _LevelID;
    public int LevelID
    {
        get
        {
            return _LevelID;
        }
        set
        {
            _LevelID = value;
        }
    }
    public int count;
    public GameObject[] stars;
    //按钮
    private Button levelButton;
    private GameObject lockObj;
    private GameObject unLockObj;
    /// <summary>
    /// Static, so it holds the layout string of the level most recently opened from any cell.
    /// </summary>
    public static string str = string.Empty;// 存储关卡配置数据

    private void Awake()
    {
        lockObj = transform.Find("BG/Lock").gameObject;
        unLockObj = transform.Find("BG/UnLock").gameObject;
        levelButton = transform.Find("BG").GetComponent<Button>();
        levelButton.onClick.AddListener(OnLevelButtonClick);
        // The button starts disabled, so a cell stays unclickable until OpenLock runs.
        levelButton.enabled = false;
    }
    private void Start()
    {

    }
    /// <summary>
    /// starCount runs from 0 to 3. For 1 and 2 stars, stars needs at least three entries; other
    /// values leave the stars unchanged.
    /// </summary>
    public void OnInit(int starCount)
    {
        if (starCount == 0)
        {
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].SetActive(false);
            }
        }
        else if (starCount == 1)
        {
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].SetActive(false);
                // Each pass hides stars[i] and then turns stars[0] back on, so only the first star
                // ends up visible.
                stars[0].SetActive(true);
            }
        }
        else if (starCount == 2)
        {
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].SetActive(true);
                // Each pass shows stars[i] and then hides stars[2]. With three stars, 0 and 1 end
                // up visible and 2 hidden.
                stars[2].SetActive(false);
            }
        }
        else if (starCount == 3)
        {
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].SetActive(true);
            }
        }
    }
    /// <summary>
    /// 打开锁定 更新数据显示
    /// </summary>
    public void OpenLock()
    {
        // The button is looked up again, so this still works if it runs before Awake has assigned
        // levelButton.
        levelButton = transform.Find("BG").GetComponent<Button>();
        levelButton.enabled = true;
        lockObj.SetActive(false);
        unLockObj.SetActive(true);
    }

    public bool IsUnLock()
    {
        // Unlock state is read from the visibility of the unlock child, so it follows OpenLock and
        // not a stored flag.
        return unLockObj.activeSelf;
    }

    private void OnLevelButtonClick()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        // currentLevel is set before the battle data is read, so the key "level" + currentLevel
        // matches the layout key. For LevelID 5, both keys are "level5".
        mGameData.mGameModel = GameModel.LevelBattle;
        GameController._instance.OpenUIBattle();
        GameController._instance.mapRoot.shootGun.InitBallList();
        mGameData.gainScore = 0;
        mGameData.currentLevel = LevelID;
        // The layout loads before the star thresholds are checked, so a level with missing
        // thresholds still opens.
        str = GameController._instance.mapRoot.levelBuilder.GetLevelData("level" + LevelID);
        GameController._instance.mapRoot.levelBuilder.LoadLevelUsingStr(str);
        PanelManager.instance.uiBattle.ShowPreview();
        mGameData.CurrentScore = 0;
        mGameData.successStars = 0;
        GameController._instance.mapRoot.OnBattle();
        string battlestr = GameController._instance.mapRoot.levelBuilder.GetBattleData("level" + mGameData.currentLevel);
        JsonObject mbattleData = SimpleJson.SimpleJson.DeserializeObject(battlestr) as JsonObject;
        // If any threshold string is empty, the method logs and returns. ReStarScroll, the
        // analytics report and the diamond display are then skipped.
        if (mbattleData.GetString("OneStart").Equals(string.Empty) || mbattleData.GetString("TwoStart").Equals(string.Empty) || mbattleData.GetString("ThreeStart").Equals(string.Empty))
        {
            Debug.LogError("关卡编辑器没有 记录星级信息");
            return;
        }
        // int.Parse throws on a non-numeric threshold string.
        mGameData.oneStar = int.Parse(mbattleData.GetString("OneStart"));
        mGameData.twoStar = int.Parse(mbattleData.GetString("TwoStart"));
        mGameData.threeStar = int.Parse(mbattleData.GetString("ThreeStart"));
        PanelManager.instance.uiBattle.ReStarScroll();
        //打点
        Umeng.GA.StartLevel("Level-" + mGameData.currentLevel);
        //更新钻石显示
        GameController._instance.mapRoot.ShowDiamond();
    }
}
