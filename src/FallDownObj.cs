/*
 * Drops the object straight down to local y = 0 after a delay. Emite records the start and arms
 * it, and Update waits out the delay, then moves y over 0.5 seconds and hides the object.
 */
using UnityEngine;

/// <summary>
/// 掉落特效（收集到的小球、宝石）：延迟后在 0.5 秒内落到方块层的底线（本地 y = 0），然后隐藏。
/// </summary>
public class FallDownObj : MonoBehaviour
{
    private const float FallTime = 0.5f;
    private float delay;
    private float timer;
    private bool isFalling;
    private Vector3 startPos;

    public void Emite(float delay)
    {
        this.delay = delay;
        timer = 0;
        startPos = transform.localPosition;
        isFalling = true;
    }

    void Update()
    {
        if (!isFalling)
        {
            return;
        }
        if (delay > 0)
        {
            // Time left over from the frame that ends the delay is not carried into the fall.
            delay -= Time.deltaTime;
            return;
        }
        timer += Time.deltaTime;
        float t = Mathf.Clamp(timer / FallTime, 0, 1);
        transform.localPosition = Vector3.Lerp(startPos, new Vector3(startPos.x, 0, startPos.z), t);
        if (t >= 1)
        {
            isFalling = false;
            gameObject.SetActive(false);
        }
    }
}
