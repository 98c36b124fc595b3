using UnityEngine;

/// <summary>
/// 无限模式战斗界面。子物体与 UIBattle 相同，分数、球数、底部栏、暂停、道具和回收球都沿用 UIBattle，
/// 只有预览结束后模式仍是无限模式（C_Battle）。
/// </summary>
public class UILoopBattle : UIBattle
{
    /// <summary>
    /// 显示预览界面，1 秒后开始战斗
    /// </summary>
    public new void ShowPreview()
    {
        base.ShowPreview();
        mGameData.mGameModel = GameModel.C_Battle;
    }
}
