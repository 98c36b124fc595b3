/*
 * Keeps the open views in a list used as a stack, with the top at the end, and shows or hides each
 * view by activating its GameObject. Hiding is always done by CloseCurrentPanel, which Open and
 * CloseSomePanel both call in a loop. The view fields are assigned from outside, and instance is
 * set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 界面管理：打开的界面放在一个栈里（GameObject 激活即为打开），后打开的在上面。
/// Open：界面已在栈里则关掉它上面的界面并显示它，否则显示并压栈。
/// CloseCurrentPanel：隐藏并弹出栈顶。CloseSomePanel：关掉主界面之上的所有界面。
/// </summary>
public class PanelManager : MonoBehaviour
{
    /// <summary>
    /// Stays null until Awake runs, and a second PanelManager would overwrite it.
    /// </summary>
    public static PanelManager instance;

    public UIMain uiMain;
    public UIBattle uiBattle;
    public UIH_Battle uIH_Battle;
    public UILoopBattle uILoopBattle;
    public UISettlement uiSettlement;
    public UIShopPanel uIShopPanel;
    public UIH_BattleResult uIH_BattleResult;
    public UILoopResult uILoopResult;
    public UISetting uiSetting;
    public UIAwardTip uiAwardTip;

    /// <summary>
    /// A view appears here at most once, because Open only adds views that are not already present.
    /// </summary>
    private List<BaseView> panelStack = new List<BaseView>();

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// 打开界面
    /// </summary>
    public void Open(BaseView view)
    {
        int index = panelStack.IndexOf(view);
        if (index >= 0)
        {
            // With the stack [Main, Shop, Setting], Open(Main) finds index 0, closes Setting and
            // then Shop, and leaves Main on top.
            while (panelStack.Count - 1 > index)
            {
                CloseCurrentPanel();
            }
        }
        else
        {
            panelStack.Add(view);
        }
        view.gameObject.SetActive(true);
    }

    /// <summary>
    /// 关闭栈顶的界面
    /// </summary>
    public void CloseCurrentPanel()
    {
        // Needs a non-empty stack: with Count 0, index -1 throws ArgumentOutOfRangeException.
        BaseView top = panelStack[panelStack.Count - 1];
        panelStack.RemoveAt(panelStack.Count - 1);
        top.gameObject.SetActive(false);
    }

    /// <summary>
    /// 关闭主界面之上的所有界面
    /// </summary>
    public void CloseSomePanel()
    {
        // If uiMain is not in the stack, this empties it completely, and the Count check ends the
        // loop there.
        while (panelStack.Count > 0 && panelStack[panelStack.Count - 1] != uiMain)
        {
            CloseCurrentPanel();
        }
    }
}
