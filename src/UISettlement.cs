/*
 * Drives the end-of-level screens of a ball-shooting level game: a reborn countdown, success and
 * fail panels with an animated star result, and a confirm dialog for restarting or returning to
 * the menu. Game code calls ShowRebornPanel, ShowSuccessPlane or ShowFailPlane, and the buttons
 * then reset the shared mGameData, close panels through the panel manager and reopen the battle UI
 * that matches mGameData.mGameModel. The static currentDown, set by Judge, decides what the
 * dialog's Sure button does. Child objects are looked up by path under this transform, so renaming
 * them in the scene breaks the lookups.
 */
using System;
using System.Collections;
using DG.Tweening;
using Umeng;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class UISettlement : BaseView
{
	/// <summary>
	/// Radial fill on the continue button; Update treats a fill above zero as a running reborn
	/// countdown, so resetting it to 0 stops the timer.
	/// </summary>
	private Image remainImage;
	public GameObject[] star;
	private GameObject rebornObj;
	//Dialog对话框
	private Button sureButton;//确定button
	private Button cancelButton;//取消button

	//successPanel成功界面
	private Button backMainButton;

	//failPanel失败界面
	private Button backDialogToMainButton;
	private Button againButton;
	private Button closeButton;
	private Button continueButton;//继续游戏
	private Button rejectButton;//放弃继续

	private Text titleText;
	private TextMesh squareText;
	private Text successlevelTitle;
	private Text successCurrentScore;
	private Text successDiamondCount;
	private Text faillevelTitle;
	private Text failCurrentScore;

	private GameObject dialog;
	private GameObject successPanel;
	private GameObject failPanel;

	private bool isSuccess = false;
	public bool isBack = false;

	/// <summary>
	/// Set by Judge and read by OnSureButtonClick: 1 means restart the level, 2 means go back to
	/// the menu, and any other value makes Sure only hide the dialog. Being static, it is shared by
	/// every instance.
	/// </summary>
	private static int currentDown = 0;
	/// <summary>
	/// True when the confirm dialog was opened from the fail panel; OnCancelButtonClick then only
	/// hides the dialog instead of going to settings.
	/// </summary>
	public bool isResult = false;//是否是等待结算界面
	/// <summary>
	/// True while the continue ad is being shown, which pauses the reborn countdown in Update.
	/// </summary>
	bool isshowad = false;
	private string str = string.Empty;

	/// <summary>
	/// Seconds left on the reborn countdown; it is divided by 5 to get the fill amount.
	/// </summary>
	private float count = 5f;

	// Use this for initialization
	void Awake() 
	{	
		sureButton = transform.Find ("dialog/BG/Sure").GetComponent<Button>();
		cancelButton = transform.Find ("dialog/BG/Cancel").GetComponent<Button>();
		failPanel = transform.Find("FailPlane").gameObject;
		closeButton = transform.Find("SuccessPlane/CloseButton").GetComponent<Button>();
		rebornObj = transform.Find("Reborn").gameObject;
		continueButton = rebornObj.transform.Find("BG/ContinueButton").GetComponent<Button>();
		rejectButton = rebornObj.transform.Find("BG/RejectButton").GetComponent<Button>();
		remainImage = continueButton.transform.Find("Remain").GetComponent<Image>();
		sureButton.onClick.AddListener(OnSureButtonClick);
		cancelButton.onClick.AddListener(OnCancelButtonClick);
		closeButton.onClick.AddListener(OnCloseButtonClick);
		continueButton.onClick.AddListener(OnContinueButtonClick);
		rejectButton.onClick.AddListener(OnRejectButtonClick);
		// Starting at 0 keeps Update's countdown idle until ShowRebornPanel sets the fill to 1.
		remainImage.fillAmount = 0;
	}

	//Dialog对话面板代码
	void OnSureButtonClick()
	{
		SoundManager.Instance.PlaySoundAudio("Click");
		faillevelTitle = transform.Find("FailPlane/LevelTitle").GetComponent<Text>();
		failCurrentScore = transform.Find("FailPlane/CurrentScore").GetComponent<Text>();
		// Restores normal time in case the game was paused when the dialog opened.
		Time.timeScale = 1;
		dialog.SetActive(false);
		// Restart: clears score and stars, closes the top two panels, resets the map, then
		// rebuilds the battle UI for the current mode before aiming restarts from the fixed
		// origin.
		if (currentDown == 1)
		{
			mGameData.CurrentScore = 0;
			mGameData.gainScore = 0;
			mGameData.successStars = 0;
			mGameData.OnBattle = false;
			isResult = false;
			GameController._instance.pm.CloseCurrentPanel();
			GameController._instance.pm.CloseCurrentPanel();
			GameController._instance.mapRoot.ResetMapObj();
			if (mGameData.mGameModel == GameModel.LevelBattle)
			{
				// Level mode needs the blocks restored by hand; the other modes reset their maps
				// through their own calls.
				ShowSquare();
				HideFail();
				GameController._instance.OpenUIBattle();
				PanelManager.instance.uiBattle.ShowPreview();
				PanelManager.instance.uiBattle.ShowBallCount(mGameData.dropPoint, GameController._instance.mapRoot.shootGun.ballNum, true);
				GameController._instance.mapRoot.HideAnim();
				PanelManager.instance.uiBattle.ReSetScore();
				PanelManager.instance.uiBattle.ReStarScroll();
				GameController._instance.mapRoot.ShowDiamond();
			}
			else if (mGameData.mGameModel == GameModel.H_Battle)
			{
				GameController._instance.OpenUIH_Battle();
				PanelManager.instance.uIH_Battle.ShowPreview();
				PanelManager.instance.uIH_Battle.ShowBallCount(mGameData.dropPoint, GameController._instance.mapRoot.shootGun.ballNum, true);
				PanelManager.instance.uIH_Battle.ReSetScore();
				PanelManager.instance.uIH_Battle.ShowH_BattleGift();
                GameController._instance.mapRoot.ShowDiamond();
    		}
			else if(mGameData.mGameModel == GameModel.C_Battle)
			{
				GameController._instance.OpenUILoopBattle();
				GameController._instance.mapRoot.GoLevelHome();
				PanelManager.instance.uILoopBattle.ShowPreview();
				PanelManager.instance.uILoopBattle.ShowBallCount(mGameData.dropPoint,GameController._instance.mapRoot.shootGun.ballNum,true);
				PanelManager.instance.uILoopBattle.ReSetScore();
				PanelManager.instance.uILoopBattle.ReStarScroll();
				GameController._instance.mapRoot.initLoopModel();
			}
			mGameData.Origin=new Vector2(0,-4);
			GameController._instance.mapRoot.shootGun.isUpPress = false;
			GA.FailLevel("Level-" + mGameData.currentLevel);
		}
		else if (currentDown == 2)
		{
			GoHome();
			mGameData.OnBattle = false;
			GA.FailLevel("Level-" + mGameData.currentLevel);
		}
	}
	//返回主界面
	void GoHome()
	{
		isBack = true;
		if(mGameData.mGameModel==GameModel.LevelBattle){
			PanelManager.instance.uiBattle.ReSetScore();
		}else if(mGameData.mGameModel==GameModel.H_Battle){
			PanelManager.instance.uIH_Battle.ReSetScore();
		}else if(mGameData.mGameModel==GameModel.C_Battle){
			PanelManager.instance.uILoopBattle.ReSetScore();
		}
		
		GameController._instance.pm.CloseCurrentPanel();
		GameController._instance.pm.CloseCurrentPanel();
		// Both paths into GoHome first close the top two panels and then call StartGame.
		GameController._instance.StartGame();
		// The stars are scored only if a success result has not been scored yet, and successStars
		// is then cleared for the next level.
		if (isSuccess)
		{
			JudgeStar();
			isSuccess = false;
		}
		HideFail();
		HideSuccess();
		mGameData.successStars = 0;
		GameController._instance.mapRoot.GoLevelHome();
	}

	//Settlement面板
	//点击下一关按钮
	void BackMainButton()
	{
		Umeng.GA.FinishLevel("Level-" + mGameData.currentLevel);
		
		SoundManager.Instance.PlaySoundAudio("Click");
		DataManager.LoadLevelStarInfo();
		PanelManager.instance.uiMain.UpdateTotalStar();     
		GameController._instance.mapRoot.DesPreview();
        GameController._instance.mapRoot.shootGun.InitBallList();
        GameController._instance.pm.CloseSomePanel();
		PanelManager.instance.uiBattle.ShowBallCount(mGameData.dropPoint, GameController._instance.mapRoot.shootGun.ballNum, true);
		GameController._instance.OpenUIBattle();
		PanelManager.instance.uiBattle.ReStarScroll();
		isResult = false;
		mGameData.gainScore = 0;
		mGameData.CurrentScore = 0;
		mGameData.successStars = 0;
		mGameData.gainScore = 0;
		// Advances to the next level and loads it by the name "level" plus its number, e.g. level
		// 4 loads "level5".
		mGameData.currentLevel++;
		str = GameController._instance.mapRoot.levelBuilder.GetLevelData("level" + mGameData.currentLevel);
		GameController._instance.mapRoot.levelBuilder.LoadLevelUsingStr(str);
		GameController._instance.mapRoot.GoLevelHome();
		string battlestr = GameController._instance.mapRoot.levelBuilder.GetBattleData("level" + mGameData.currentLevel);
		SimpleJson.JsonObject mbattleData = SimpleJson.SimpleJson.DeserializeObject(battlestr) as SimpleJson.JsonObject;
		// If any star threshold is missing, the method stops here, after the level is already
		// loaded but before the preview, score reset and hiding of the success panel. int.Parse
		// throws if a threshold is not a number.
		if (mbattleData.GetString("OneStart").Equals(string.Empty) || mbattleData.GetString("TwoStart").Equals(string.Empty) ||
		    mbattleData.GetString("ThreeStart").Equals(string.Empty))
		{
			Debug.LogError("关卡编辑器没有 记录星级信息");
			return;
		}
		else
		{
			mGameData.oneStar = int.Parse(mbattleData.GetString("OneStart"));
			mGameData.twoStar = int.Parse(mbattleData.GetString("TwoStart"));
			mGameData.threeStar = int.Parse(mbattleData.GetString("ThreeStart"));
		}
		PanelManager.instance.uiBattle.ShowPreview();
		GameController._instance.mapRoot.OnBattle();  
		GameController._instance.mapRoot.ShowDiamond();
		PanelManager.instance.uiBattle.ReSetScore();
		HideSuccess();
		GA.StartLevel("Level-" + mGameData.currentLevel);
	}

	//点击取消按钮
	void OnCancelButtonClick()
	{
		SoundManager.Instance.PlaySoundAudio("Click");
		// The dialog was opened from the fail panel, so cancelling only goes back to that panel.
		if (isResult)
		{
			dialog.SetActive(false);
			isResult = false;
		}
		else
		{
			// Otherwise this panel is closed and the settings panel is reopened.
			GameController._instance.pm.CloseCurrentPanel();
			GameController._instance.OpenUISetting();
		}
	}
	//点击关闭按钮
	void OnCloseButtonClick()
	{
		SoundManager.Instance.PlaySoundAudio("Click");
		PanelManager.instance.uiMain.UpdateTotalStar();
		// Star info is reloaded only while a next level exists.
		if (mGameData.currentLevel < GameController._instance.mapRoot.levelBuilder.levelCount.Length)
		{
			DataManager.LoadLevelStarInfo();
		}
		PanelManager.instance.uiBattle.ReSetScore();
		GameController._instance.pm.CloseCurrentPanel();
		GameController._instance.pm.CloseCurrentPanel();
		GameController._instance.StartGame();
		GameController._instance.mapRoot.GoLevelHome();      
		HideFail();
		HideSuccess();
		mGameData.successStars = 0;
	}

	public void Judge(int i)
	{
		// The dialog and both panels are looked up here; HideSuccess and HideFail need these
		// fields set, so they fail if called before Judge or a Show method.
		dialog = transform.Find("dialog").gameObject;
		dialog.SetActive(true);
		successPanel = transform.Find("SuccessPlane").gameObject;
		failPanel = transform.Find("FailPlane").gameObject;
		HideSuccess();

		titleText = transform.Find("dialog/BG/Title").GetComponent<Text>();
		currentDown = i;
		if (currentDown == 1)
		{
			titleText.text = "Restart the game?";
		}
		else if (currentDown == 2)
		{
			titleText.text = "Back to menu?";
		}
	}

	private void Update()
	{
		// Counts down only while a reborn countdown is running and no ad is showing. With count at
		// 5 the fill is 1; after 2.5 seconds it is 0.5.
		if(remainImage.fillAmount>0&&!isshowad){
			count -= Time.deltaTime;
			remainImage.fillAmount = count / 5;
			// When time runs out, the countdown is reset and the reborn offer ends like a reject:
			// the battle stops and the fail panel is shown.
			if (count <= 0)
			{
				count = 5;
				remainImage.fillAmount = 0;
				rebornObj.SetActive(false);
				mGameData.OnBattle=false;
				GameController._instance.mapRoot.HideAnim();
				PanelManager.instance.uiSettlement.ShowFailPlane();
			}
		}
	}
	//显示重生面板
	public void ShowRebornPanel()
	{
		rebornObj.SetActive(true);
		// A fill of 1 starts the countdown in Update from the full 5 seconds.
		remainImage.fillAmount=1f;
		isshowad = false;
		count=5f;
	}
	//点击继续游戏
	void OnContinueButtonClick()
	{
		// Set before the ad call so the countdown stops while the ad runs.
		isshowad = true;
		SoundManager.Instance.PlaySoundAudio("Click");
		OnAdShowing();
    }
   
	void OnAdShowing()
	{
		// The first callback continues the battle: it closes the reborn panel and calls
		// ContinueToDestroy. The third callback only clears isshowad, which lets the countdown in
		// Update resume.
		AdShow.ShowAd(()=>
			{
		#region 
				mGameData.OnBattle = true;
				GameController._instance.mapRoot.HideAnim();
				remainImage.fillAmount = 0;
				rebornObj.SetActive(false);
				GameController._instance.pm.CloseCurrentPanel();
				GameController._instance.mapRoot.ContinueToDestroy();
				remainImage.fillAmount=1f;
		#endregion
			}
		,null
		,()=>
			{isshowad = false;
			},null);
	}
	//点击不使用复活
	void OnRejectButtonClick()
	{
		SoundManager.Instance.PlaySoundAudio("Click");
		rebornObj.SetActive(false);
		mGameData.OnBattle=false;
		GameController._instance.mapRoot.HideAnim();
		PanelManager.instance.uiSettlement.ShowFailPlane();
		// Clearing the fill stops the countdown so Update cannot open the fail panel a second
		// time.
		remainImage.fillAmount = 0;
	}

	void ShowSquare()
	{
		// Puts every block back in its starting state: turned on, not destroyed, given its score
		// again and moved back to its starting position.
		for (int i = 0; i < GameController._instance.mapRoot.BaseColliders.Count; i++)
		{
			BaseCollider target = GameController._instance.mapRoot.BaseColliders[i];
			target.isDestory = false;
			target.gameObject.SetActive(true);
			if (target.colliderType == ColliderType.Chunk)
			{
				ChunkCollider chunCol = target as ChunkCollider;
				// A block that had become a diamond gets the plain square sprite and colour again.
				if (chunCol.isDiamond)
				{
					chunCol.isDiamond = false;
					chunCol.mSprite.sprite=Resources.Load<Sprite>("Prefab/Textures/square");
					chunCol.ColorInit();
				}
				chunCol.initChunk(chunCol.TotalScore);
			}
			target.ReSetingLocalPosition();
			// Only blocks below local height 13 are shown at the start; those higher up stay
			// hidden.
			if(target.transform.localPosition.y<13)
				target.ShowThisCollider();
			else
			target.HideThisCollider();
		}
	}

	//显示成功面板
	public void ShowSuccessPlane()
	{
		// currentLevel counts from 1, so the item index is one less. The 20-gem bonus plus the
		// diamonds collected is added only when that level's stored count is 0. For example, with
		// 3 diamonds, 23 gems are added.
		if(DataManager._LevelItems[mGameData.currentLevel-1].count==0)
		mGameData.CurrentGems += 20+GameController._instance.mapRoot.diamondCount;
		isSuccess = true;
		isResult = true;
		mGameData.OnBattle=false;
		Time.timeScale = 1;
		DataManager.SaveSuccessStars();
		SoundManager.Instance.PlaySoundAudio("Win");
		GameController._instance.OpenUISettlement();
		dialog = transform.Find("dialog").gameObject;
		successPanel = transform.Find("SuccessPlane").gameObject;
		backMainButton = transform.Find("SuccessPlane/NextLevel").GetComponent<Button>();
		successlevelTitle = transform.Find("SuccessPlane/LevelTitle").GetComponent<Text>();
		successCurrentScore = transform.Find("SuccessPlane/CurrentScore").GetComponent<Text>();
		successDiamondCount = transform.Find("SuccessPlane/DiamondCount").GetComponent<Text>();
		successPanel.SetActive(true);
		dialog.SetActive(false);
		// Listeners are cleared first so that showing the panel again does not stack handlers. On
		// the last level the button goes home instead of loading a next level.
		backMainButton.onClick.RemoveAllListeners();
		if (mGameData.currentLevel < GameController._instance.mapRoot.levelBuilder.levelCount.Length)
		{
			backMainButton.onClick.AddListener(BackMainButton);
		}
		else
		{
			backMainButton.onClick.AddListener(GoHome);
		}
		successlevelTitle.text = "Level" + mGameData.currentLevel;
		successCurrentScore.text =mGameData.CurrentScore.ToString();
		successDiamondCount.text =(20+GameController._instance.mapRoot.diamondCount).ToString();
		StartCoroutine(GameResult());
		// isSuccess was just set, so stars are always scored here and then the flag is cleared.
		if (isSuccess)
		{
			JudgeStar();
			isSuccess = false;
		}
	}

	//显示失败面板
	public void ShowFailPlane()
	{
		Umeng.GA.FailLevel("Level-" + mGameData.currentLevel);
		isSuccess = false;
		mGameData.OnBattle=false;
		SoundManager.Instance.PlaySoundAudio("Lost");
		GameController._instance.OpenUISettlement();
		dialog = transform.Find("dialog").gameObject;
		failPanel = transform.Find("FailPlane").gameObject;
		backDialogToMainButton = transform.Find("FailPlane/Home").GetComponent<Button>();
		againButton = transform.Find("FailPlane/ReStart").GetComponent<Button>();
		faillevelTitle = transform.Find("FailPlane/LevelTitle").GetComponent<Text>();
		failCurrentScore = transform.Find("FailPlane/CurrentScore").GetComponent<Text>();
		// Handlers are replaced each time so that every click triggers one action only. Both
		// buttons open the confirm dialog and mark isResult.
		backDialogToMainButton.onClick.RemoveAllListeners();
		backDialogToMainButton.onClick.AddListener(BackDialogToMianButton);
		againButton.onClick.RemoveAllListeners();
		againButton.onClick.AddListener(AgainButton);
		failPanel.SetActive(true);
		dialog.SetActive(false);
		faillevelTitle.text = "Level" + mGameData.currentLevel;
		failCurrentScore.text = "lose";
		StartCoroutine(GameResult());
	}

	void BackDialogToMianButton()
	{
		isResult = true;
		Judge(2);
	}

	void AgainButton()
	{
		isResult = true;
		Judge(1);
	}

	//隐藏成功面板
	public void HideSuccess()
	{
		successPanel.SetActive(false);
	}

	//隐藏失败面板
	public void HideFail()
	{
		failPanel.SetActive(false);
	}

	/// <summary>
	/// Shows the star result with a 0.5 second gap between stars. The star array must have at least
	/// three entries. For example, with thresholds 100/200/300 and a score of 250, star 0 appears
	/// at once and star 1 after 0.5 seconds. A score below the one-star threshold shows no stars.
	/// </summary>
	IEnumerator GameResult()
	{
		for (int i=0;i<star.Length;i++)
		{
			star[i].SetActive(false);
		}
		
		if (mGameData.CurrentScore >= mGameData.oneStar && mGameData.CurrentScore < mGameData.twoStar)
		{
			SoundManager.Instance.PlayStarAudio();
			star[1].SetActive(false);
			star[2].SetActive(false);
			star[0].SetActive(true);
		}
		else if (mGameData.CurrentScore >= mGameData.twoStar && mGameData.CurrentScore < mGameData.threeStar)
		{
			star[0].SetActive(true);
			SoundManager.Instance.PlayStarAudio();
			yield return new WaitForSeconds(0.5f);
			star[1].SetActive(true);
			SoundManager.Instance.PlayStarAudio();
			star[2].SetActive(false);
		}
		else if (mGameData.CurrentScore >= mGameData.threeStar)
		{
			star[0].SetActive(true);
			SoundManager.Instance.PlayStarAudio();
			yield return new WaitForSeconds(0.5f);
			star[1].SetActive(true);
			SoundManager.Instance.PlayStarAudio();
			yield return new WaitForSeconds(0.5f);
			star[2].SetActive(true);
			SoundManager.Instance.PlayStarAudio();
		}
	}

	private void JudgeStar()
	{
		// Uses the same thresholds as GameResult. A score below the one-star threshold leaves
		// successStars as it was, but it is still saved.
		if (mGameData.CurrentScore >= mGameData.oneStar && mGameData.CurrentScore < mGameData.twoStar)
		{
			mGameData.successStars = 1;
		}
		else if (mGameData.CurrentScore >= mGameData.twoStar && mGameData.CurrentScore < mGameData.threeStar)
		{
			mGameData.successStars = 2;
		}
		else if (mGameData.CurrentScore >= mGameData.threeStar)
		{
			mGameData.successStars = 3;
		}
		DataManager.SaveSuccessStars();
	}
}
