/*
 * A prop that gives each ball entering its trigger the double buff, attack 2 with a larger tinted
 * sprite, and flashes its own sprite to doubleSpriteChange for 0.01 seconds. There is no HasUsed
 * check, so every entry applies the buff again, and the entering collider must carry a BaseBall.
 */
using UnityEngine;

public class DoubleBallCollider : PropBaseCollider {

    public Sprite doubleSpriteChange;
    private Sprite resetSprite;

    public override void Awake() {
        base.Awake();
        InitProp(1);
    }

    void Start()
    {
        // Captured in Start and nowhere else, so the flash goes back to the sprite the object
        // started with.
        resetSprite = mSprite.sprite;
    }

    public override void InitProp(int roundTime) {

        base.InitProp(roundTime);

    }

    private void OnTriggerEnter2D(Collider2D other) {
        MineTrigger(other);
    }

    public override void MineTrigger(Collider2D other)
    {
        base.MineTrigger(other);

        BaseBall baseBall = other.GetComponent<BaseBall>();
        baseBall.DoubleBuff();
        mSprite.sprite = doubleSpriteChange;

        GameController._instance.mLogicScheduler.Schedule(() =>
        {
            mSprite.sprite = resetSprite;
        }, 0.01f);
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
