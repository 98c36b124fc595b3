/*
 * A chunk with a closed and an open state shown by an animation: while closed, ordinary hits are
 * ignored, and while open it takes damage like a normal chunk and hides its extra lSprite once
 * broken. ResetChunk restores the state it had at Awake. SetClose only flips the state;
 * CloseAction must be called afterwards to play the matching animation.
 */
using UnityEngine;

public class SwitchChunkCollider : ChunkCollider
{
    public bool isClosed;   //true 关闭的   false 打开的
    private bool totalClosed;

    Animator animator;
    SpriteRenderer lSprite;
    public override void Awake()
    {
        // Set before base.Awake so the base skips the Normal hue colouring.
        squareType = ColliderSquareType.Switch;
        base.Awake();
        lSprite = mSprite.transform.Find("lSprite").GetComponent<SpriteRenderer>();
        animator = mSprite.GetComponent<Animator>();
        // Saved so ResetChunk can restore the starting state.
        this.totalClosed = isClosed;
        CloseAction();
    }
    /// <summary>
    /// 当被攻击的时候，开关的状态取反
    /// </summary>
    public void SetClose()
    {
        if (isClosed)
        {
            isClosed = false;
        }
        else
        {
            isClosed = true;
        }
    }
    public void CloseAction()
    {
        if (isClosed)
        {
            animator.Play("closed_Forward");
        }
        else
        {
            animator.Play("closed_Back");
        }
    }

    /// <summary>
    /// 对其进行初始化
    /// </summary>
    /// <param name="score"></param>
    public override void initChunk(int score)
    {
        base.initChunk(score);
        this.squareType = ColliderSquareType.Switch;
    }
    /// <summary>
    /// 重置当前的分数
    /// </summary>
    public override void ResetChunk()
    {
        base.ResetChunk();
        this.isClosed = totalClosed;
        this.CloseAction();
        this.lSprite.enabled = true;
    }

    public override void OnRaycast(int atk)
    {
        //玉玺不可以被邻近的爆炸碎片所摧毁
        if (atk == 9999)
        {
            // An attack of 9999 reaches the base hit even while closed and hides lSprite.
            base.OnRaycast(atk);
            lSprite.enabled = false;
        }
        //若当前处于开启状态则不继续执行
        if (isClosed)
        {
            return;
        }
        base.OnRaycast(atk);
        if (Score <= 0)
        {
            lSprite.enabled = false;
        }
    }


    public override void HideThisCollider()
    {
        base.HideThisCollider();
        lSprite.enabled = false;
    }

    public override void ShowThisCollider()
    {
        base.ShowThisCollider();
        lSprite.enabled = true;
    }
}
