/*
 * A fixed block that normal hits cannot damage: OnRaycast ignores every attack except 9999, and
 * even then breaks the block only when Score is already 0 or below. Awake does not call the base,
 * so no colour, label or score label is set up, and initChunk and ResetChunk do nothing.
 */
using UnityEngine;
using DG.Tweening;

public class FixationChunkCollider : ChunkCollider
{
    public override void Awake()
    {
        squareType = ColliderSquareType.fixation;
        EffectBoom = transform.Find("boom").gameObject;
        mboxCollier = GetComponent<Collider2D>();
        isDestory = false;

    }

    /// <summary>
    /// 对其进行初始化
    /// </summary>
    /// <param name="score"></param>
    public override void initChunk(int score)
    {
    }
    /// <summary>
    /// 重置当前的分数
    /// </summary>
    public override void ResetChunk()
    {

    }

    public override void OnRaycast(int atk)
    {
        //固定色块不出发随机色块，只通过特殊的方式来触发，所以防止随便点击，庞全的分数被触发为0，方块消失
        if (atk == 9999 && Score <= 0)
        {
            // Breaking here skips the scoring, label and panel updates of the base OnRaycast.
            EffectBoom.SetActive(true);
            isDestory = true;
            mSprite.enabled = false;
            mboxCollier.enabled = false;
        }
    }
}
