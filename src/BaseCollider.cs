/*
 * Base for grid objects that the ball's rays can hit: it holds the integer grid position, the
 * sprite and 2D collider, the isDestory flag and the colliderType that other code scans for.
 * SetingLocalPosition records a position twice, as current and as saved copy, and
 * ReSetingLocalPosition restores the current one from the copy and moves the transform there.
 * OnRaycast is the entry point reached by the ball's SendMessage, and subclasses override it to
 * take damage. HideThisCollider and ShowThisCollider toggle the collider and sprite together.
 */
using UnityEngine;

public class BaseCollider : MonoBehaviour
{
    [SerializeField]
    private int pos_x;
    public int Pos_x
    {
        get
        {
            return pos_x;
        }

        set
        {
            pos_x = value;
        }
    }

    [SerializeField]
    private int pos_y;
    public int Pos_y
    {
        get
        {
            return pos_y;
        }

        set
        {
            pos_y = value;
        }
    }

    [SerializeField]
    private int Totalpos_x;
    public int TotalPos_x
    {
        get
        {
            return Totalpos_x;
        }

        set
        {
            Totalpos_x = value;
        }
    }

    [SerializeField]
    private int Totalpos_y;
    public int TotalPos_y
    {
        get
        {
            return Totalpos_y;
        }

        set
        {
            Totalpos_y = value;
        }
    }

    [SerializeField]
    private SpriteRenderer spriteRenderer = null;
    /// <summary>
    /// Found lazily on the child named Sprite when none was assigned.
    /// </summary>
    public SpriteRenderer mSprite
    {
        get
        {
            if (spriteRenderer == null)
            {
                spriteRenderer = transform.Find("Sprite").GetComponent<SpriteRenderer>();
            }
            return spriteRenderer;
        }
        set
        {
            if (spriteRenderer == null)
            {
                spriteRenderer = transform.Find("Sprite").GetComponent<SpriteRenderer>();
            }
            spriteRenderer = value;
        }
    }

    private Collider2D boxCollier = null;
    /// <summary>
    /// Falls back to the Collider2D on this object when none was assigned.
    /// </summary>
    public Collider2D mboxCollier
    {
        get
        {
            if (boxCollier == null)
            {
                boxCollier = GetComponent<Collider2D>();
            }
            return boxCollier;
        }
        set
        {
            boxCollier = value;
        }
    }
    /// <summary>
    /// Set by subclasses once the object is spent; BarCollider skips chunks that have it set.
    /// </summary>
    public bool isDestory;
    public ColliderType colliderType;

    /// <summary>
    /// 设置本身的位置
    /// </summary>
    public void SetingLocalPosition(int local_X, int local_y)
    {
        this.pos_x = local_X;
        this.Totalpos_x = local_X;
        this.pos_y = local_y;
        this.Totalpos_y = local_y;
    }
    /// <summary>
    /// 重置位置
    /// </summary>
    public void ReSetingLocalPosition()
    {
        pos_x = Totalpos_x;
        pos_y = Totalpos_y;
        // Keeps the current z and maps grid units one to one onto local units, e.g. a saved (2, 5)
        // puts the object at local (2, 5, z).
        transform.localPosition = new Vector3(pos_x, pos_y, transform.localPosition.z);
    }

    /// <summary>
    /// 触发block重新计算score
    /// </summary>
    /// <param name="atk"></param>
    public virtual void OnRaycast(int atk)
    {
        // The base version only logs for chunks; subclasses replace it.
        if (colliderType == ColliderType.Chunk)
        {
            Debug.LogError("Work");
        }
    }


    /// <summary>
    /// 判断底部是否穿透了引擎
    /// </summary>
    /// <returns></returns>
    public bool Judge()
    {
        Ray ray = new Ray(transform.position, -Vector2.up);
        // Casts 10 units straight down against the layers in mask 4096; the result is true only
        // when the first collider hit is tagged Fixation.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, ray.direction, 10, 4096);
        Debug.DrawRay(transform.position, ray.direction, Color.yellow, 3);
        if (hit.collider != null && hit.collider.tag == "Fixation")
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 关闭当前碰撞器
    /// </summary>
    public virtual void HideThisCollider()
    {
        // Hides only collider and sprite; subclasses also hide their labels and extra sprites.
        mboxCollier.enabled = false;
        mSprite.enabled = false;
    }

    /// <summary>
    /// 开启当前碰撞器
    /// </summary>
    public virtual void ShowThisCollider()
    {
        mboxCollier.enabled = true;
        mSprite.enabled = true;
    }
}
