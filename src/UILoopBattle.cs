using System.Reflection;
using UnityEngine;

/// <summary>
/// 无限模式战斗界面。子物体与 UIBattle 相同，分数、球数、底部栏、暂停、道具和回收球都沿用 UIBattle，
/// 只有预览改为无限模式。
/// </summary>
public class UILoopBattle : UIBattle
{
    private GameObject loopPreviewPanel;

    /// <summary>
    /// 显示预览界面，1 秒后开始战斗。模式设为 C_Battle（重玩时 GoLevelHome 已把模式改成 UILevel）。
    /// </summary>
    public new void ShowPreview()
    {
        Time.timeScale = 1;
        mGameData.mGameModel = GameModel.C_Battle;
        GameController._instance.mapRoot.diamondCount = 0;
        PanelManager.instance.uiSettlement.isBack = false;
        loopPreviewPanel = transform.Find("PerviewPlane").gameObject;
        loopPreviewPanel.SetActive(true);
        GameController._instance.mLogicScheduler.Schedule(() =>
        {
            isFirst = true;
            loopPreviewPanel.SetActive(false);
            mGameData.OnBattle = true;
            ShowBottmBar(1);
            // 道具数量的刷新在 UIBattle 里是私有方法
            typeof(UIBattle).GetMethod("ShowPropCount", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, null);
            GameController._instance.mapRoot.HidePreview();
        }, 1, string.Empty);
    }
}
