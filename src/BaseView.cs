using UnityEngine;

/// <summary>
/// 所有界面的基类。界面由 PanelManager 打开与关闭：GameObject 激活即为打开。
/// </summary>
public class BaseView : MonoBehaviour
{
}
