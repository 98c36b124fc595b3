/*
 * Aims, launches and rebuilds a pool of ball objects for a ball-launching battle with three game
 * modes. Press and UnPress, hooked to InputManager while the object is enabled, start an aim and
 * then a release. Update draws the aim line while pressed and launches balls one at a time after
 * release. It also raises Time.timeScale as a round runs on, and when mGameData.BallNum reaches
 * zero it ends the round, adds any queued balls and moves to the mode's next step. InitBallList
 * must run before aiming, because aiming and launching read Balllist[0] and Balllist[shootIndex].
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class ShootGun : MonoBehaviour
{
 
    #region Fields
    /// <summary>
    /// Cloned for every ball; InitBallList rewrites the sprite on its "Sprite" child, so every
    /// later clone carries the chosen skin.
    /// </summary>
    public GameObject BallPerfabs;

    [SerializeField]
    private Vector2 DirectionVec2;//射击方向

    /// <summary>
    /// If the aim ray hits nothing within this distance, the line keeps its previous points.
    /// </summary>
    private float LengthOfRay = 100f;//射线长度

    [SerializeField]
    public bool isShooting;
    /// <summary>
    /// The launch step in Update fires nothing while this is true; UnPress clears it.
    /// </summary>
    public bool isCollectBall;
    /// <summary>
    /// Set by a release and cleared once every ball in Balllist has been launched or the round
    /// ends.
    /// </summary>
    public bool isUpPress;
    /// <summary>
    /// Launch point: the first ball's position while aiming, and mGameData.dropPoint after a round
    /// ends.
    /// </summary>
    private Vector2 Origin;

    private bool isPressed;
    /// <summary>
    /// Index 0 is the reference for the launch position, so the list must not be empty when aiming
    /// or adding balls.
    /// </summary>
    public List<BaseBall> Balllist;
    private Transform balllistTran;
    public LineRenderer lineRenderer;
    public int ballNum;
    public bool canPlusSpeed;
    private Ray ray;
    private Animator plusSpeedAnim;
    public Sprite[] spriteBallSkin;


    [SerializeField]
    private int AdditionNum;

    /// <summary>
    /// Seconds gathered since the last ball was launched.
    /// </summary>
    private float ballTime;
    #endregion

    #region Init
    private void Awake()
    {
        // Both the "Balllist" and "PlusSpeed" children must exist, or the lookups below fail.
        balllistTran = transform.Find("Balllist");
        plusSpeedAnim = transform.Find("PlusSpeed").GetComponent<Animator>();
        Balllist = new List<BaseBall>();
        Origin = new Vector2(0, -4);
    }
    public void InitBallList()
    {
        // The mode sets the count: 60, 100 or 1; any other mode keeps the previous value, which
        // starts at 60.
        if (mGameData.mGameModel == GameModel.LevelBattle)
        {
            initBallNum = 60;
        }
        else if (mGameData.mGameModel == GameModel.H_Battle)
        {
            initBallNum = 100;
        }
        else if (mGameData.mGameModel == GameModel.C_Battle)
        {
            initBallNum = 1;
        }
        BallPerfabs.transform.Find("Sprite").GetComponent<SpriteRenderer>().sprite = spriteBallSkin[mGameData.CurrentBallPerfabs];
        // The previous round's balls are destroyed and their references dropped before the pool is
        // rebuilt.
        for (int i = 0; i < Balllist.Count; i++)
        {
            Destroy(Balllist[i].gameObject);
        }
        Balllist.Clear();
        for (int i = 0; i < initBallNum; i++)
        {
            // Each ball is spawned here, then placed at local zero under the Balllist container
            // and scaled to 0.8.
            GameObject ball = Instantiate(BallPerfabs, transform.position, Quaternion.identity);
            ball.transform.parent = balllistTran;
            ball.transform.localPosition = Vector3.zero;
            ball.transform.localScale = Vector3.one * 0.8f;
            Balllist.Add(ball.GetComponent<BaseBall>());
        }
        canPlusSpeed = false;
        timer = 8;
        AdditionNum = 0;
        ballNum = Balllist.Count;
        isShooting = false;
        isUpPress = false;
        shootIndex = 0;
        mGameData.dropPoint = mGameData.Origin;
        // With at least one ball made, for example the single ball in C_Battle, index 0 exists and
        // gives the first launch point.
        Origin = Balllist[0].transform.position;
        PatternShow(Origin, Balllist.Count);
    }
    public void AddBall2List()
    {
        // Only counts the reward; the ball itself is created in Update when the round ends.
        AdditionNum++;
    }

    public void AddBall()
    {
        // The ball spawns at the drop point but is moved at once onto the first ball, so it joins
        // the stack it will launch from.
        GameObject ball = Instantiate(BallPerfabs, mGameData.dropPoint, Quaternion.identity);
        ball.transform.parent = balllistTran;
        ball.transform.position = Balllist[0].transform.position;
        ball.transform.localScale = Vector3.one * 0.8f;
        BaseBall addball = ball.GetComponent<BaseBall>();
        addball.StopMoving();
        addball.SetMove2placement(false);
        Balllist.Add(addball);
    }
    public void ResetShoot()
    {
        // Only the first initBallNum balls are stopped, so balls added later by AddBall are not
        // touched here.
        for (int i = 0; i < initBallNum; i++)
        {
            BaseBall ball = Balllist[i].GetComponent<BaseBall>();
            ball.StopMoving();
            isShooting = true;
        }
    }
    private void OnEnable()
    {
        // Paired with OnDisable, so a disabled shooter receives no input and re-enabling does not
        // add a second subscription.
        InputManager.OnPress += Press;
        InputManager.OnUnPress += UnPress;
    }
    private void OnDisable()
    {
        InputManager.OnPress -= Press;
        InputManager.OnUnPress -= UnPress;
    }
    #endregion
    #region Update
    private void Update()
    {
        if (!mGameData.OnBattle)
            return;
        if (isPressed)
        {
            // Pointer position in world space, at depth 10 in front of the camera.
            Vector2 mouse = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10));
            // Leaving the 0.7 to 7.6 band cancels the aim; the line is cleared and isPressed
            // dropped, so the later release does nothing.
            if (mouse.y < 0.7f || mouse.y > 7.6f)
            {
                isPressed = false;
                lineRenderer.SetPosition(0, Vector2.zero);
                lineRenderer.SetPosition(1, Vector2.zero);
                lineRenderer.SetPosition(2, Vector2.zero);
                return;
            }
            else
            {
                // Inside this thin band the press stays active but the direction and line keep
                // their last values.
                if (mouse.y > 0.7f && mouse.y < 1.08f)
                    return;
                
                // Uses the Origin from before the update below; for example Origin (0,-4) and
                // pointer (3,0) give (3,4), normalized to (0.6,0.8).
                DirectionVec2 = mouse + new Vector2(-Origin.x, -Origin.y);
                DirectionVec2 = DirectionVec2.normalized;
                Origin = Balllist[0].transform.position;
                ray = new Ray(Origin, DirectionVec2);
                // Only colliders in layer mask 5632 are hit.
                RaycastHit2D hit = Physics2D.Raycast(Origin, ray.direction, LengthOfRay, 5632);
                Debug.DrawRay(Origin, ray.direction, Color.red);
                if (hit.collider != null)//射中目标会返回的碰撞器
                {
                    Vector2 hitpoint = hit.point;
                    // Three points: the first ball, the hit point, and one unit past the hit along
                    // the reflection, which stays unit length because the direction was
                    // normalized.
                    lineRenderer.SetPosition(0, Balllist[0].transform.position);
                    lineRenderer.SetPosition(1, hitpoint);
                    Vector2 reflectDirection = Vector2.Reflect(ray.direction, hit.normal);
                    lineRenderer.SetPosition(2, reflectDirection + hitpoint);
                    Debug.DrawRay(hitpoint, reflectDirection, Color.yellow);
                }
            }
        }
        else if (mGameData.BallNum <= 0 && isShooting)
        {
            isShooting = false;
            isUpPress = false;
            for (int i = 0; i < Balllist.Count; i++)
            {
                BaseBall ball = Balllist[i];
                ball.StopMoving();
                ball.RemoveDoubleBuff();//用完双倍buff;
            }
            // The round-end hand-off for each mode; C_Battle also gives one extra ball every
            // round.
            if (mGameData.mGameModel == GameModel.LevelBattle)
            {
                GameController._instance.mapRoot.Move2NextRound();
            }
            else if (mGameData.mGameModel == GameModel.H_Battle)
            {
                GameController._instance.OpenUIH_BattleResult();
                PanelManager.instance.uIH_BattleResult.ShowH_BattleGift();
            }
            else if(mGameData.mGameModel == GameModel.C_Battle)
            {
                GameController._instance.mapRoot.Move2NextRound();
                AddBall();
                PanelManager.instance.uILoopBattle.ShowBottmBar(1);
            }

            // Undoes the speed-up from the previous round before the next aim, timer included.
            Time.timeScale = 1;
            canPlusSpeed = false;
            timer = 8;
            shootIndex = 0;
            // Queued balls are created after the mode step, and BallNum is then refilled with the
            // full count for the next round.
            for (int i = 0; i < AdditionNum; i++)
            {
                AddBall();
            }
            Origin = mGameData.dropPoint;
            AdditionNum = 0;
            mGameData.BallNum = Balllist.Count;
            ballNum = mGameData.BallNum;
            PatternShow(Origin, Balllist.Count);
        }
        if (isUpPress)
        {
            // Each launch needs more than 0.033 seconds gathered, so 60 balls take at least about
            // 2 seconds, and at most one ball leaves per frame.
            ballTime += Time.deltaTime;
            canPlusSpeed = true;
            if (mGameData.mGameModel == GameModel.LevelBattle)
            {
                PanelManager.instance.uiBattle.ShowBottmBar(2);
            }

            else if (mGameData.mGameModel == GameModel.H_Battle)
            {
                PanelManager.instance.uIH_Battle.ShowBottmBar(2);
            }
            else if (mGameData.mGameModel == GameModel.C_Battle)
            {
                PanelManager.instance.uILoopBattle.ShowBottmBar(2);
            }
            isShooting = true;
            if (!isCollectBall && ballTime > 0.033333335f)
            {
                // The ball's ID is its list index.
                BaseBall ball = Balllist[shootIndex];
                ball.ID = shootIndex;
                ball.SetDirectionVec2(DirectionVec2);
                ball.Moving();
                ball.SetMove2placement(false);
                ballTime = 0;
                shootIndex++;
            }
            // After the last ball, launching stops and the index wraps to 0; isShooting stays true
            // until the round-end branch.
            if (shootIndex == Balllist.Count)
            {
                isUpPress = false;
                shootIndex = 0;
            }
        }
        // After the 8-second timer runs out, or in these modes as soon as BallNum is 10 or less,
        // time runs at 2x, and at 3x once BallNum is 5 or less.
        if (mGameData.mGameModel == GameModel.LevelBattle || mGameData.mGameModel == GameModel.H_Battle)
        {
            if (canPlusSpeed)
            {
                timer -= Time.deltaTime;
                if (timer <= 0 || mGameData.BallNum <= 10)
                {
                    // The tip plays only when the timer runs out with times at 2; setting times to
                    // 0 keeps it from playing again, since this class never restores times.
                    if (times == 2 && timer <= 0)
                    {
                        plusSpeedAnim.SetTrigger("tip");
                        times = 0;
                    }
                    Time.timeScale = 2;
                    if (mGameData.BallNum <= 5)
                        Time.timeScale = 3;
                }
            }
        }
        else if (mGameData.mGameModel == GameModel.C_Battle)
        {
            // C_Battle uses only the timer and never goes past 2x.
            if (canPlusSpeed)
            {
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    if (times == 2 && timer <= 0)
                    {
                        plusSpeedAnim.SetTrigger("tip");
                        times = 0;
                    }
                    Time.timeScale = 2;
                }
            }
        }
        // Until a drop point is set, the count of balls already counted off is shown there; for
        // example 60 balls with BallNum 45 shows 15.
        if (isShooting && !mGameData.hasDropPoint)
        {
            PatternShow(mGameData.dropPoint, Balllist.Count - mGameData.BallNum);
        }
    }
    #endregion
    #region Func
    /// <summary>
    /// 鼠标按下事件
    /// </summary>
    /// <param name="posPress"></param>
    void Press(Vector3 posPress)
    {
        // Presses during a round are ignored.
        if (isShooting)
        {
            return;
        }

        isPressed = true;

        if (mGameData.mGameModel == GameModel.LevelBattle)
        {
            PanelManager.instance.uiBattle.HideNewPlayerTip();
        }

    }
    /// <summary>
    /// 鼠标抬起事件
    /// </summary>
    void UnPress()
    {
        if (isShooting)
        {
            return;
        }

        // Only a release that follows an accepted press fires.
        if (!isPressed)
        {
            return;
        }
        isPressed = false;
        isCollectBall = false;
        lineRenderer.SetPosition(0, Vector2.zero);
        lineRenderer.SetPosition(1, Vector2.zero);
        lineRenderer.SetPosition(2, Vector2.zero);
        // The next Update starts launching with the last DirectionVec2.
        isUpPress = true;
        // Stops Update from showing the count at the drop point.
        mGameData.hasDropPoint = true;

        if (mGameData.mGameModel == GameModel.LevelBattle)
        {
            PanelManager.instance.uiBattle.isFirst = false;
            PanelManager.instance.uiBattle.ShowBallCount(Origin, ballNum, false);
        }
        else if (mGameData.mGameModel == GameModel.H_Battle)
        {
            PanelManager.instance.uIH_Battle.isFirst = false;
            PanelManager.instance.uIH_Battle.ShowBallCount(Origin, ballNum, false);
        }
        else if (mGameData.mGameModel == GameModel.C_Battle)
        {
            PanelManager.instance.uILoopBattle.isFirst = false;
            PanelManager.instance.uILoopBattle.ShowBallCount(Origin, ballNum, false);
        }

        // Sets the count that the round-end branch in Update waits on to reach zero.
        mGameData.BallNum = Balllist.Count;
        ballNum = mGameData.BallNum;
    }
    /// <summary>
    /// 在UI显示球的数量
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="num"></param>
    void PatternShow(Vector2 pos, int num)
    {
        // Modes other than these three show nothing.
        if (mGameData.mGameModel == GameModel.LevelBattle)
        {
            PanelManager.instance.uiBattle.ShowBallCount(pos, num, true);
        }
        else if (mGameData.mGameModel == GameModel.H_Battle)
        {
            PanelManager.instance.uIH_Battle.ShowBallCount(pos, num, true);
        }
        else if (mGameData.mGameModel == GameModel.C_Battle)
        {
            PanelManager.instance.uILoopBattle.ShowBallCount(pos, num, true);
        }
    }
    #endregion
    /// <summary>
    /// Set by InitBallList and used as the loop bound in InitBallList and ResetShoot.
    /// </summary>
    private float initBallNum=60;
    /// <summary>
    /// Seconds of launching before the speed-up; it counts in scaled time and is reset to 8 each
    /// round.
    /// </summary>
    public float timer = 8;
    public int times = 2;
    private float time = 0.002f;

    /// <summary>
    /// Index of the next ball to launch.
    /// </summary>
    int shootIndex;


}
