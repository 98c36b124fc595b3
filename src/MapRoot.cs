/*
 * Runs the block board of a ball-shooting battle. It gathers the level's colliders into one shared
 * list, moves blocks down a row each round, flags blocks near the bottom for a warning animation,
 * and decides win or loss from which blocks are still live. Prop effects act on that same list:
 * clearing the lowest row, a board-wide hit, timed blast waves, random obstacles, extra balls and
 * temporary fixed rows. Every object those effects spawn is kept in a temporary list that
 * DeleteTempPropObj destroys at round end, reset or exit. In the loop mode a new top row is drawn
 * each round by weight from shared game-data tables, with durability scaled by a round counter.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using GracesGames._2DTileMapLevelEditor.Scripts.LevelBuilder;
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 方块地图的父类
/// </summary>
public class MapRoot : MonoBehaviour
{
    /// <summary>
    /// Animator on the child named "Dangerous"; Update enables it while dangerousSquare has
    /// entries, and HideAnim switches it off.
    /// </summary>
    Animator dangerousAnim;
    private Sprite diamondSprite;

    /// <summary>
    /// Must be assigned before Start, which reads the tile parent, the level transforms and the
    /// tile prefabs from it.
    /// </summary>
    public LevelBuilder levelBuilder;


    /// <summary>
    /// Overwritten in Start with the level builder's tile parent. It is the parent for every
    /// spawned effect and obstacle, so they share the board's offset and scale.
    /// </summary>
    [SerializeField]
    Transform _tileLevelTran;


    [HideInInspector]
    public ShootGun shootGun;//持有类

    /// <summary>
    /// Set by RecyclingBall to the drop point's x relative to this object's x, with y fixed at 0.
    /// </summary>
    public Vector2 tempDropPoint;//记录临时填点位置


    private bool _InRound;//变下一关
    private bool isDangerous = false;
    private bool isCanMove = false;
    /// <summary>
    /// Reset to true at the start of each round check and cleared by any live non-fixation chunk;
    /// GameResult reads it after GameVictory.
    /// </summary>
    private bool isVictory = true;
    /// <summary>
    /// Central list that every board method walks. It is filled by initlevel, ResetSquare or the
    /// loop mode's Show.
    /// </summary>
    private List<BaseCollider> _baseColliders = null;//方块的基类
    public List<BaseCollider> BaseColliders { get { return _baseColliders; } }
    /// <summary>
    /// Every object spawned by props and effects ends up here, so DeleteTempPropObj can remove them
    /// all at once.
    /// </summary>
    private List<GameObject> _tempPropBaseList = null;//临时方块的基类
    /// <summary>
    /// Board clone built once by ShowPreview and reused until DesPreview destroys it.
    /// </summary>
    GameObject preview;
    private GameObject fixationObj;
    public GameObject flashEffect;//横向闪电
    public int diamondCount;

    /// <summary>
    /// Number of diamonds ShowDiamond converts in one call.
    /// </summary>
    int diamond;

    private static Dictionary<string, int> bj; //保存数据的无序集合
    /// <summary>
    /// Sum of the durability table's weights, recomputed by CreateLoopPatternBlock before each row.
    /// </summary>
    int maxNum;
    GameObject ballFallDownEffect;//小球掉落特效
    GameObject GemFallDownEffect;//宝石掉落特效
    /// <summary>
    /// OnRandomPropObj picks index 0 or 1, so this array needs at least two entries.
    /// </summary>
    public GameObject[] barColliders;//随机出现的障碍物

    Transform newObject;
    /// <summary>
    /// Tile prefabs from the level builder; loop table entry j spawns _tiles[j - 1].
    /// </summary>
    List<Transform> _tiles;

    /// <summary>
    /// Sum of the loop table's weights. Show rolls in [0, totalNum).
    /// </summary>
    int totalNum;//道具概率
    /// <summary>
    /// Chunks found at or below the warning line by Move2NextRound. Update drops entries whose
    /// score reaches 0, and HideAnim empties it.
    /// </summary>
    List<UnityEngine.GameObject> dangerousSquare = new List<GameObject>();
    private float tmerrrr = 2;

    Transform parent;
    /// <summary>
    /// Free grid cells collected by Onlightning; OnRandomPropObj removes each cell it uses.
    /// </summary>
    List<Vector2> v2Pos = new List<Vector2>();//闪电

    /// <summary>
    /// Loop-mode row counter. initLoopModel resets it to 0, and each new row raises it by one
    /// before durabilities are rolled from it.
    /// </summary>
    public int CurrenNum;

    #region Unity回调

    /// <summary>
    /// Builds both lists and finds the gun and warning animator, so this object needs children
    /// named "ShootGun" and "Dangerous" before any other method runs.
    /// </summary>
    private void Awake()
    {
        ballFallDownEffect = Resources.Load<GameObject>("Prefab/AddBallFallEffect");
        GemFallDownEffect = Resources.Load<GameObject>("Prefab/GemFallEffect");
        _tempPropBaseList = new List<GameObject>();
        _baseColliders = new List<BaseCollider>();
        shootGun = transform.Find("ShootGun").GetComponent<ShootGun>();
        dangerousAnim = transform.Find("Dangerous").GetComponent<Animator>();
    }
    // Use this for initialization
    void Start()
    {
        // Fixed-block prefab for CreateSingle and diamond sprite for ShowDiamond; both load here,
        // so those methods need Start to have run.
        fixationObj = Resources.Load<GameObject>("Prefab/Square/FixationSquare");
        diamondSprite = Resources.Load<Sprite>("Prefab/Textures/DiamondSquare");
        // _tileLevelTran and parent end up as the same transform, so the raise here and the half
        // scale below both apply to the whole board.
        _tileLevelTran = levelBuilder.TileLevelParent.transform;
        _tileLevelTran.transform.position = new Vector3(0, 0.9f, 0);
        dangerousAnim.enabled = false;

        _tiles = levelBuilder._tiles;
        parent = levelBuilder.TileLevelParent.transform;
        parent.transform.localScale = Vector3.one * 0.5f;
    }

    // Update is called once per frame
    void Update()
    {
        // While warning blocks exist and the settlement panel's flag is off, the animation is kept
        // on and blocks whose score fell to 0 or below are removed. Once the list empties,
        // HideAnim runs.
        if (dangerousSquare.Count > 0 && !PanelManager.instance.uiSettlement.isBack)
        {
            dangerousAnim.gameObject.SetActive(true);
            dangerousAnim.enabled = true;

            for (int i = 0; i < dangerousSquare.Count; i++)
            {
                ChunkCollider squareCollider = dangerousSquare[i].GetComponent<ChunkCollider>();
                if (squareCollider.Score <= 0)
                {
                    dangerousSquare.Remove(dangerousSquare[i]);
                }
                // Sets the settlement flag back to false on every pass of the loop, so it is false
                // after any frame with at least one warning entry.
                PanelManager.instance.uiSettlement.isBack = false;
            }


        }
        else if (dangerousSquare.Count <= 0 && dangerousAnim.enabled)
        {
            HideAnim();
        }


    }
    /// <summary>
    /// 隐藏危险过界动画
    /// </summary>
    public void HideAnim()
    {
        // Resets the warning state together with its list, so the next chunk Move2NextRound flags
        // also replays the warning sound.
        isDangerous = false;
        dangerousAnim.enabled = false;
        dangerousAnim.transform.gameObject.SetActive(false);

        dangerousSquare.Clear();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void initlevel()
    {
        // Rebuilds the list from the level's transforms, snaps each collider's grid cell from its
        // local position, and shows only live rows below 13. Rows from 13 up stay hidden until
        // they move down.
        _baseColliders.Clear();
        for (int i = 0; i < levelBuilder._LevelTran.Count; i++)
        {
            _baseColliders.Add(levelBuilder._LevelTran[i].GetComponent<BaseCollider>());
        }
        for (int i = 0; i < _baseColliders.Count; i++)
        {
            // The int casts truncate toward zero: a local position of (3.9, 7.2) becomes cell (3,
            // 7).
            _baseColliders[i].SetingLocalPosition((int)_baseColliders[i].transform.localPosition.x, (int)_baseColliders[i].transform.localPosition.y);

            if (_baseColliders[i].transform.localPosition.y < 13 && !(_baseColliders[i].isDestory))
            {

                _baseColliders[i].ShowThisCollider();
            }
            else
            {
                _baseColliders[i].HideThisCollider();
            }
        }

    }
    public void ShowDiamond()
    {
        // Int Random.Range excludes the upper bound, so this is 2 or 3. With only two eligible
        // squares and a roll of 3, the cap below lowers it to 2.
        diamond = UnityEngine.Random.Range(2, 4);//产生宝石的数量
        // No more than the square chunks that are not diamonds yet, so the draw below always ends.
        int squares = 0;
        for (int i = 0; i < _baseColliders.Count; i++)
        {
            ChunkCollider chunk = _baseColliders[i] as ChunkCollider;
            if (_baseColliders[i].colliderType == ColliderType.Chunk && chunk.isSquare && !chunk.isDiamond)
                squares++;
        }
        diamond = Math.Min(diamond, squares);
        for (int i = 0; i < diamond;)
        {
            // Draws until that many distinct square chunks are found. The else branch rerolls
            // into a value the loop then discards.
            int r = UnityEngine.Random.Range(0, _baseColliders.Count);
            if (_baseColliders[r].colliderType == ColliderType.Chunk)
            {

                ChunkCollider baseCollider = _baseColliders[r] as ChunkCollider;
                if (baseCollider.isSquare && !baseCollider.isDiamond)
                {
                    // Setting isDiamond here keeps the same square from being counted twice by the
                    // draw.
                    _baseColliders[r].mSprite.sprite = diamondSprite;
                    _baseColliders[r].mSprite.color = Color.white;
                    baseCollider.isDiamond = true;
                    i++;
                }

            }
            else
            {
                r = UnityEngine.Random.Range(0, _baseColliders.Count);
            }

        }
    }
    /// <summary>
    ///显示
    /// </summary>
    public void ShowPreview()
    {
        // A preview made earlier is shown again as it is, so it keeps the board as it was when
        // cloned until DesPreview runs.
        if (preview != null)
        {
            preview.SetActive(true);
            return;
        }
        // Clones the whole board with all its children at 0.35 scale. Each sprite is drawn at
        // sorting order 20 and scaled 1.1 so the small copy sits above the play field.
        preview = UnityEngine.Object.Instantiate(_tileLevelTran.gameObject, new Vector3(0.8f, 0.5f, 0), Quaternion.identity);
        preview.transform.localScale = Vector3.one * 0.35f;
        SpriteRenderer[] renderers = preview.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].sortingOrder = 20;
            renderers[i].gameObject.transform.localScale = Vector3.one * 1.1f;
        }

    }
    /// <summary>
    /// 影藏预览
    /// </summary>
    public void HidePreview()
    {
        if (preview != null)
        {
            preview.SetActive(false);
        }
    }
    /// <summary>
    /// 销毁预览
    /// </summary>
    public void DesPreview()
    {
        // Clearing the reference makes the next ShowPreview build a fresh clone of the current
        // board.
        if (preview != null)
        {
            UnityEngine.Object.Destroy(preview);
            preview = null;
        }


    }
    /// <summary>
    /// 重置
    /// </summary>
    public void ResetSquare()
    {

        // Appends every child of the tile parent without clearing the list first.
        for (int i = 0; i < levelBuilder.TileLevelParent.transform.childCount; i++)
        {
            _baseColliders.Add(levelBuilder.TileLevelParent.transform.GetChild(i).GetComponent<BaseCollider>());
        }

    }
    /// <summary>
    /// Entry point for a level battle; it rebuilds the collider list from the level builder.
    /// </summary>
    public void OnBattle()
    {


        initlevel();
    }
    void TimedAcceleration()
    {
    }
    /// <summary>
    /// 下一个回合
    /// </summary>
    public void Move2NextRound()
    {
        // Runs between rounds. When no balls are in play, time scale and the gun's speed-up state
        // go back to their defaults. Each collider is then checked: used props with one round left
        // are hidden, chunks get their color reset and switches closed, and any collider whose
        // Judge returns false moves down one row. Warning and loss checks read positions from
        // before this round's move. After the loop, the level mode checks for victory and the loop
        // mode adds a new top row.
        if (mGameData.BallNum == 0)
        {
            Time.timeScale = 1;
            shootGun.times = 2;
            shootGun.canPlusSpeed = false;
            shootGun.timer = 8;
        }
        isVictory = true;//是否胜利
        mGameData.gainScore = 0;//清空掉落的积分
        //在获得下一局方块图形前,检查当前方块图形是否都移动到指定位置
        for (int i = 0; i < _baseColliders.Count; i++)
        {
            if (_baseColliders[i].colliderType == ColliderType.Prop)
            {
                var collider = _baseColliders[i] as PropBaseCollider;
                //到期时间的方块要销毁
                if (collider.LiveRound - 1 == 0 && collider.HasUsed)
                {
                    collider.gameObject.SetActive(false);
                }
                isCanMove = collider.Judge();
            }
            else if (_baseColliders[i].colliderType == ColliderType.Chunk)
            {
                var collider = _baseColliders[i] as ChunkCollider;
                // Normal and diamond squares go back to their base look, undoing any diamond set
                // by ShowDiamond.
                if (collider.SquareType == ColliderSquareType.Normal || collider.SquareType == ColliderSquareType.Diamond)//宝石变回去
                {
                    collider.ColorInit();
                }
                //初始化启闭方块
                if (!collider.isDestory && collider.SquareType == ColliderSquareType.Switch)
                {
                    var chunk = collider as SwitchChunkCollider;
                    chunk.SetClose();
                    chunk.CloseAction();
                }
                // Fixation chunks set isCanMove to true, so they never move down.
                if (collider.SquareType != ColliderSquareType.fixation)
                    isCanMove = collider.Judge();
                else
                    isCanMove = true;
                //是否进入危险区域
                if (collider.transform.localPosition.y <= 2.1f && !collider.isDestory)
                {

                    // The sound plays only when the first entry is added to an empty list.
                    if (dangerousSquare.Count <= 0)//在接近界线前播放提示音效
                        SoundManager.Instance.PlayWarningAudio();
                    dangerousSquare.Add(collider.gameObject);
                    isDangerous = true;
                }
                else
                {
                    isDangerous = false;
                }

                //界面胜利条件
                if (!collider.isDestory && collider.SquareType != ColliderSquareType.fixation)
                {
                    isVictory = false;


                }
                // A live, active chunk at or below 1.1 ends the battle and opens the mode's reborn
                // panel. The loop continues, so the rest of the board still updates.
                if (collider.transform.localPosition.y <= 1.1f && collider.isActiveAndEnabled && !collider.isDestory)
                {
                    mGameData.OnBattle = false;
                    //失败，弹出失败页面
                    if (mGameData.mGameModel == GameModel.LevelBattle)
                    {
                        GameController._instance.OpenUISettlement();
                        PanelManager.instance.uiSettlement.ShowRebornPanel();
                    }
                    else if (mGameData.mGameModel == GameModel.C_Battle)
                    {
                        GameController._instance.OpenUILoopResult();
                        PanelManager.instance.uILoopResult.ShowRebornPanel();
                    }

                }
            }

            // Pos_y changes at once, while the transform catches up over the 0.25 s bounce tween.
            // Reads of localPosition right after this still see the old row.
            if (!isCanMove)
            {
                _baseColliders[i].Pos_y--;
                _baseColliders[i].transform.DOLocalMove(new Vector3(_baseColliders[i].transform.localPosition.x, _baseColliders[i].transform.localPosition.y - 1, 0), 0.25f).SetEase(Ease.OutBounce);
            }
        }
        if (mGameData.mGameModel == GameModel.LevelBattle)
        {
            PanelManager.instance.uiBattle.ShowBottmBar(1);
            // The level is won when no live non-fixation chunk remained in the loop above.
            if (isVictory)//游戏胜利
            {
                Debug.LogError("游戏胜利");
                mGameData.OnBattle = false;
                dangerousAnim.gameObject.SetActive(false);
                GameController._instance.OpenUISettlement();
                PanelManager.instance.uiSettlement.ShowSuccessPlane();
            }
        }
        else if (mGameData.mGameModel == GameModel.C_Battle)
        {
            PanelManager.instance.uILoopBattle.ShowBottmBar(1);

            // Adds the new row at y 12 after the existing blocks have been told to move down.
            CreateLoopPatternBlock();
        }
        // Scheduled 0.3 s later, just after the 0.25 s tweens end, so the 13-row visibility cut
        // uses the moved positions.
        GameController._instance.mLogicScheduler.Schedule(delegate
        {

            //顶层显示
            for (int i = 0; i < _baseColliders.Count; i++)
            {

                if (_baseColliders[i].transform.localPosition.y < 13 && !(_baseColliders[i].isDestory))
                {
                    _baseColliders[i].ShowThisCollider();
                }
                else
                {
                    _baseColliders[i].HideThisCollider();
                }
            }
        }, 0.3f, string.Empty);
        DeleteTempPropObj();//删除临时道具集合

    }
    //非正常模式通关
    public void GameVictory()
    {
        // Clears isVictory at the first live non-fixation chunk and returns. With none left and a
        // current score at or below 0, it ends the battle with the fail panel. Otherwise isVictory
        // stays true for GameResult.
        isVictory = true;
        for (int i = 0; i < _baseColliders.Count; i++)
        {


            if (_baseColliders[i].colliderType == ColliderType.Chunk)
            {
                var collider = _baseColliders[i] as ChunkCollider;
                //执行相关操作
                if (!collider.isDestory && collider.SquareType != ColliderSquareType.fixation)
                {
                    isVictory = false;
                    break;

                }

            }
        }
        if (!isVictory)
        {
            return;
        }
        if (mGameData.CurrentScore <= 0)
        {
            isVictory = false;
            mGameData.OnBattle = false;
            GameController._instance.mapRoot.HideAnim();
            PanelManager.instance.uiSettlement.ShowFailPlane();//失败
            return;
        }
    }
    #region UI按钮
    /// <summary>
    /// 重置地图
    /// </summary>
    public void ResetMapObj()
    {
        // Recalls all balls, shows every collider, gives props a fresh InitProp(1) and resets
        // chunks. The 0.6 s callback that RecyclingBall schedules still runs after this returns.
        RecyclingBall();
        for (int i = 0; i < _baseColliders.Count; i++)
        {
            _baseColliders[i].ShowThisCollider();
            if (_baseColliders[i].colliderType == ColliderType.Prop)
            {

                var collider = _baseColliders[i] as PropBaseCollider;//道具初始化
                collider.InitProp(1);
            }
            if (_baseColliders[i].colliderType == ColliderType.Chunk)
            {

                var collider = _baseColliders[i] as ChunkCollider;//方块初始化
                collider.ResetChunk();
            }
        }

        shootGun.InitBallList();//初始化射击的子弹
        DeleteTempPropObj();//删除临时道具集合

    }
    /// <summary>
    /// 返回关卡界面
    /// </summary>
    public void GoLevelHome()
    {
        // Destroys every collider object but leaves the list as is; initlevel and initLoopModel
        // clear it before the next use.
        for (int i = 0; i < _baseColliders.Count; i++)
        {

            Destroy(_baseColliders[i].gameObject);
        }
        shootGun.InitBallList();
        DataManager.LoadLevelStarInfo();
        HideAnim();
        DeleteTempPropObj();//删除临时道具集合
        PanelManager.instance.uiMain.UpdateTotalStar();
        DataManager.SavePlayerDataNormal();
        // Switching the model to the level screen also turns off the mode-specific branches in
        // RecyclingBall and Move2NextRound.
        mGameData.mGameModel = GameModel.UILevel;
    }
    #endregion
    #region UI区
    /// <summary>
    /// 回收子弹
    /// </summary>
    public void RecyclingBall()
    {
        // The isCollectBall flag makes repeat calls do nothing until the scheduled callback clears
        // it. Each ball stops, loses its collision and flies back along its Bezier path. The trip
        // lasts longer for more distant balls: at distance 4 it takes 0.4 s, above 4.5 it takes
        // 0.5 s, and at 2.8 or less it takes 0.2 s.
        if (!shootGun.isCollectBall)
        {
            shootGun.isCollectBall = true;
            shootGun.canPlusSpeed = false;
            mGameData.hasDropPoint = true;
            // The y is fixed at 0, while the x is taken relative to the map root's x.
            tempDropPoint = new Vector2(mGameData.dropPoint.x - GameController._instance.mapRoot.transform.position.x, 0);
            for (int i = 0; i < shootGun.Balllist.Count; i++)
            {
                BaseBall tempBall = shootGun.Balllist[i];
                tempBall.StopMoving();
                //回收子弹
                tempBall.SetMove2placement(true);
                //关闭小球的碰撞
                tempBall.GetComponent<Collider2D>().enabled = false;

                float dis = Vector2.Distance(tempDropPoint, tempBall.transform.position);

                float seconds = 0;
                if (dis > 4.5f)
                {
                    seconds = .5f;
                }
                else if (dis > 3.5f)
                {
                    seconds = .4f;
                }
                else if (dis > 2.8f)
                {
                    seconds = .3f;
                }
                else
                {
                    seconds = .2f;
                }
                // A moved drop point sends balls to tempDropPoint; the origin sends them to the
                // raw drop x at y 0.
                if (mGameData.dropPoint != mGameData.Origin)
                {
                    tempBall.Bezier.InitEmit(tempBall.transform.position, tempDropPoint, null, seconds); //设置小球的移动 如果是从非初始点开始从设置的方块移动
                }
                else
                {
                    tempBall.Bezier.InitEmit(tempBall.transform.position, new Vector2(mGameData.dropPoint.x, 0), null, seconds);//设置小球的初始化移动位置 如果是从初始点开始移动
                }
            }
            // 0.6 s is longer than the longest 0.5 s flight, so every ball has arrived when the
            // count label is refreshed and collisions come back.
            GameController._instance.mLogicScheduler.Schedule(delegate
            {
                // If the battle ended during the recall, the UI update is skipped.
                if (!mGameData.OnBattle)
                {
                    shootGun.isCollectBall = false;
                    return;
                }
                // At a moved drop point the label shows the list count there. At the origin it
                // uses the first ball's position and ballNum, so Balllist must not be empty.
                if (mGameData.dropPoint != mGameData.Origin)
                {
                    if (mGameData.mGameModel == GameModel.LevelBattle)
                    {
                        PanelManager.instance.uiBattle.ShowBallCount(mGameData.dropPoint, shootGun.Balllist.Count, true);//显示
                    }
                    else if (mGameData.mGameModel == GameModel.H_Battle)
                    {
                        PanelManager.instance.uIH_Battle.ShowBallCount(mGameData.dropPoint, shootGun.Balllist.Count, true);//显示
                    }
                    else if (mGameData.mGameModel == GameModel.C_Battle)
                    {
                        PanelManager.instance.uILoopBattle.ShowBallCount(mGameData.dropPoint, shootGun.Balllist.Count, true);
                    }
                }
                else
                {
                    if (mGameData.mGameModel == GameModel.LevelBattle)
                    {
                        PanelManager.instance.uiBattle.isFirst = true;
                        PanelManager.instance.uiBattle.ShowBallCount(shootGun.Balllist[0].transform.position, shootGun.ballNum, true);

                    }
                    else if (mGameData.mGameModel == GameModel.H_Battle)
                    {
                        PanelManager.instance.uIH_Battle.isFirst = true;
                        PanelManager.instance.uIH_Battle.ShowBallCount(shootGun.Balllist[0].transform.position, shootGun.ballNum, true);
                    }
                    else if (mGameData.mGameModel == GameModel.C_Battle)
                    {
                        PanelManager.instance.uILoopBattle.isFirst = true;
                        PanelManager.instance.uILoopBattle.ShowBallCount(shootGun.Balllist[0].transform.position, shootGun.ballNum, true);
                    }
                }
                // Resetting BallNum to 0 lets the next Move2NextRound restore the time scale and
                // gun timers.
                mGameData.BallNum = 0;
                for (int i = 0; i < shootGun.Balllist.Count; i++)
                {
                    shootGun.Balllist[i].GetComponent<Collider2D>().enabled = true;
                }
                shootGun.isCollectBall = false;
            }, 0.6f, string.Empty);
        }
    }

    #endregion
    #region 道具特效区
    /// <summary>
    /// 爆炸计算方块
    /// </summary>
    /// <param name="boomPos"></param>
    public void CaculateBoom(Vector2 boomPos)
    {
        // Hits live chunks in a pattern around boomPos in board-local grid units. Indices 0–3 are
        // the four neighbours, 4–7 the diagonals, and 8–11 the straight cells two steps away. Each
        // index is multiplied by 0.04 s in BoomAction, so the blast spreads outward. With boomPos
        // (3,5), the chunk at (3,6) is hit at once, (4,6) at 0.16 s and (1,5) at 0.4 s.
        for (int i = 0; i < _baseColliders.Count; i++)
        {
            if (_baseColliders[i].colliderType == ColliderType.Chunk)
            {
                if (_baseColliders[i].isDestory)
                {
                    continue;
                }
                // Positions are compared with exact float equality, so this relies on blocks
                // sitting on whole-number coordinates.
                if (_baseColliders[i].transform.localPosition.x == boomPos.x)
                {
                    if (_baseColliders[i].transform.localPosition.y == boomPos.y + 1)
                    {
                        BoomAction(0, _baseColliders[i]);
                    }
                    else if (_baseColliders[i].transform.localPosition.y == boomPos.y - 1)
                    {
                        BoomAction(1, _baseColliders[i]);
                    }
                    else if (_baseColliders[i].transform.localPosition.y == boomPos.y + 2)
                    {
                        BoomAction(8, _baseColliders[i]);
                    }
                    else if (_baseColliders[i].transform.localPosition.y == boomPos.y - 2)
                    {
                        BoomAction(9, _baseColliders[i]);
                    }
                }
                if (_baseColliders[i].transform.localPosition.y == boomPos.y)
                {
                    if (_baseColliders[i].transform.localPosition.x == boomPos.x - 1)
                    {
                        BoomAction(2, _baseColliders[i]);
                    }
                    else if (_baseColliders[i].transform.localPosition.x == boomPos.x + 1)
                    {
                        BoomAction(3, _baseColliders[i]);
                    }
                    else if (_baseColliders[i].transform.localPosition.x == boomPos.x - 2)
                    {
                        BoomAction(10, _baseColliders[i]);
                    }
                    else if (_baseColliders[i].transform.localPosition.x == boomPos.x + 2)
                    {
                        BoomAction(11, _baseColliders[i]);
                    }
                }

                if (_baseColliders[i].transform.localPosition.y == boomPos.y + 1)
                {
                    if (_baseColliders[i].transform.localPosition.x == boomPos.x + 1)
                    {
                        BoomAction(4, _baseColliders[i]);
                    }
                }
                if (_baseColliders[i].transform.localPosition.y == boomPos.y - 1)
                {
                    if (_baseColliders[i].transform.localPosition.x == boomPos.x + 1)
                    {
                        BoomAction(5, _baseColliders[i]);
                    }
                }
                if (_baseColliders[i].transform.localPosition.y == boomPos.y + 1)
                {
                    if (_baseColliders[i].transform.localPosition.x == boomPos.x - 1)
                    {
                        BoomAction(6, _baseColliders[i]);
                    }
                }
                if (_baseColliders[i].transform.localPosition.y == boomPos.y - 1)
                {
                    if (_baseColliders[i].transform.localPosition.x == boomPos.x - 1)
                    {
                        BoomAction(7, _baseColliders[i]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 爆炸特效
    /// </summary>
    /// <param name="index"></param>
    /// <param name="collider"></param>
    void BoomAction(int index, BaseCollider collider)
    {
        // The 9999 damage lands only if the battle is still running when the delay ends.
        GameController._instance.mLogicScheduler.Schedule(delegate
        {
            if (mGameData.OnBattle)
            {
                collider.OnRaycast(9999);
            }

        }, 0.04f * index, string.Empty);
    }
    //道具一消除本层砖块
    public void CleanAlayerOfChunk()
    {
        // Does nothing outside battle.
        if (!mGameData.OnBattle)
            return;
        // Stays int.MaxValue when no live chunk exists, so the clearing loop below matches
        // nothing.
        int layer = int.MaxValue;
        HideAnim();
        if (mGameData.mGameModel == GameModel.C_Battle)
        {
            // Every live block is compared with the lowest row found so far, so the row chosen is
            // the lowest on the board, wherever its blocks stand in the list.
            for (int i = _baseColliders.Count - 1; i >= 0; i--)
            {
                if (_baseColliders[i].colliderType == ColliderType.Chunk && !_baseColliders[i].isDestory)
                {
                    if (_baseColliders[i].Pos_y <= layer)
                    {
                        layer = _baseColliders[i].Pos_y;
                    }
                }
            }
        }
        else
        {
            // Keeps the smallest Pos_y of the live blocks, the same as above.
            for (int i = 0; i < _baseColliders.Count; i++)
            {
                if (_baseColliders[i].colliderType == ColliderType.Chunk && !_baseColliders[i].isDestory)
                {
                    if (layer >= _baseColliders[i].Pos_y)
                    {
                        layer = _baseColliders[i].Pos_y;
                    }
                }
            }
        }
        //消除本层砖块
        for (int i = 0; i < _baseColliders.Count; i++)
        {
            // Blocks in that row are marked destroyed and hidden directly, without going through
            // OnRaycast, and stay in the list.
            if (_baseColliders[i].colliderType == ColliderType.Chunk)
            {
                if (_baseColliders[i].Pos_y == layer && !_baseColliders[i].isDestory)
                {
                    _baseColliders[i].isDestory = true;
                    _baseColliders[i].HideThisCollider();
                }
            }
        }
        //清除层闪烁特效
        GameObject _obj = GameObject.Instantiate(flashEffect, new Vector2(0, layer), Quaternion.identity);
        // Parented first and then given its local position, so the flash lines up with the cleared
        // row in board space at 6×3 scale. It is tracked as temporary.
        _obj.transform.parent = _tileLevelTran;
        _obj.transform.localScale = new Vector2(6, 3);
        _obj.transform.localPosition = new Vector2(0, layer);

        _tempPropBaseList.Add(_obj);
        // In the level mode this may finish the level at once if the cleared row held the last
        // live blocks.
        GameResult();
    }
    //道具二小球10个
    public void AddSmallBallInRound()
    {
        // Does nothing outside battle.
        if (!mGameData.OnBattle)
            return;
        // Adds ten balls one at a time and refreshes the mode's count label after each, always
        // using the list's current size.
        for (int i = 0; i < 10; i++)
        {
            //添加小球的同时，也要添加到小球背包内
            shootGun.AddBall();
            shootGun.ballNum = shootGun.Balllist.Count;
            if (mGameData.mGameModel == GameModel.LevelBattle)
            {
                PanelManager.instance.uiBattle.ShowBallCount(mGameData.dropPoint, shootGun.ballNum, true);
            }
            else if (mGameData.mGameModel == GameModel.H_Battle)
            {
                PanelManager.instance.uIH_Battle.ShowBallCount(mGameData.dropPoint, shootGun.ballNum, true);//显示
            }
            else if (mGameData.mGameModel == GameModel.C_Battle)
            {
                PanelManager.instance.uILoopBattle.ShowBallCount(mGameData.dropPoint, shootGun.ballNum, true);//显示
            }

        }
    }

    //道具三爆炸特效
    public void OnEarthquake()
    {
        // Every chunk below row 13 takes 30 damage and shows its effect. GameResult then checks
        // for a win, and the camera shakes, which needs a ShakeCamera on the main camera.
        if (!mGameData.OnBattle)
            return;
        HideAnim();
        for (int i = 0; i < _baseColliders.Count; i++)
        {
            if (_baseColliders[i].colliderType == ColliderType.Chunk)
            {
                var chunk = _baseColliders[i] as ChunkCollider;
                if (chunk.transform.localPosition.y < 13)
                {
                    chunk.OnRaycast(30);
                    chunk.ShowEffect();
                }
            }
        }
        GameResult();
        Camera.main.GetComponent<ShakeCamera>().shake(1);
    }
    //道具四地图随机障碍物
    public void Onlightning()
    {
        if (!mGameData.OnBattle)
            return;
        v2Pos.Clear();
        // Scans x 0–10 and y 1–11, 121 cells. A cell is free when no live collider holds that
        // Pos_x and Pos_y.
        for (int i = 0; i < 11; i++)
        {
            for (int j = 1; j < 12; j++)
            {
                bool isOccupied = false;
                for (int k = 0; k < _baseColliders.Count; k++)
                {
                    if (_baseColliders[k].Pos_x == i && _baseColliders[k].Pos_y == j)
                    {
                        if (_baseColliders[k].isDestory)
                        {
                            // Skips only this destroyed collider, so a live one in the same cell
                            // still marks it occupied.
                            continue;
                        }

                        isOccupied = true;
                    }
                }
                if (!isOccupied)
                {
                    v2Pos.Add(new Vector2(i, j));
                }
            }
        }
        // Up to three obstacles are placed, each on a free cell of its own. With one or two free
        // cells, the picks after those find the list empty and place nothing.
        if (v2Pos.Count <= 0)
            return;
        OnRandomPropObj();
        OnRandomPropObj();
        OnRandomPropObj();
    }
    private void OnRandomPropObj()
    {
        // Picks one free cell and one of the first two obstacle prefabs. Removing the cell
        // afterwards keeps the three picks in Onlightning on distinct cells.
        if (v2Pos.Count <= 0)
            return;
        int posIndex = UnityEngine.Random.Range(0, v2Pos.Count);// 障碍物随机出现的位置
        int barIndex = UnityEngine.Random.Range(0, 2);          // 随机出现 种类

        GameObject g = GameObject.Instantiate(barColliders[barIndex], Vector3.zero, Quaternion.identity);
        // Attached keeping world values, then given a local position and 0.5 scale so it lands on
        // the chosen grid cell.
        g.transform.SetParent(_tileLevelTran, true);
        g.transform.localPosition = v2Pos[posIndex];
        g.transform.localScale = Vector3.one * 0.5f;

        v2Pos.RemoveAt(posIndex);
        _tempPropBaseList.Add(g);
    }

    #endregion

    public void DeleteTempPropObj()
    {
        // Destroys every tracked temporary object and empties the list, so a second call finds
        // nothing to destroy.
        for (int i = 0; i < _tempPropBaseList.Count; i++)
        {
            GameObject.Destroy(_tempPropBaseList[i].gameObject);
        }
        _tempPropBaseList.Clear();
    }
    /// <summary>
    /// 创建单方块
    /// </summary>
    public void CreateSingleSquare()
    {
        // Places a five-block fixed row at y 0. A drop x below 2.5 puts it at x 6–10, above 2.5 at
        // x 0–4, and exactly 2.5 or the origin picks a side at random. With a drop x of 1.2, the
        // row covers 6–10.
        if (!mGameData.OnBattle)
            return;
        if (mGameData.dropPoint == mGameData.Origin)        //判断有初始点为空就随机创建条
        {
            int r = UnityEngine.Random.Range(0, 2);         //随机创建左右两根条
            if (r == 0)                                     //创建左条
            {
                CreateSingle(0f);
            }
            else                                            //创建右条
            {
                CreateSingle(6f);
            }
        }
        else if (mGameData.dropPoint.x < 2.5f)              //创建靠近初始点附近的那根
        {
            CreateSingle(6f);
        }
        else if (mGameData.dropPoint.x > 2.5f)
        {
            CreateSingle(0f);
        }
        else                                                //（初始点在中间）随机创建条
        {
            int r = UnityEngine.Random.Range(0, 2);         //随机创建左右两根条
            if (r == 0)                                     //创建左条
            {
                CreateSingle(0f);
            }
            else                                            //创建右条
            {
                CreateSingle(6f);
            }
        }

    }
    //创建单列
    private void CreateSingle(float x)
    {
        // The blocks cover local x to x+4 at row 0 and are tracked as temporary, not added to the
        // collider list, so round checks ignore them and they are removed at round end.
        for (int i = 0; i < 5; i++)
        {
            GameObject g = GameObject.Instantiate(fixationObj, this.gameObject.transform.position, Quaternion.identity);
            g.transform.parent = _tileLevelTran;
            g.transform.localPosition = new Vector2(i + x, 0);
            g.transform.localScale = Vector3.one * 0.75f;
            _tempPropBaseList.Add(g);
        }
    }
    //小球掉落路径
    public void AddBallFallDownEffectFunc(Vector3 localPos)
    {
        // localPos is in board space because the effect is parented to the board first. It is
        // started with Emite(0) and removed with the other temporary objects.
        GameObject g = GameObject.Instantiate(ballFallDownEffect);
        g.transform.parent = _tileLevelTran;
        g.transform.localPosition = localPos;
        g.transform.localScale = Vector3.one;
        g.SetActive(true);
        g.GetComponent<FallDownObj>().Emite(0);
        _tempPropBaseList.Add(g);
    }
    //新增宝石掉落路径
    public void GemFallDownEffectFunc(Vector3 localPos)
    {
        // Same as the ball trail, with the gem effect prefab.
        GameObject g = GameObject.Instantiate(GemFallDownEffect);
        g.transform.parent = _tileLevelTran;
        g.transform.localPosition = localPos;
        g.transform.localScale = Vector3.one;
        g.SetActive(true);
        g.GetComponent<FallDownObj>().Emite(0);
        _tempPropBaseList.Add(g);
    }

    //持续消除
    public void ContinueToDestroy()
    {
        // Every live chunk below y 3 is marked destroyed and deactivated. GameResult then checks
        // whether that finished the level.
        for (int i = 0; i < _baseColliders.Count; i++)
        {
            if (_baseColliders[i].colliderType == ColliderType.Chunk)
            {
                if (_baseColliders[i].transform.localPosition.y < 3)
                {
                    if (!_baseColliders[i].isDestory)
                    {
                        _baseColliders[i].isDestory = true;
                        _baseColliders[i].gameObject.SetActive(false);
                    }
                }
            }
        }
        isDangerous = true;
        GameResult();
    }

    //-------------------- Loop模式  ----------------
    public void initLoopModel()
    {
        // Starts the loop mode with an empty board. The first row built here raises CurrenNum to
        // 1.
        _baseColliders.Clear();
        CurrenNum = 0;
        totalNum = 0;
        CreateLoopPatternBlock();
    }
    public void CreateLoopPatternBlock()
    {
        // CurrenNum rises before the rolls, so the first row's durabilities are scaled by 1. The
        // weight sums are rebuilt from the tables for each row.
        CurrenNum++;
        totalNum = 0;//每列随机数刷新
        for (int i = 0; i < mGameData.loopBattleDic.Count; i++)
        {
            // Keys are looked up as "Loop_0" to "Loop_{Count-1}", so the table needs those
            // consecutive keys or the lookup throws KeyNotFoundException.
            totalNum += mGameData.loopBattleDic["Loop_" + i].weight;
        }
        maxNum = 0;
        foreach (int weight in mGameData.loopDurabilityDic.Values)
        {
            maxNum += weight;
        }
        // One weighted pick per column, x 0 to 10.
        for (int j = 0; j < 11; j++)
        {
            Show(j);
        }
    }

    //判断随机到哪个类型
    void Show(int i)
    {
        int index = 0;
        // Random.Range with int bounds excludes the upper bound, so the roll is at most
        // totalNum-1. When totalNum is 0 the roll is 0, and no entry is picked.
        int ran = UnityEngine.Random.Range(0, totalNum);
        for (int j = 0; j < mGameData.loopBattleDic.Count; j++)
        {
            // Weighted pick: the cumulative weight is compared with a roll in [0, totalNum). With
            // weights 5,3,2 and a roll of 5, the first entry gives 5 > 5, false, so the second
            // wins. Each entry wins as many rolls as its weight, and a weight of 0 never wins.
            index += mGameData.loopBattleDic["Loop_" + j].weight;
            if (index > ran)
            {
                // Entry j spawns _tiles[j - 1]; the entry "空" places nothing in this column.
                switch (mGameData.loopBattleDic["Loop_" + j].ID)
                {
                    case "空":
                        break;
                    case "正方形":
                    case "三角形1":
                    case "三角形2":
                    case "三角形3":
                    case "三角形4":
                    case "启闭开":
                    case "启闭关":
                    case "炸弹砖块":
                        // maxNum is the durability table's total weight, so a roll at or below
                        // the 高耐久 weight gives high durability and any higher roll normal.
                        int ran1 = UnityEngine.Random.Range(0, maxNum);
                        int durability = 0;
                        if (ran1 <= mGameData.loopDurabilityDic["高耐久"])
                        {
                            // Float Random.Range includes both ends. With CurrenNum 10, high
                            // durability lands between 13 and 20, and the normal branch below
                            // gives 7 to 12. At CurrenNum 1, the normal branch gives 0 or 1.
                            durability = (int)(CurrenNum * UnityEngine.Random.Range(1.3f, 2f));

                        }
                        else
                        {
                            durability = (int)(CurrenNum * UnityEngine.Random.Range(0.7f, 1.2f));
                        }
                        //设置砖块耐久
                        GameObject g = UnityEngine.Object.Instantiate(_tiles[j - 1].gameObject, new Vector3(i, 12), _tiles[j - 1].transform.rotation);
                        // Durability is set before parenting. The object was spawned at world (i,
                        // 12) with no parent.
                        g.GetComponent<ChunkCollider>().initChunk(durability);
                        g.name = _tiles[j - 1].name;
                        // worldPositionStays false keeps (i, 12) as the local position on the
                        // scaled board, just under the row-13 visibility cut.
                        g.transform.SetParent(parent, false);
                        BaseCollider tcolldier = g.GetComponent<BaseCollider>();
                        // Snaps the new collider's grid cell so Pos_x and Pos_y match its row
                        // before it joins the list.
                        tcolldier.SetingLocalPosition((int)tcolldier.transform.localPosition.x, (int)tcolldier.transform.localPosition.y);
                        _baseColliders.Add(tcolldier);
                        break;
                    case "+1道具":
                    case "X2道具":
                    case "横向闪电":
                    case "纵向闪电":
                        GameObject g1 = UnityEngine.Object.Instantiate(_tiles[j - 1].gameObject, new Vector3(i, 12), _tiles[j - 1].transform.rotation);
                        // Props start with InitProp(1), the same value ResetMapObj uses.
                        g1.GetComponent<PropBaseCollider>().InitProp(1);
                        g1.name = _tiles[j - 1].name;
                        g1.transform.SetParent(parent, false);
                        BaseCollider pcolldier = g1.gameObject.GetComponent<BaseCollider>();
                        pcolldier.SetingLocalPosition((int)pcolldier.transform.localPosition.x, (int)pcolldier.transform.localPosition.y);
                        _baseColliders.Add(pcolldier);
                        break;
                    default:
                        break;
                }
                // Returning after the first winning entry places at most one object per column.
                return;
            }
        }
    }

    /// <summary>
    /// 检测游戏状态
    /// </summary>
    private void GameResult()
    {
        // Only the level mode is checked. A win found by GameVictory runs Move2NextRound, which
        // opens the success panel; the other modes do nothing here.
        if (mGameData.mGameModel == GameModel.LevelBattle)
        {
            GameVictory();
            if (isVictory)
            {
                Move2NextRound();
            }
        }
    }
}
/// <summary>
/// Serializable reward record keyed by id and score.
/// </summary>
[Serializable]
public class H_BattleGift
{
    public int id;
    public int score;
    public int[] rewardID;
    public int[] rewardCount;
    public H_BattleGift()
    {
        // Five slots each; rewardID and rewardCount are paired by index.
        rewardID = new int[5];
        rewardCount = new int[5];
    }
}
/// <summary>
/// One entry of the loop table. Show matches its ID against the block names, and its weight adds to
/// totalNum.
/// </summary>
[Serializable]
public class LoopBattle
{
    public string ID;
    public int weight;
}
#endregion
