/*
 * Moves the object along a quadratic Bézier curve in its parent's local space. InitEmit sets the
 * three points and resets the timer, and each Update advances by scaled frame time until the end
 * is reached.
 */
using System;
using UnityEngine;

/// <summary>
/// 小球回收时的曲线飞行：在父物体的局部坐标里沿二次贝塞尔曲线（控制点在起点与终点中点的上方）在 seconds 秒内飞到终点。
/// </summary>
public class BezierBase : MonoBehaviour
{
    private Vector3 startPos;
    private Vector3 controlPos;
    private Vector3 endPos;
    private float duration;
    private float timer;
    private bool isFlying;
    private Action onEnd;

    /// <summary>
    /// 开始飞行，结束后调用 onEnd（可为 null）
    /// </summary>
    public void InitEmit(Vector3 from, Vector3 to, Action onEnd, float seconds)
    {
        startPos = from;
        endPos = to;
        // From (0,0,0) to (4,0,0): the midpoint is (2,0,0) and the distance is 4, so the control
        // point is (2,2,0), and at t = 0.5 the curve passes through (2,1,0).
        controlPos = (from + to) * 0.5f + Vector3.up * (Vector3.Distance(from, to) * 0.5f);
        duration = seconds;
        timer = 0;
        this.onEnd = onEnd;
        isFlying = true;
    }

    void Update()
    {
        if (!isFlying)
        {
            return;
        }
        timer += Time.deltaTime;
        if (timer >= duration)
        {
            // 精确落在终点
            isFlying = false;
            transform.localPosition = endPos;
            if (onEnd != null)
            {
                onEnd();
            }
            return;
        }
        float t = timer / duration;
        float u = 1 - t;
        transform.localPosition = startPos * (u * u) + controlPos * (2 * u * t) + endPos * (t * t);
    }
}
