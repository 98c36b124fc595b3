/*
 * Turns the left mouse button into two static events, a press carrying the screen position and a
 * release, each raised only when a handler is attached.
 */
using System;
using UnityEngine;

/// <summary>
/// 输入管理：鼠标左键按下、抬起时发出事件（ShootGun 订阅）。
/// </summary>
public class InputManager : MonoBehaviour
{
    /// <summary>
    /// 按下，参数为屏幕坐标
    /// </summary>
    public static event Action<Vector3> OnPress;
    /// <summary>
    /// 抬起
    /// </summary>
    public static event Action OnUnPress;

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && OnPress != null)
        {
            OnPress(Input.mousePosition);
        }
        if (Input.GetMouseButtonUp(0) && OnUnPress != null)
        {
            OnUnPress();
        }
    }
}
