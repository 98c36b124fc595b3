/*
 * A chunk that asks the map to apply an explosion around its local position once a hit drops its
 * score to 0 or below. initChunk sets its type to Boom after the base setup, so later base hits
 * play the boom sound and skip the hue change.
 */
using UnityEngine;

public class BoomSquareCollider : ChunkCollider {
    public override void Awake()
    {
        base.Awake();
    }
    public override void OnRaycast(int atk)
    {
        base.OnRaycast(atk);
        // The score may go negative, e.g. 1 hit by an Attack of 2 gives -1, which still explodes.
        if (Score <= 0)
        {
            ExpChunk();
        }
    }
    public override void initChunk(int score)
    {
        base.initChunk(score);
        this.squareType = ColliderSquareType.Boom;
    }

    public override void ResetChunk()
    {
        base.ResetChunk();
    }

    private void ExpChunk()
    {
        GameController._instance.mapRoot.CaculateBoom(transform.localPosition);
    }
	
	public override void HideThisCollider()
	{
		base.HideThisCollider();
	}

	public override void ShowThisCollider()
	{
		base.ShowThisCollider();
	}
}
