/*
 * Moves a fired ball in FixedUpdate and bounces it by casting a fan of short 2D rays ahead of it
 * on each physics step. OnRaycasting casts from each RayPoint along DirectionVec2; on a hit it
 * reflects the heading, sends OnRaycast with the ball's Attack to the hit object and records that
 * collider in totalCollider, so the same surface is not handled again on the next steps. A hit on
 * the object named WallButtom instead sets move2placement, which glides the ball to the shared
 * drop point at height 0.75 and then counts mGameData.BallNum down. DoubleBuff and
 * RemoveDoubleBuff switch Attack between 2 and 1 together with the sprite's size and tint.
 */
using UnityEngine;

public class BaseBall : MonoBehaviour
{
    /// <summary>
    /// Distance per second along transform.up: Lerp from p toward p + up * MovingForce by
    /// fixedDeltaTime moves exactly MovingForce * fixedDeltaTime, e.g. 10 and 0.02 give 0.2 units
    /// per step.
    /// </summary>
    public float MovingForce;
    private Vector3 StartPoint;
    private Vector3 Origin;
    private int i;
    private RaycastHit HitInfo;
    private float _LengthOfRay;
    /// <summary>
    /// OnRaycasting reads RayPoint[0] to RayPoint[NumOfRays - 1], so RayPoint needs at least this
    /// many entries.
    /// </summary>
    public int NumOfRays = 10;
    public float DistanceBetweenRays;
    [SerializeField]
    private Vector2 DirectionVec2;
    private Ray ray;
    public Transform[] RayPoint;
    public CircleCollider2D mcollider;
    private BezierBase bezierBase;
    [SerializeField]
    private Collider2D totalCollider;
    [SerializeField]
    private bool goMoveing;
    [SerializeField]
    private bool move2placement;
    private bool isUsed;
    public int ID;
    private int atk = 1;
    private SpriteRenderer sprite;
    private Color hightColor;   //负激光状态下的颜色
    private Color DefineColor;  //原始颜色

    /// <summary>
    /// Gets the ball origin.
    /// </summary>
    /// <value>The ball origin.</value>
    public Vector3 BallOrigin
    {
        get
        {
            return Origin;
        }
    }

    public float LengthOfRay
    {
        get
        {
            return _LengthOfRay;
        }
    }

    public BezierBase Bezier
    {
        get
        {
            return bezierBase;
        }
    }

    /// <summary>
    /// 攻击力 默认为 1，当负激光状态，2
    /// </summary>
    public int Attack
    {
        get
        {
            return atk;
        }
        set
        {
            atk = value;
        }
    }

    // Use this for initialization
    void Start()
    {
        sprite = transform.Find("Sprite").GetComponent<SpriteRenderer>();
        bezierBase = GetComponent<BezierBase>();
        mcollider = GetComponent<CircleCollider2D>();
        // Rays reach 3.1 times the collider's half-height, e.g. a radius of 0.1 gives rays 0.31
        // long, so a surface is detected that far ahead.
        _LengthOfRay = 3.1f * mcollider.bounds.extents.y;
        this.totalCollider = mcollider;
        // Spreads NumOfRays points over the half-width, e.g. 10 rays and a half-width of 0.09 give
        // 0.01.
        DistanceBetweenRays = mcollider.bounds.extents.x / (this.NumOfRays - 1);
        this.DefineColor = this.sprite.color;   //初始的颜色
        this.hightColor = new Color(255/255f,216/255f,220/255f,255/255f);

    }

    // 开始运动,发射后
    public void Moving()
    {
        goMoveing = true;
        // With totalCollider equal to the ball's own collider, only RayPoint[1] can trigger the
        // first bounce in OnRaycasting.
        this.totalCollider = mcollider;
    }

    // 停止运动
    public void StopMoving()
    {
        goMoveing = false;

    }
    
    public void DoubleBuff()
    {
        Attack = 2;
        // Buffed scale is 0.33 against the normal 0.22 restored by RemoveDoubleBuff.
        sprite.transform.localScale = Vector3.one * 0.33f;
        sprite.color = hightColor;
    }
    
    /// <summary>
    /// 移除负激光buff
    /// </summary>
    public void RemoveDoubleBuff() {
        Attack = 1;
        sprite.transform.localScale = Vector3.one * 0.22f;
        sprite.color = DefineColor;
    }
    
    // 设置发射角度
    public void SetDirectionVec2(Vector2 value)
    {
        // Rotates the ball so its local up points along value, then reads DirectionVec2 back from
        // the transform, so rays and movement both follow transform.up. With an unrotated parent,
        // (1, 1) gives a z angle of 315 degrees and a heading of about (0.71, 0.71).
        Vector3 rotationAngle = Quaternion.FromToRotation(Vector3.up, value.normalized).eulerAngles;
        transform.localRotation = Quaternion.Euler(rotationAngle);
        DirectionVec2 = transform.TransformDirection(Vector3.up);
    }
    
    public void SetMove2placement(bool value)
    {
        move2placement = value;
    }
    
    void FixedUpdate()
    {
        if (goMoveing)
        {
            if (!move2placement)
            {

                // Moves only on steps where no ray reacted; on a bouncing step the position stays
                // put and the new heading applies from the next step.
                if (!OnRaycasting())
                {
                    transform.localPosition = Vector3.Lerp(transform.localPosition, transform.localPosition + transform.up * MovingForce, Time.fixedDeltaTime);
                    // Keeps the ball inside world x -0.3 to 5.3 and y 0 to 8.
                    transform.position = new Vector3
                        (
                          Mathf.Clamp(transform.position.x, -0.3f, 5.3f),
                          Mathf.Clamp(transform.position.y, 0, 8),
                          0
                        );
                }

            }
            else {

                Vector2 ballPos = transform.position;
                // Each step covers deltaTime * 20 of the remaining gap, e.g. 40 percent at a
                // deltaTime of 0.02; the landing work runs only on the step the position equals
                // the target exactly.
                if (ballPos != new Vector2(mGameData.dropPoint.x, 0.75f))
                {
                    transform.position = Vector3.Lerp(transform.position, new Vector2(mGameData.dropPoint.x, 0.75f), Time.deltaTime * 20);   //降落速度
                    if (transform.position == new Vector3(mGameData.dropPoint.x,0.75f,0)) {
                        // Runs once per landing, because on later steps the position already
                        // equals the target and the outer check fails; resetting totalCollider
                        // readies the ball for its next launch.
                        mGameData.BallNum--;
                        this.totalCollider = mcollider;
                    }
                }
            }
        }
    }


    void Update()
    {

    }

    //射线状态，是否 射中砖头
    private bool OnRaycasting()
    {
        if (!goMoveing)
        {
            return false;
        }

        for (i = 0; i < NumOfRays; i++)
        {   //起点
            Origin = RayPoint[i].position;
            //射线一直朝小球向发射的方向
            ray = new Ray(Origin, DirectionVec2);
            //射出Ray射线
            Debug.DrawRay(Origin, DirectionVec2, Color.blue) ;
            //射线击中对象检测
            RaycastHit2D hit = Physics2D.Raycast(Origin, ray.direction,LengthOfRay,5632);
            
            if (hit.collider != null && totalCollider.Equals(mcollider))
            {
                // While totalCollider is the ball's own collider, only ray 1 may react; hits from
                // other rays are ignored and the loop goes on.
                if (i == 1)
                {
                    // Recording the hit collider keeps the same surface from being bounced off
                    // again on the next steps while it stays within ray range.
                    totalCollider = hit.collider;
                    if (hit.collider.name.Equals("WallButtom"))
                    {
                        // Only the first ball to reach the floor while hasDropPoint is set fixes
                        // the drop point; x is clamped to 0 through 2.6 plus the map root's x,
                        // e.g. a hit at (3.4, 0.2) with map root x 0.5 gives (3.1, 0.2).
                        if (mGameData.hasDropPoint)
                        {
                            mGameData.dropPoint = new Vector2
                            (
                                Mathf.Clamp(hit.point.x,0, 2.6f  + GameController._instance.mapRoot.transform.position.x),
                                Mathf.Clamp(hit.point.y,0,1)
                            );
                            mGameData.hasDropPoint = false;
                        }
                            
                        move2placement = true;
                    }
                    else {
                        //射线方向
                        Vector2 rayVec2 = hit.point - new Vector2(Origin.x, Origin.y);
                        //反射方向
                        Vector2 re = Vector2.Reflect(rayVec2, hit.normal);
                        //反射所需角度
                        Vector3 rotationAngle = Quaternion.FromToRotation(Vector3.up, re.normalized).eulerAngles;
                        //设置反射角度
                        transform.localRotation = Quaternion.Euler(rotationAngle);
                        //获取反射方向
                        DirectionVec2 = transform.TransformDirection(Vector3.up);
                        // SendMessage reaches each OnRaycast on the hit object, passing the ball's
                        // current Attack, 1 or 2 under DoubleBuff.
                        hit.collider.gameObject.SendMessage("OnRaycast", Attack);
                    }
                    //小球沿反射方向运动
                    Debug.DrawRay(hit.point, hit.normal, Color.yellow);
                    // True tells FixedUpdate to skip moving on this step.
                    return true;
                }
            }
            else if (hit.collider != null && !hit.collider.Equals(totalCollider))
            {
                totalCollider = hit.collider;
                if (hit.collider.name.Equals("WallButtom"))
                {
                    if (mGameData.hasDropPoint)
                    {
                        mGameData.dropPoint = new Vector2
                            (
                                Mathf.Clamp(hit.point.x, 0, 2.6f  + GameController._instance.mapRoot.transform.position.x),
                                Mathf.Clamp(hit.point.y, 0, 1)
                            );
                        mGameData.hasDropPoint = false;
                    }
                    move2placement = true;
                }
                else {
                    //射线方向
                    Vector2 rayVec2 = hit.point - new Vector2(Origin.x, Origin.y);
                    //反射方向
                    Vector2 re = Vector2.Reflect(rayVec2, hit.normal);
                    //反射所需角度
                    Vector3 rotationAngle = Quaternion.FromToRotation(Vector3.up, re.normalized).eulerAngles;
                    //设置反射角度
                    transform.localRotation = Quaternion.Euler(rotationAngle);
                    //获取反射方向
                    DirectionVec2 = transform.TransformDirection(Vector3.up);
                    hit.collider.gameObject.SendMessage("OnRaycast", Attack);
                    // A bounce that comes out exactly straight up or straight left is turned by
                    // 0.4 across its path (up becomes up-left, left becomes down-left), ball and
                    // rays alike, so the ball cannot repeat the same straight path between two
                    // surfaces.
                    if (DirectionVec2 == Vector2.up || DirectionVec2 == Vector2.left)
                    {
                        SetDirectionVec2(DirectionVec2 + new Vector2(-DirectionVec2.y, DirectionVec2.x) * 0.4f);
                    }
                    else
                    {
                        //小球沿反射方向运动
                        Debug.DrawRay(hit.point, hit.normal, Color.yellow);
                    }
                }

                return true;
            }
        }
        // No ray reacted, so FixedUpdate advances the ball.
        return false;

    }
}
