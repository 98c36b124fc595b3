/*
 * A laser prop that, when an object on layer 8 enters its trigger, turns on its lightning effect
 * and deals 1 damage to every live chunk in its row or column. Awake readies it for one round,
 * rotates it 90 degrees when Direction is set and finds the effect child. An object on another
 * layer only marks it used through the base MineTrigger. OnRaycast is overridden to do nothing, so
 * ray hits from balls leave it alone.
 */
using UnityEngine;
using DG.Tweening;

public class BarCollider : PropBaseCollider {
    public bool Direction;  //是否是横激光(true竖激光)
    GameObject effects_shandian;    //激光特效

    public override void Awake() {
        base.Awake();
        InitProp(1);

        if (Direction)
        {
            transform.localRotation = Quaternion.Euler(0,0,90);
        }

        // A child named effects_shandian must exist, or Awake throws on the null result.
        effects_shandian = transform.Find("effects_shandian").gameObject;
    }

    public override void InitProp(int roundTime) {

        base.InitProp(roundTime);

    }
	public override void OnRaycast(int atk)
	{
		
	}

	private void OnTriggerEnter2D(Collider2D other) {
        // No HasUsed check here, so every entry fires the laser again.
        MineTrigger(other);
    }

    public override void MineTrigger(Collider2D other)
    {
        base.MineTrigger(other);

        if (other.gameObject.layer == 9)
        {
            //ball
        }
        else if (other.gameObject.layer == 8)
        {
            CreateLaser();
            hiteOnSquare();
        }
    }

    /// <summary>
    /// 撞到砖块
    /// </summary>
    private void hiteOnSquare() {
        // Scans every collider of the map; a chunk counts only when active and not destroyed.
        for (int i = 0; i < GameController._instance.mapRoot.BaseColliders.Count; i++)
        {
            if (GameController._instance.mapRoot.BaseColliders[i].colliderType == ColliderType.Chunk && 
                GameController._instance.mapRoot.BaseColliders[i].gameObject.activeSelf && 
                !GameController._instance.mapRoot.BaseColliders[i].isDestory)
            {
                // The sound plays once for each live chunk found, whether or not that chunk lines
                // up with the laser.
                SoundManager.Instance.PlaySoundAudio("Flash");
                if (Direction)
                {   //横向激光
                    // With Direction true a chunk is hit when its world y equals the laser's, a
                    // row; otherwise when its world x matches, a column. The comparison is exact,
                    // so chunk and laser must sit on identical coordinates.
                    if (transform.position.y == GameController._instance.mapRoot.BaseColliders[i].transform.position.y)
                    {
                        GameController._instance.mapRoot.BaseColliders[i].OnRaycast(1);  //伤害为1
                        
                    }
                }
                else {  //竖向
                    if (transform.position.x == GameController._instance.mapRoot.BaseColliders[i].transform.position.x)
                    {
                        GameController._instance.mapRoot.BaseColliders[i].OnRaycast(1);
                       
                    }
                }
            }
        }
    }


    /// <summary>
    /// 创建激光特效
    /// </summary>
    private void CreateLaser() {
        // Only switched on here; nothing in this class turns it off again.
        effects_shandian.SetActive(true);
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
