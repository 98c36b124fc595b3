/*
 * Shakes the object by offsetting its local position from a saved origin each frame, counting down
 * in scaled time, and restores the origin when the count runs out.
 */
using UnityEngine;

/// <summary>
/// 相机震动：shake(seconds) 期间每帧随机偏移，结束时回到原位置。
/// </summary>
public class ShakeCamera : MonoBehaviour
{
    /// <summary>
    /// 震动幅度
    /// </summary>
    public float amount = 0.1f;
    private float remain;
    private bool isShaking;
    private Vector3 originPos;

    public void shake(float seconds)
    {
        // 震动中再次调用只延长时间，原位置不变
        if (!isShaking)
        {
            originPos = transform.localPosition;
        }
        // Replaces the remaining time rather than adding to it, so a 0.2 call while 0.5 remains
        // leaves 0.2.
        remain = seconds;
        isShaking = true;
    }

    void Update()
    {
        if (!isShaking)
        {
            return;
        }
        remain -= Time.deltaTime;
        if (remain <= 0)
        {
            isShaking = false;
            transform.localPosition = originPos;
            return;
        }
        // Each offset is drawn fresh from originPos in [-amount, amount] on x and y, so offsets do
        // not build up and z stays unchanged.
        transform.localPosition = originPos + new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), 0);
    }
}
