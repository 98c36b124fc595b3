/*
 * Base for grid pickups: it tags itself as a Prop and tracks whether it has been used and how many
 * rounds it lives. InitProp readies it for a round by clearing the used flag and enabling collider
 * and sprite; MineTrigger, which subclasses call first from their trigger handlers, marks it used
 * and destroyed.
 */
using UnityEngine;

public class PropBaseCollider : BaseCollider {
    [SerializeField]
	protected bool _HasUsed;
	/// <summary>
	/// Rounds this prop lives; set by InitProp and read through LiveRound.
	/// </summary>
	protected int _LiveRound;
	public bool HasUsed
	{
		get
		{
			return _HasUsed;
		}

		set
		{
			_HasUsed = value;
		}
	}

	public int LiveRound
	{
		get
		{
			return _LiveRound;
		}
	}

	public virtual void Awake()
	{
		colliderType = ColliderType.Prop;
		_LiveRound = 0;
		_HasUsed = false;
	}
	/// <summary>
	/// 初始化prop
	/// </summary>
	public virtual void InitProp(int roundTime)
	{
		_LiveRound = roundTime;
		_HasUsed = false;
		mboxCollier.enabled = true;
		mSprite.enabled = true;

        isDestory = false;
	}

	public virtual void MineTrigger(Collider2D other)
	{
		_HasUsed = true;
        isDestory = true;
	}
	/// <summary>
	/// 关闭当前碰撞器
	/// </summary>
	public override void HideThisCollider()
	{
		base.HideThisCollider();
	}

	/// <summary>
	/// 开启当前碰撞器
	/// </summary>
	public override void ShowThisCollider()
	{
		base.ShowThisCollider();
	}
}
