/*
 * Runs the in-battle pause menu. Continue sets OnBattle and restores Time.timeScale to 1, then
 * reopens the battle UI that matches the current game mode. Restart and go-home both open the
 * settlement panel and pass 1 or 2 to its Judge method. They then clear that panel's isResult flag
 * and hide this menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISetting : BaseView
{
    private Button continueButton;
    private Button restartButton;
    private Button goHomeButton;
    private GameObject dialog;
    // Use this for initialization
    void Start()
    {
        continueButton = transform.Find("BtnContinue").GetComponent<Button>();
        restartButton = transform.Find("BtnReStart").GetComponent<Button>();
        goHomeButton = transform.Find("BtnGoHome").GetComponent<Button>();
        dialog = transform.parent.Find("UISettlement/dialog").gameObject;
        continueButton.onClick.AddListener(OnContinueButtonClick);
        restartButton.onClick.AddListener(OnRestartButtonClick);
        goHomeButton.onClick.AddListener(OnGoHomeButtonClick);

    }


    /// <summary>
    /// 继续按钮单击事件，点击时回复游戏正常运行
    /// </summary>
    void OnContinueButtonClick()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        mGameData.OnBattle = true;
        Time.timeScale = 1;
        // If the mode matches none of the three battle types, the game resumes but no battle UI is
        // reopened.
        if (mGameData.mGameModel == GameModel.LevelBattle)
            GameController._instance.OpenUIBattle();
        else if (mGameData.mGameModel == GameModel.H_Battle)
            GameController._instance.OpenUIH_Battle();
        else if (mGameData.mGameModel == GameModel.C_Battle)
            GameController._instance.OpenUILoopBattle();

    }

    /// <summary>
    /// 重玩按钮单击事件
    /// </summary>
    private void OnRestartButtonClick()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        GameController._instance.OpenUISettlement();
        // Restart passes 1 and go-home passes 2. Both then set isResult to false before this menu
        // hides itself.
        PanelManager.instance.uiSettlement.Judge(1);
        PanelManager.instance.uiSettlement.isResult = false;
        this.gameObject.SetActive(false);
    }


    private void OnGoHomeButtonClick()
    {
        SoundManager.Instance.PlaySoundAudio("Click");
        GameController._instance.OpenUISettlement();
        PanelManager.instance.uiSettlement.Judge(2);
        PanelManager.instance.uiSettlement.isResult = false;
        this.gameObject.SetActive(false);
    }
}
