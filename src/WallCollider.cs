/*
 * A wall that tags itself as ColliderType.Wall and ignores ray hits.
 */
using UnityEngine;
using DG.Tweening;
public class WallCollider : BaseCollider
{
    private void Awake()
    {
        colliderType = ColliderType.Wall;
    }

    public override void OnRaycast(int atk)
    {
        
    }
}
