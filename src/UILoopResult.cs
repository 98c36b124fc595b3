/*
 * Ending screen of the endless mode, with a reborn panel and a score panel found by child path.
 * ShowRebornPanel must run first because it caches both panels that the handlers use. Continue
 * hands the resume steps to AdShow.ShowAd, Reject ends the battle and shows the score, and Home
 * resets the score and restarts from the main screen.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 无限模式结束界面：看广告复活（清除底部几层后继续），或放弃后显示本局分数并返回主界面。
/// </summary>
public class UILoopResult : BaseView
{
    /// <summary>
    /// Filled by ShowRebornPanel, not Start, because that runs in the frame the screen opens,
    /// before Start.
    /// </summary>
    private GameObject rebornPanel;
    private GameObject scorePanel;

    void Start()
    {
        // Start runs once per component, so reopening the screen does not add these listeners
        // twice.
        transform.Find("RebornPanel/ContinueButton").GetComponent<Button>().onClick.AddListener(OnContinueButtonClick);
        transform.Find("RebornPanel/RejectButton").GetComponent<Button>().onClick.AddListener(OnRejectButtonClick);
        transform.Find("ScorePanel/HomeButton").GetComponent<Button>().onClick.AddListener(OnHomeButtonClick);
    }

    //显示重生面板（在打开界面的同一帧调用，早于 Start）
    public void ShowRebornPanel()
    {
        rebornPanel = transform.Find("RebornPanel").gameObject;
        scorePanel = transform.Find("ScorePanel").gameObject;
        scorePanel.SetActive(false);
        rebornPanel.SetActive(true);
    }

    //点击继续游戏：看完广告后清除底部几层，回到战斗
    void OnContinueButtonClick()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        AdShow.ShowAd(() =>
        {
            mGameData.OnBattle = true;
            GameController._instance.mapRoot.HideAnim();
            rebornPanel.SetActive(false);
            GameController._instance.pm.CloseCurrentPanel();
            GameController._instance.mapRoot.ContinueToDestroy();
        }, null, null, null);
    }

    //点击放弃：显示本局分数
    void OnRejectButtonClick()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        rebornPanel.SetActive(false);
        mGameData.OnBattle = false;
        GameController._instance.mapRoot.HideAnim();
        SoundManager.Instance.PlaySoundAudio("Lost");
        scorePanel.SetActive(true);
        // CurrentScore is read at click time, after the score panel is shown.
        transform.Find("ScorePanel/Score").GetComponent<Text>().text = mGameData.CurrentScore.ToString();
    }

    //返回主界面
    void OnHomeButtonClick()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        PanelManager.instance.uiSettlement.isBack = true;
        PanelManager.instance.uILoopBattle.ReSetScore();
        GameController._instance.pm.CloseSomePanel();
        GameController._instance.StartGame();
        GameController._instance.mapRoot.GoLevelHome();
    }
}
