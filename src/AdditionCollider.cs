/*
 * A prop that, on the first collider entering its trigger in a round, adds a ball to the shooter's
 * list, hides its sprite and plays a ball-drop effect at its grid position.
 */
using UnityEngine;

public class AdditionCollider : PropBaseCollider {
	public override void Awake()
	{
		base.Awake();
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		// HasUsed is set by the base MineTrigger, so later entries do nothing until InitProp
		// clears it.
		if (!HasUsed)
		{
			MineTrigger(other);
		}
	}

	public override void InitProp(int roundTime)
	{
		base.InitProp(roundTime);
		_LiveRound = roundTime;
		// Re-enables the sprite that MineTrigger hid.
		mSprite.enabled = true;
	}
    public override void MineTrigger(Collider2D other)
    {
        base.MineTrigger(other);
		GameController._instance.mapRoot.shootGun.AddBall2List();
		mSprite.enabled = false;
		// Pos_x and Pos_y are the integer grid coordinates from BaseCollider, used here directly
		// as the effect position.
		GameController._instance.mapRoot.AddBallFallDownEffectFunc(new Vector3(Pos_x,Pos_y,0));   //加小球倾落特效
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
